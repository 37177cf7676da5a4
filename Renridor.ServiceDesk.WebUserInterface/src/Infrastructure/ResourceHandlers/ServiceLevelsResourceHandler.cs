/*
 * Answers GET for the service-level list and the deleted service-level list by wrapping a
 * ServiceLevelsReseRep built from the requested URI, which decides what the list contains.
 */
using System;
using System.Web;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(typeof(ServiceLevelsResourceURI),
                    typeof(ServiceLevelsDeletedResourceURI))]
	public class ServiceLevelsResourceHandler  : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            var req = IoC.Container.Resolve<RequestedResource>();

            if (req.IsResourceType(typeof(ServiceLevelsResourceURI)))
            {
                return new ExtendedResRep(new ServiceLevelsReseRep(req.GetResource<ServiceLevelsResourceURI>()));
            }
            else if (req.IsResourceType(typeof(ServiceLevelsDeletedResourceURI)))
            {
                // The deleted list uses the same representation type, told apart only by the URI
                // passed in.
                return new ExtendedResRep(new ServiceLevelsReseRep(req.GetResource<ServiceLevelsDeletedResourceURI>()));
            }
            else
            {
                // Any other URI type is an error and is thrown, not returned as an Errors entry.
                throw new ApplicationException("Cannot finder proper resource initializer for type: " +
                    req.Resource.ToString());
            }
        }

        public override object GetEmptyResource()
        {
            return new ServiceLevelsReseRep();
        }
    }
}
