/*
 * Serves GET requests for the logs URI. It resolves the current request's resource from the IoC
 * container and wraps a LogsResource built from it for serialization.
 */
using System;
using System.Web;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [ResourceHandler(
        typeof(LogsResourceURI)
        )]
    [Component]
    public class LogsResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public Object GetHandler()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            // Any other resource type that reaches this handler is rejected with an
            // ApplicationException naming the resource.
            if (requestedResource.IsResourceType(typeof(LogsResourceURI)))
            {
                return new ExtendedResRep(new LogsResource(requestedResource.GetResource<LogsResourceURI>()));
            }
            else
            {
                throw new ApplicationException("Cannot finder proper resource initializer for type: " + requestedResource.Resource.ToString());
            }
        }

        /// <summary>
        /// Returns a LogsResource built by its parameterless constructor, with nothing loaded.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new LogsResource();
        }
    }
}
