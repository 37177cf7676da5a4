/*
 * Lists work order history entries as an array of history resources, each built from its own URI.
 * Each URI-taking constructor runs the repository query that fits its URI type: filtered, deleted
 * and filtered, by team, deleted by team, or for one work order. It passes the entries to
 * _Initialise with two flags that pick the kind of per-entry URI to build. The static check tells
 * callers whether a requested URI is one of the two deleted list types.
 */
using System.Collections;
using System.Collections.Generic;

using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class WorkOrderHistoriesResource : ResourceRepresentation<WorkOrderHistoriesResource>
    {
        public readonly Property<WorkOrderHistoryResource[]> Items = new Property<WorkOrderHistoryResource[]>();

        public WorkOrderHistoriesResource()
        {
        }

        public WorkOrderHistoriesResource(WorkOrderHistoriesResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<WorkOrderHistoryEntryRepository>();

            // The query result is enumerated directly by _Initialise, which accepts any
            // IEnumerable.
            IQueryResult results = repository.GetByFilter(resourceURI.GetQueryValueVariables());

            _Initialise(results, false, false);
        }

        public WorkOrderHistoriesResource(WorkOrderHistoriesDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<WorkOrderHistoryEntryRepository>();

            IList results = repository.GetDeletedByFilter(resourceURI.GetQueryValueVariables());

            _Initialise(results, true, false);
        }

        public WorkOrderHistoriesResource(WorkOrderHistoriesTeamTeamIDResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<WorkOrderHistoryEntryRepository>();

            // The TeamID URI variable is read as an array and handed whole to the team query.
            IList results = repository.GetAllByTeamForNotDeletedWorkOrders(resourceURI.GetUriVariableValueArray("TeamID"));

            _Initialise(results, false, true);
        }

        public WorkOrderHistoriesResource(WorkOrderHistoriesTeamTeamIDDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<WorkOrderHistoryEntryRepository>();

            IList results = repository.GetAllByTeamForDeletedWorkOrders(resourceURI.GetUriVariableValueArray("TeamID"));

            _Initialise(results, true, true);
        }

        public WorkOrderHistoriesResource(WorkOrderHistoriesForWorkOrderResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<WorkOrderHistoryEntryRepository>();

            // Entries of one work order use the plain by-ID URI, the same as the filtered list.
            IList results = repository.GetForWorkOrder(resourceURI.GetLongUriVariableValue("ID"));

            _Initialise(results, false, false);
        }

        /// <summary>
        /// True only for the two deleted list URI types; the team list and the other list types
        /// give false.
        /// </summary>
        public static bool IsRequestedResourceUriForDeletedResource(RequestedResource requestedResource)
        {
            return (requestedResource.IsResourceType(typeof(WorkOrderHistoriesDeletedResourceURI)) ||
                    requestedResource.IsResourceType(typeof(WorkOrderHistoriesTeamTeamIDDeletedResourceURI)));
        }

        /// <summary>
        /// The flags map to four URI types. Neither flag gives WorkOrderHistoryByIDResourceURI,
        /// areDeleted alone gives the deleted by-ID URI, areInTeam alone gives the team URI, and
        /// both give the deleted team URI. Each WorkOrderHistoryResource constructor then loads its
        /// entry from the repository again through that URI.
        /// </summary>
        private void _Initialise(IEnumerable entities, bool areDeleted, bool areInTeam)
        {
            var workOrderHistories = new List<WorkOrderHistoryResource>();

            foreach (WorkOrderHistoryEntry workOrderHistoryEntry in entities)
            {
                WorkOrderHistoryResource workOrderHistory;

                if (!areDeleted && !areInTeam)
                {
                    workOrderHistory = new WorkOrderHistoryResource(new WorkOrderHistoryByIDResourceURI(workOrderHistoryEntry.ID));
                }
                else if (areDeleted && !areInTeam)
                {
                    workOrderHistory = new WorkOrderHistoryResource(new WorkOrderHistoryByIDDeletedResourceURI(workOrderHistoryEntry.ID));
                }
                else if (!areDeleted && areInTeam)
                {
                    // The team variants need the entry's Data.Team to be set, since its ID goes
                    // into the URI alongside the entry ID.
                    workOrderHistory = new WorkOrderHistoryResource(new WorkOrderHistoryIDTeamTeamIDResourceURI(workOrderHistoryEntry.ID, workOrderHistoryEntry.Data.Team.ID));
                }
                else if (areDeleted && areInTeam)
                {
                    workOrderHistory = new WorkOrderHistoryResource(new WorkOrderHistoryIDTeamTeamIDDeletedResourceURI(workOrderHistoryEntry.ID, workOrderHistoryEntry.Data.Team.ID));
                }
                else
                {
                    workOrderHistory = null;
                }

                if (workOrderHistory != null)
                {
                    workOrderHistories.Add(workOrderHistory);
                }
            }

            Items.Value = workOrderHistories.ToArray();
        }
    }
}
