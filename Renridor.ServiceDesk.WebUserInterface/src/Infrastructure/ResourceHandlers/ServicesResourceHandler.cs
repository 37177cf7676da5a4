/*
 * Serves GET for the services list in its live and deleted forms. The current RequestedResource is
 * resolved from the IoC container and tested against the two URI types in the ResourceHandler
 * attribute. A ServicesResource built from the matching typed URI is wrapped in an ExtendedResRep.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(typeof(ServicesResourceURI), typeof(ServicesDeletedResourceURI))]
    public class ServicesResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();

            // Both branches build the same ServicesResource type; the URI type only selects the
            // constructor overload.
            if (requestedResource.IsResourceType(typeof(ServicesResourceURI)))
            {
                var resource = requestedResource.GetResource<ServicesResourceURI>();
                ServicesResource representation = new ServicesResource(resource);
                return new ExtendedResRep(representation);
            }
            else if (requestedResource.IsResourceType(typeof(ServicesDeletedResourceURI)))
            {
                var resource = requestedResource.GetResource<ServicesDeletedResourceURI>();
                ServicesResource representation = new ServicesResource(resource);
                return new ExtendedResRep(representation);
            }
            else
            {
                // Reached only when the request is neither the live nor the deleted services URI;
                // the message includes the requested resource.
                throw new ApplicationException("Cannot finder proper resource initializer for type: " +
                    requestedResource.Resource.ToString());
            }
        }

        /// <summary>
        /// Returns a ServicesResource built without a URI, the same type the GET branches return.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new ServicesResource();
        }
   }
}
