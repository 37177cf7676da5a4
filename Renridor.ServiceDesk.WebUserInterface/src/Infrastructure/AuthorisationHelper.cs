/*
 * Answers whether a resource may be reached with a given HTTP method on the current instance.
 * Every method resolves InstanceIdentificationProvider and AuthorizationService from the IoC
 * container on each call and passes the instance's FullUrl to AuthorizationService.IsAuthorized,
 * together with a URI or URI template and a method. No state is kept between calls.
 */
using Renridor.ServiceDesk.HelpDesk.Authorization;
using Renridor.ServiceDesk.WebUserInterface.Instancing;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Net;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    public class AuthorisationHelper
    {
        #region Static methods

        /// <summary>
        /// Checks the resource of the current request. If it has a UriTemplate, the request passes
        /// when either the template or the concrete Uri is authorized; otherwise only the Uri is
        /// checked.
        /// </summary>
        public static bool AuthorizeRequest(HttpMethod httpMethod)
        {
            var instanceIdentificationProvider =
                    IoC.Container.Resolve<InstanceIdentificationProvider>();
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            var authorizationService = IoC.Container.Resolve<AuthorizationService>();
            // non dynamic requests are checked via uritemplate, dynamic via uri (single resource)
            if (requestedResource.Resource.UriTemplate != null)
            {
                // Because of &&, the Uri check runs only when the template check fails. Example:
                // template false and Uri true makes the condition false, so the method returns
                // true.
                if (!authorizationService.IsAuthorized(requestedResource.Resource.UriTemplate,
                                                       instanceIdentificationProvider.FullUrl,
                                                       httpMethod) &&
                    !authorizationService.IsAuthorized(requestedResource.Resource.Uri,
                                                       instanceIdentificationProvider.FullUrl,
                                                       httpMethod))
                {
                    return false;
                }
            }
            else
            {
                if (!authorizationService.IsAuthorized(requestedResource.Resource.Uri,
                                                       instanceIdentificationProvider.FullUrl,
                                                       httpMethod))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks GET only and returns what IsAuthorized returns.
        /// </summary>
        public static bool GetAuthorizationOnUri(string uri)
        {
            var instanceIdentificationProvider =
                    IoC.Container.Resolve<InstanceIdentificationProvider>();
            var authorizationService = IoC.Container.Resolve<AuthorizationService>();
            if (!authorizationService.IsAuthorized(uri,
                                                      instanceIdentificationProvider.FullUrl,
                                                      HttpMethod.Get))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Both lookups always run, because they are not short-circuited; the nested ifs then
        /// return true only when GET and POST are both authorized.
        /// </summary>
        public static bool GetPostAndGetAuthorizationOnUri(string uri)
        {
            var instanceIdentificationProvider =
                    IoC.Container.Resolve<InstanceIdentificationProvider>();
            var authorizationService = IoC.Container.Resolve<AuthorizationService>();
            var authorizedGet = authorizationService.IsAuthorized(uri,
                                             instanceIdentificationProvider.FullUrl,
                                             HttpMethod.Get);
            var authorizedPost = authorizationService.IsAuthorized(uri,
                                             instanceIdentificationProvider.FullUrl,
                                             HttpMethod.Post);

            if (authorizedGet)
            {
                if (authorizedPost)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the ResourceDefinitionAttribute of the given type and checks GET on its Template.
        /// It throws a message-less ApplicationException if the attribute is missing or if
        /// UriHelper says the Template is not a URI template.
        /// </summary>
        public static bool GetAuthorizationOnUriTemplate(System.Type typeUriTemplate)
        {
            var attributeType = typeof (ResourceDefinitionAttribute);
            var attribute = System.Attribute.GetCustomAttribute(typeUriTemplate, attributeType) as ResourceDefinitionAttribute;
            if (attribute==null)
                throw new System.ApplicationException();
            if (!ResourceDefinitions.UriHelper.IsUriTypeUriTemplate(attribute.Template))
                throw new System.ApplicationException();

            var instanceIdentificationProvider =
                    IoC.Container.Resolve<InstanceIdentificationProvider>();
            var authorizationService = IoC.Container.Resolve<AuthorizationService>();
            if (!authorizationService.IsAuthorized(attribute.Template, instanceIdentificationProvider.FullUrl, HttpMethod.Get))
            {
                return false;
            }
            return true;
        }

        #endregion Static methods
    }
}
