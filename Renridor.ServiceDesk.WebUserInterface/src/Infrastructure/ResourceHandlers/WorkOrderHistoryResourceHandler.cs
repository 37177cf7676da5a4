/*
 * Serves single work order history entries for GET requests. GetHandler delegates to
 * GetResourceBase, which resolves the current RequestedResource and the entry repository from the
 * IoC container, matches the request against the four URI types registered on the class, and
 * checks through the repository that the entry exists. If it does, a WorkOrderHistoryResource is
 * built from the URI. If it does not, an empty representation carrying one not-found message is
 * returned instead of an exception. Team-scoped routes also require the entry's work order to pass
 * IsInAccount for the team ID in the URI.
 */
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// Every URI type listed here needs its own branch in GetResourceBase; a type listed without a
    /// branch reaches the final else and throws ApplicationException.
    /// </summary>
    [ResourceHandler(typeof(WorkOrderHistoryByIDResourceURI), typeof(WorkOrderHistoryByIDDeletedResourceURI), typeof(WorkOrderHistoryIDTeamTeamIDResourceURI), typeof(WorkOrderHistoryIDTeamTeamIDDeletedResourceURI))]
    [Component]
    public class WorkOrderHistoryResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            return GetResourceBase();
        }

        public override object GetEmptyResource()
        {
            return new WorkOrderHistoryResource();
        }
        /// <summary>
        /// The actual static method invoked for retrieving the resource
        /// </summary>
        /// <returns></returns>
        private static ExtendedResRep GetResourceBase()
        {
            // Both services are resolved on every call, so the method works on whatever request
            // the container exposes at that moment.
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            WorkOrderHistoryEntryRepository repo = IoC.Container.Resolve<WorkOrderHistoryEntryRepository>();
            // A blank representation used only by the not-found branches, so an error response
            // keeps the usual ExtendedResRep shape.
            WorkOrderHistoryResource resrep = new WorkOrderHistoryResource();
            if (requestedResource.IsResourceType(typeof(WorkOrderHistoryByIDResourceURI)))
            {
                // The fetched entry serves only as an existence check; the returned representation
                // is built from the URI, not from this entry object.
                WorkOrderHistoryEntry workOrderHistoryHistoryEntry = repo.GetByIDForNotDeletedWorkOrder(requestedResource.GetResource<WorkOrderHistoryByIDResourceURI>().GetLongUriVariableValue("ID"));
                if (workOrderHistoryHistoryEntry != null)
                {
                    return new ExtendedResRep(new WorkOrderHistoryResource(requestedResource.GetResource<WorkOrderHistoryByIDResourceURI>()));
                }
                else
                {
                    // A missing entry is reported through Errors rather than by an exception or
                    // null, so the caller still receives an ExtendedResRep.
                    return new ExtendedResRep(resrep)
                               {
                                   Errors = new [] { ResourceNotFoundLabels.WorkOrderHistoryNotFoundOrDeleted.ToString()}
                               };
                }
            }
            else if (requestedResource.IsResourceType(typeof(WorkOrderHistoryByIDDeletedResourceURI)))
            {
                WorkOrderHistoryEntry workOrderHistoryEntry = repo.GetByIDForDeletedWorkOrder(requestedResource.GetResource<WorkOrderHistoryByIDDeletedResourceURI>().GetLongUriVariableValue("ID"));
                if (workOrderHistoryEntry != null)
                {
                    return new ExtendedResRep(new WorkOrderHistoryResource(requestedResource.GetResource<WorkOrderHistoryByIDDeletedResourceURI>()));
                }
                else
                {
                    // The deleted-entry routes report the UnDeleted label, while the non-deleted
                    // routes report the Deleted one.
                    return new ExtendedResRep(resrep)
                    {
                        Errors = new[] { ResourceNotFoundLabels.WorkOrderHistoryNotFoundOrUnDeleted.ToString() }
                    };

                }
            }
            else if (requestedResource.IsResourceType(typeof(WorkOrderHistoryIDTeamTeamIDResourceURI)))
            {
                // ID and TeamID are both read from the URI path as long values.
                long historyID = requestedResource.GetResource<WorkOrderHistoryIDTeamTeamIDResourceURI>().GetLongUriVariableValue("ID");
                long teamID = requestedResource.GetResource<WorkOrderHistoryIDTeamTeamIDResourceURI>().GetLongUriVariableValue("TeamID");
                WorkOrderHistoryEntry workOrderHistoryEntry = repo.GetByIDAndTeamIDForNotDeletedWorkOrder(historyID, teamID);
                // Both conditions must hold. With teamID 7, an entry found for ID 42 whose work
                // order fails IsInAccount(7) is still reported as not found. The null test comes
                // first, so WorkOrder is never read on a missing entry.
                if (workOrderHistoryEntry != null && workOrderHistoryEntry.WorkOrder.IsInAccount(teamID))
                {
                    return new ExtendedResRep(new WorkOrderHistoryResource(requestedResource.GetResource<WorkOrderHistoryIDTeamTeamIDResourceURI>()));
                }
                else
                {
                    return new ExtendedResRep(resrep)
                    {
                        Errors = new [] { ResourceNotFoundLabels.WorkOrderHistoryNotFoundOrDeleted.ToString() }
                    };

                }
            }
            else if (requestedResource.IsResourceType(typeof(WorkOrderHistoryIDTeamTeamIDDeletedResourceURI)))
            {
                long historyID = requestedResource.GetResource<WorkOrderHistoryIDTeamTeamIDDeletedResourceURI>().GetLongUriVariableValue("ID");
                long teamID = requestedResource.GetResource<WorkOrderHistoryIDTeamTeamIDDeletedResourceURI>().GetLongUriVariableValue("TeamID");
                WorkOrderHistoryEntry workOrderHistoryEntry = repo.GetByIDAndTeamIDForDeletedWorkOrders(historyID, teamID);
                // Applies the same two-part check as the non-deleted team route, but against the
                // deleted-entry lookup.
                if (workOrderHistoryEntry != null && workOrderHistoryEntry.WorkOrder.IsInAccount(teamID))
                {
                    return new ExtendedResRep(new WorkOrderHistoryResource(requestedResource.GetResource<WorkOrderHistoryIDTeamTeamIDDeletedResourceURI>()));
                }
                else
                {
                    return new ExtendedResRep(resrep)
                    {
                        Errors = new [] { ResourceNotFoundLabels.WorkOrderHistoryNotFoundOrUnDeleted.ToString() }
                    };
                }
            }
            else
            {
                // if you are here it means that the requested resource has been registered with the handler, but
                // there is no defined procedure to handle it.
                throw new System.ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource.ToString());
            }
        }
    }
}
