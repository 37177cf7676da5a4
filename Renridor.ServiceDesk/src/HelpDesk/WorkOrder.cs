/*
 * Defines the work order entity, its status lookup and the repository that queries work orders. A
 * work order keeps its fields in a WorkOrderData object. Each time it is about to be persisted, it
 * snapshots that data into a new history entry, which it keeps in its list and also hands to the
 * data repository. The repository narrows queries by deleted flag, team IDs, incident or ID
 * through shared private helpers, and orders them by last modification, newest first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// A task for a team, possibly for an incident. Each save adds an entry with the saved data
    /// to its history, oldest first.
    /// </summary>
    [Component]
    public class WorkOrder : EntityWithHistory
    {
        /// <summary>
        /// AboutToBePersisted appends entries in save order; nothing here reorders the list.
        /// </summary>
        private IList<WorkOrderHistoryEntry> _historyEntries = new List<WorkOrderHistoryEntry>();

        public WorkOrder()
        {
            // Every work order starts with data of its own, whose priority defaults to Medium.
            Data = new WorkOrderData();
        }

        public virtual WorkOrderData Data { get; protected set; }

        public virtual IList<WorkOrderHistoryEntry> HistoryEntries
        {
            get { return _historyEntries; }
        }

        /// <summary>
        /// Whether the work order is assigned to the team (the callers pass a team ID).
        /// </summary>
        public virtual bool IsInAccount(long teamId)
        {
            // A work order without a team matches no team ID, and the null check keeps this from
            // throwing.
            return Data.Team != null && Data.Team.ID == teamId;
        }

        public override void AboutToBePersisted()
        {
            // The base runs first, and only then does Record read the work order's ModifiedOn and
            // ModifiedBy into the entry.
            base.AboutToBePersisted();
            // A new entry is made on each call, so two calls in one save add two entries.
            WorkOrderHistoryEntry entry = IoC.Container.Resolve<WorkOrderHistoryEntry>();
            entry.Record(this);
            _historyEntries.Add(entry);
            // The entry is handed to the data repository here as well as added to the list.
            IoC.Container.Resolve<IDataRepository>().Add(entry);
        }
    }

    /// <summary>
    /// A state a work order can be in (rows of the WorkOrderStatus table).
    /// </summary>
    [Component]
    public class WorkOrderStatus : EntityBase
    {
        public virtual string Name { get; set; }
    }

    [Component]
    public class WorkOrderStatusRepository : RepositoryBase<WorkOrderStatus>
    {
        public WorkOrderStatusRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }
    }

    [Component]
    public class WorkOrderRepository : FilteredRepository<WorkOrder>
    {
        public WorkOrderRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        protected override string OrderBy
        {
            // Supplies the ordering of the base repository's queries: most recently modified work
            // orders first.
            get { return "e.ModifiedOn desc"; }
        }

        public virtual IQueryResult FindByFilterSortedByModifiedOn(NameValueCollection filter)
        {
            return FindWorkOrders(false, null, filter);
        }

        public virtual IEnumerable GetDeletedWorkOrders(NameValueCollection filter)
        {
            return FindWorkOrders(true, null, filter);
        }

        public virtual IEnumerable FindWorkOrdersByTeams(long[] teamIds, NameValueCollection filter)
        {
            return FindWorkOrders(false, teamIds, filter);
        }

        public virtual IEnumerable FindDeletedWorkOrdersByTeams(long[] teamIds, NameValueCollection filter)
        {
            return FindWorkOrders(true, teamIds, filter);
        }

        public virtual IEnumerable<WorkOrder> FindWorkOrdersByIncident(Incident incident)
        {
            // This query has no deleted test, so the incident's work orders come back whether
            // deleted or not.
            return DataRepository.Find(new HqlQuery("from WorkOrder e where e.Data.AttachedToIncident = :incident", "incident", incident)).Cast<WorkOrder>();
        }

        public virtual WorkOrder GetNotDeletedByIDAndTeamID(long id, long teamId)
        {
            return GetByIDAndTeamID(id, teamId, false);
        }

        public virtual WorkOrder GetDeletedByIDAndTeamID(long id, long teamId)
        {
            return GetByIDAndTeamID(id, teamId, true);
        }

        private WorkOrder GetByIDAndTeamID(long id, long teamId, bool deleted)
        {
            // The deleted argument must match e.Deleted, so the not-deleted and deleted lookups
            // never return the same work order.
            return (WorkOrder)DataRepository.FindUniqueResult(new HqlQuery("from WorkOrder e where e.ID = :id and e.Data.Team.ID = :team and e.Deleted = :deleted", "id", id, "team", teamId, "deleted", deleted));
        }

        private IQueryResult FindWorkOrders(bool deleted, long[] teamIds, NameValueCollection filter)
        {
            List<string> conditions = new List<string>();
            List<object> parameters = new List<object>();
            // A null teamIds adds no team condition and so leaves all teams in;
            // FindWorkOrdersByTeams and FindDeletedWorkOrdersByTeams pass the array they are
            // given.
            if (teamIds != null)
            {
                AddIdsCondition("e.Data.Team.ID", teamIds, conditions, parameters);
            }
            return Find(deleted, filter, conditions, parameters);
        }
    }
}
