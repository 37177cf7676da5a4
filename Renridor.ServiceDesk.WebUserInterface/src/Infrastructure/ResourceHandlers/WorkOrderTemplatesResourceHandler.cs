/*
 * Serves template lists over the resource API for two URI kinds, active templates and deleted
 * templates, both wrapped in the same list representation type. The URI type alone selects which
 * WorkOrderTemplatesResource constructor builds the list.
 */
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(new[] { typeof(WorkOrderTemplatesResourceURI),  typeof(WorkOrderTemplatesDeletedResourceURI) })]
    public class WorkOrderTemplatesResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            if (requestedResource.IsResourceType(typeof(WorkOrderTemplatesResourceURI)))
            {
                return new ExtendedResRep(
                    new WorkOrderTemplatesResource(requestedResource.GetResource<WorkOrderTemplatesResourceURI>()));
            }
            if (requestedResource.IsResourceType(typeof(WorkOrderTemplatesDeletedResourceURI)))
            {
                return new ExtendedResRep(
                    new WorkOrderTemplatesResource(requestedResource.GetResource<WorkOrderTemplatesDeletedResourceURI>()));
            }
            // A request whose resource is neither of the two list URI types is rejected here with
            // an exception.
            throw new System.ApplicationException("Cannot find proper initializer for resource: " + 
                requestedResource.Resource);
        }

        public override object GetEmptyResource()
        {
            return new WorkOrderTemplatesResource();
        }

    }
}
