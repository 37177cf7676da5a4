/*
 * Serves work order history lists under five URIs. The plain and deleted lists are bound straight
 * to their URI without any lookup. The two team URIs first require "TeamID" to name an existing,
 * non-deleted business unit whose type is Team. The work-order URI requires an existing,
 * non-deleted work order. A failed check returns an empty representation with a not-found label,
 * and a URI that matches none of them throws.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    using System;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
    using Renridor.ServiceDesk.HelpDesk;
    using ResourceRepresentations;

    
    [ResourceHandler(typeof(WorkOrderHistoriesResourceURI), typeof(WorkOrderHistoriesDeletedResourceURI), typeof(WorkOrderHistoriesTeamTeamIDResourceURI), typeof(WorkOrderHistoriesForWorkOrderResourceURI), typeof(WorkOrderHistoriesTeamTeamIDDeletedResourceURI))]
    [Component]
    public class WorkOrderHistoriesResourceHandler : ResourceHandlerBase
    {
        #region Methods

        [ResourceGetHandler]
        public object GetHandler()
        {
            // get the requested resource instance from the container
            var requestedResource = IoC.Container.Resolve<RequestedResource>();

            // find which resource type of the set of types this resource handler can initialize
            if (requestedResource.IsResourceType(typeof(WorkOrderHistoriesResourceURI)))
            {
                // No existence check is needed, since this list is not tied to a particular team
                // or work order.
                return new ExtendedResRep(new WorkOrderHistoriesResource(requestedResource.GetResource<WorkOrderHistoriesResourceURI>()));
            }

            if (requestedResource.IsResourceType(typeof(WorkOrderHistoriesDeletedResourceURI)))
            {
                return new ExtendedResRep(new WorkOrderHistoriesResource(requestedResource.GetResource<WorkOrderHistoriesDeletedResourceURI>()));
            }

            if (requestedResource.IsResourceType(typeof(WorkOrderHistoriesTeamTeamIDResourceURI)))
            {
                // Teams are looked up in BusinessUnitRepository, because a team is a business unit
                // whose BusinessUnitType is Team.
                var rep = IoC.Container.Resolve<BusinessUnitRepository>().GetByID(
                    requestedResource.GetResource<WorkOrderHistoriesTeamTeamIDResourceURI>().
                    GetLongUriVariableValue("TeamID"));

                // Refused in three cases: no unit has that ID, the unit is deleted, or the unit is
                // of another type, such as the ID of a business unit that is not a team.
                if ((rep == null) || rep.Deleted || rep.BusinessUnitType != BusinessUnitType.Team)
                {
                    return
                        new ExtendedResRep(new WorkOrderHistoriesResource())
                        { Errors = new[] { ResourceNotFoundLabels.TeamNotFoundOrDeleted.ToString() } };
                }
                return new ExtendedResRep(new WorkOrderHistoriesResource(requestedResource.GetResource<WorkOrderHistoriesTeamTeamIDResourceURI>()));

            }
            if (requestedResource.IsResourceType(typeof(WorkOrderHistoriesTeamTeamIDDeletedResourceURI)))
            {
                var team = IoC.Container.Resolve<BusinessUnitRepository>().GetByID(
                    requestedResource.GetResource<WorkOrderHistoriesTeamTeamIDDeletedResourceURI>().
                    GetLongUriVariableValue("TeamID"));

                // The deleted-history team URI applies the same check, so its team must still
                // exist, be undeleted and be of type Team.
                if ((team == null) || team.Deleted || team.BusinessUnitType != BusinessUnitType.Team)
                {
                    return
                        new ExtendedResRep(new WorkOrdersResource())
                        { Errors = new[] { ResourceNotFoundLabels.TeamNotFoundOrDeleted.ToString() } };
                }
                return new ExtendedResRep(new WorkOrderHistoriesResource(requestedResource.GetResource<WorkOrderHistoriesTeamTeamIDDeletedResourceURI>()));

            }
            if (requestedResource.IsResourceType(typeof(WorkOrderHistoriesForWorkOrderResourceURI)))
            {
                // Here the work order's ID comes from the "ID" variable, not from "TeamID".
                var workOrder = IoC.Container.Resolve<WorkOrderRepository>().GetByID(
                    requestedResource.GetResource<WorkOrderHistoriesForWorkOrderResourceURI>().GetLongUriVariableValue("ID"));

                // A deleted work order is refused just like a missing one, under the same label.
                if ((workOrder == null) || workOrder.Deleted)
                {
                    return
                        new ExtendedResRep(new WorkOrderHistoriesResource())
                        { Errors = new[] { ResourceNotFoundLabels.WorkOrderNotFoundOrDeleted.ToString() } };
                }
                return new ExtendedResRep(new WorkOrderHistoriesResource(requestedResource.GetResource<WorkOrderHistoriesForWorkOrderResourceURI>()));

            }
            // Reached only when the URI matches none of the five registered types.
            throw new ApplicationException(
                "Cannot find proper initializer for resource: " + requestedResource.Resource);
        }

        /// <summary>
        /// Returns a work-order-history representation with no URI bound.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new WorkOrderHistoriesResource();
        }

        #endregion
    }
}
