using System;
using System.Linq;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Net;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.HelpDesk;
using System.Reflection;
using System.Net;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    /// <summary>
    /// Encapsulates the result of invoking a resource handler method.
    /// </summary>
    public class ResourceHandlerResult
    {
        private string _jsonResourceRepresentation;
        /// <summary>
        /// The JSON representatio of the resource.
        /// </summary>
        public string JsonResourceRepresentation
        {
            get { return this._jsonResourceRepresentation; }
            set { this._jsonResourceRepresentation = value; }
        }
        private HttpStatusCode _httpStatusCode;
        /// <summary>
        /// The HTTP Status code to be returned by the service.
        /// </summary>
        public HttpStatusCode HttpStatusCode
        {
            get { return this._httpStatusCode; }
            set { this._httpStatusCode = value; }
        }
        private object _entityResoruceRepresentation;
        /// <summary>
        /// The data from the resource to be used in the service methods return statement.
        /// </summary>
        public object EntityResoruceRepresentation
        {
            get { return this._entityResoruceRepresentation; }
            set { this._entityResoruceRepresentation = value; }
        }

        /// <summary>
        /// The default constructor for this class.
        /// </summary>
        public ResourceHandlerResult()
        {
        }

        /// <summary>
        /// The constructor for this class that allow the jsonResourceRepresentation,httpStatusCode and entityResoruceRepresentation members to be initialized.
        /// </summary>
        public ResourceHandlerResult(string jsonResourceRepresentation, HttpStatusCode httpStatusCode, object entityResoruceRepresentation)
        {
            this._jsonResourceRepresentation = jsonResourceRepresentation;
            this._httpStatusCode = httpStatusCode;
            this._entityResoruceRepresentation = entityResoruceRepresentation;
        }
    }

    /// <summary>
    /// Encapsulates the invocation of a resource handler method.
    /// </summary>
    [Component(Scope = ObjectScope.Request)]
    public class ResourceHandlerInvoker
    {
        /// <summary>
        /// Static, so the scan of handler types is shared by all requests even though the invoker
        /// is request-scoped.
        /// </summary>
        private static EnumeratorOfTypesWithSpecificAttribute<ResourceHandlerAttribute> _resourceHandlers = new EnumeratorOfTypesWithSpecificAttribute<ResourceHandlerAttribute>();

        /// <summary>
        /// Invokes the appropriate resource handler method for the specified HTTP method and resource
        /// </summary>
        /// <param name="httpMethod">The HTTP method for which to invoke a resource handler method.</param>
        /// <param name="httpRequestData">The data submitted by the remote user requesting the resource.</param>
        /// <param name="requestedResource">The resource for which to invoke a resource handler method.</param>
        /// <returns>An instance of ResourceHandlerResult containing the results of the resource handler method execution.</returns>
        public ResourceHandlerResult InvokeResourceHandler(HttpMethod httpMethod, string httpRequestData, IResourceUri requestedResource, bool apiRequest)
        {


            Logger.Debug(this, "HTTP InvokeResourceHandler. RESOURCE: " + requestedResource.ToString());

            IdentityContext identityContext = IoC.Container.Resolve<IdentityContext>();

            // The first handler whose attribute matches wins, so handler order decides overlaps.
            foreach (Type resourceHandler in _resourceHandlers)
            {
                ResourceHandlerAttribute attribute = resourceHandler.GetAttributeOrNull<ResourceHandlerAttribute>();

                // Matches when the requested URI type is, or derives from, one of the attribute's
                // resource types.
                if (IsAssignableFrom(attribute, requestedResource.GetType()))
                {

                    Logger.Debug(this, "HTTP requested resource found. RESOURCE: " + requestedResource.ToString());

                    ResourceHandlerBase handler = IoC.Container.Resolve(resourceHandler) as ResourceHandlerBase;

                    // Local-only handlers are always refused here with 403, before any
                    // authentication check.
                    if (attribute.LocalOnly)
                    {
                        ResourceHandlerResult result = new ResourceHandlerResult(string.Empty, HttpStatusCode.Forbidden, handler.GetEmptyResource());
                        return result;
                    }

                    // Instance and instances URIs skip authentication and authorisation even on
                    // handlers that require it.
                    if (requestedResource.GetType() != typeof(InstanceResourceURI) && requestedResource.GetType() != typeof(InstancesResourceURI) && attribute.RequireAuthentication)
                    {
                     
                        // Token-authenticated callers may only read; any other method is refused
                        // before role checks.
                        if (identityContext.IsTokenAuthenticated && httpMethod != HttpMethod.Get) {

                            Logger.Debug(this, "identityContext.IsTokenAuthenticated && httpMethod != HttpMethod.Get. RESOURCE: " + requestedResource.ToString());
                            ResourceHandlerResult result = new ResourceHandlerResult(string.Empty, HttpStatusCode.Forbidden, handler.GetEmptyResource());
                            return result;
                        }
                     
                        if (!AuthorisationHelper.AuthorizeRequest(httpMethod))
                        {
                            Logger.Debug(this, "!AuthorisationHelper.AuthorizeRequest(httpMethod). RESOURCE: " + requestedResource.ToString());
                            ResourceHandlerResult result = new ResourceHandlerResult(string.Empty, HttpStatusCode.Forbidden, handler.GetEmptyResource());
                            return result;
                        }
                    }
                    // The handler stores its outcome on itself, so the result is read back after
                    // the call.
                    handler.InvokeHandlerMethod(httpMethod, httpRequestData,apiRequest);
                    return handler.ResourceHandlerResultData;
                }
            }

            // Reached only when no handler type matches, after every handler has been checked.
            throw new NoMatchingResourceHandlerFound(requestedResource);
        }


        private bool IsAssignableFrom(ResourceHandlerAttribute attribute, Type resourceHandlerType)
        {

            foreach (Type resource in attribute.ResourceTypes)
            {
                if (resource.IsAssignableFrom(resourceHandlerType))
                {
                    return true;
                }
            }
            return false;

        }
    }

    /// <summary>
    /// Exception raised when a resource handler for the requested resource cannot be found.
    /// </summary>
    public class NoMatchingResourceHandlerFound : ApplicationException
    {
        /// <summary>
        /// The constructor for this class, initialises the base message with the specified resource and an indication that no resource handler could be found for this resource.
        /// </summary>
        /// <param name="resource">The requested resource for which no resource handler is available.</param>
        public NoMatchingResourceHandlerFound(IResourceUri resource)
            : base(string.Format("No matching resource handler for for resource {0}", resource))
        {
        }
    }

    /// <summary>
    /// Exception raised when a resource handling method to handle a resource class cannot be found.
    /// </summary>
    public class NoMatchingResourceHandlingMethodFound : ApplicationException
    {
        /// <summary>
        /// The constructor for this class, initialises the base message with the specified handler and an indication that no resource handling method could be found on this handler.
        /// </summary>
        /// <param name="handler">The handler on which no resource handling method is available.</param>
        public NoMatchingResourceHandlingMethodFound(object handler)
            : base(string.Format("No matching resource handling method on handler {0}", handler))
        {
            
        }
    }
}
