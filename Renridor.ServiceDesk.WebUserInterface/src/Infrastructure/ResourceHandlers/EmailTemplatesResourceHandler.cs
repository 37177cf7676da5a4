/*
 * Serves email template listings on a plain URI and a deleted URI. GET only chooses the
 * representation from whichever URI matched, without loading any data.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    using System;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
    using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

    [ResourceHandler(typeof(EmailTemplatesResourceURI), typeof(EmailTemplatesDeletedResourceURI))]
    [Component]
    public class EmailTemplatesResourceHandler : ResourceHandlerBase
    {
        #region Methods

        [ResourceGetHandler]
        public object GetHandler()
        {
            // get the requested resource instance from the container
            var requestedResource = IoC.Container.Resolve<RequestedResource>();

            // find which resource type of the set of types this resource handler can initialize
            if (requestedResource.IsResourceType(typeof(EmailTemplatesDeletedResourceURI)))
            {
                // The deleted-templates URI binds its resource to that URI, while the plain URI
                // gets an unbound resource; any other URI throws.
                return new ExtendedResRep(new EmailTemplatesResource(requestedResource.GetResource<EmailTemplatesDeletedResourceURI>()));
            }

            if (requestedResource.IsResourceType(typeof(EmailTemplatesResourceURI)))
            {
                return new ExtendedResRep(new EmailTemplatesResource());
            }
            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
        }

        public override object GetEmptyResource()
        {
            return new EmailTemplatesResource();
        }

        #endregion
    }
}
