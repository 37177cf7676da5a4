/*
 * Serves GET requests for the instances resource. It takes the current request's resource from the
 * container and, when that is an instances URI, returns a representation built from that URI. Any
 * other URI type ends in an exception.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Renridor.ServiceDesk.Infrastructure.DependencyInjection.Component]
    [ResourceHandler(typeof (InstancesResourceURI))]
    public class InstancesResourceHandler : ResourceHandlerBase
    {
        /// <summary>
        /// Returns a representation with no URI, unlike GetResourceBase, which builds one from the
        /// requested URI.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new InstancesResource();
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            return GetResourceBase();
        }

        private static ExtendedResRep GetResourceBase()
        {
            #region Handler URIs

            var resource = IoC.Container.Resolve<RequestedResource>();
            if (resource.IsResourceType(typeof(InstancesResourceURI)))
            {
                return new ExtendedResRep(
                    new InstancesResource(resource.GetResource<InstancesResourceURI>()));
            }

            #endregion

            // Reached only when the resolved resource is not an InstancesResourceURI.
            throw new ApplicationException("Cannot finder proper resource initializer for type: " + resource.Resource);

        }
    }
}
