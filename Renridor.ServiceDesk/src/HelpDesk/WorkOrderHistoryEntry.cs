/*
 * Records work order snapshots and retrieves them. Record fills an entry from a work order,
 * copying its data into a fresh WorkOrderData. It also uses the work order's last modification
 * time and user as both the creation and modification stamps of the entry. The repository treats
 * an entry as deleted or not according to its work order. Most lookups go through two helpers that
 * build ID conditions and pass them to the base Find.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// The data of a work order as one save left it; it counts as deleted with its work order.
    /// </summary>
    [Component]
    public class WorkOrderHistoryEntry : EntityBase
    {
        public WorkOrderHistoryEntry()
        {
            // Record replaces this object; it only keeps Data non-null for an entry that is built
            // but not yet recorded.
            Data = new WorkOrderData();
        }

        public virtual WorkOrder WorkOrder { get; set; }
        public virtual WorkOrderData Data { get; protected set; }
        public virtual DateTime CreatedOn { get; set; }
        public virtual User CreatedBy { get; set; }
        public virtual DateTime ModifiedOn { get; set; }
        public virtual User ModifiedBy { get; set; }

        /// <summary>
        /// Takes the work order's data as it is saved now.
        /// </summary>
        public virtual void Record(WorkOrder workOrder)
        {
            WorkOrder = workOrder;
            // A new WorkOrderData is filled rather than sharing the work order's, so later edits
            // to the work order's fields or lists leave the snapshot as it was. Referenced
            // entities such as Status or Team are still the same objects.
            Data = new WorkOrderData();
            Data.CopyFrom(workOrder.Data);
            // Both stamps come from the work order, so the entry dates from the work order's last
            // modification, not from when the entry object was made: a work order modified at
            // 10:15 yields an entry with CreatedOn and ModifiedOn of 10:15.
            CreatedOn = ModifiedOn = workOrder.ModifiedOn;
            CreatedBy = ModifiedBy = workOrder.ModifiedBy;
        }
    }

    /// <summary>
    /// Work order history entries; "deleted" ones are those of deleted work orders.
    /// </summary>
    [Component]
    public class WorkOrderHistoryEntryRepository : FilteredRepository<WorkOrderHistoryEntry>
    {
        public WorkOrderHistoryEntryRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        protected override string DeletedProperty
        {
            // Points the deleted test at the owning work order's flag, so deleting a work order
            // moves all of its entries into the deleted queries at once.
            get { return "e.WorkOrder.Deleted"; }
        }

        public virtual IQueryResult GetByFilter(NameValueCollection filter)
        {
            return Find(false, filter);
        }

        public virtual IList GetDeletedByFilter(NameValueCollection filter)
        {
            return ToList(Find(true, filter));
        }

        public virtual IList GetForWorkOrder(long workOrderId)
        {
            // Ordered by ID descending and with no deleted test, so entries come back highest ID
            // first whether or not their work order is deleted.
            return ToList(DataRepository.Find(new HqlQuery("from WorkOrderHistoryEntry e where e.WorkOrder.ID = :id order by e.ID desc", "id", workOrderId)));
        }

        public virtual IList GetAllByTeamForNotDeletedWorkOrders(long[] teamIds)
        {
            return ToList(FindByTeams(false, teamIds));
        }

        public virtual IList GetAllByTeamForDeletedWorkOrders(long[] teamIds)
        {
            return ToList(FindByTeams(true, teamIds));
        }

        public virtual WorkOrderHistoryEntry GetByIDForNotDeletedWorkOrder(long id)
        {
            return GetOne(id, null, false);
        }

        public virtual WorkOrderHistoryEntry GetByIDForDeletedWorkOrder(long id)
        {
            return GetOne(id, null, true);
        }

        public virtual WorkOrderHistoryEntry GetByIDAndTeamIDForNotDeletedWorkOrder(long id, long teamId)
        {
            return GetOne(id, teamId, false);
        }

        public virtual WorkOrderHistoryEntry GetByIDAndTeamIDForDeletedWorkOrders(long id, long teamId)
        {
            return GetOne(id, teamId, true);
        }

        private IQueryResult FindByTeams(bool deleted, long[] teamIds)
        {
            List<string> conditions = new List<string>();
            List<object> parameters = new List<object>();
            // Find gets no filter here, so only the team IDs and the deleted flag narrow the
            // entries.
            AddIdsCondition("e.Data.Team.ID", teamIds, conditions, parameters);
            return Find(deleted, null, conditions, parameters);
        }

        private WorkOrderHistoryEntry GetOne(long id, long? teamId, bool deleted)
        {
            List<string> conditions = new List<string>();
            List<object> parameters = new List<object>();
            // The ID goes through AddIdsCondition as a one-element array, so the same condition
            // builder serves both the ID and the team conditions.
            AddIdsCondition("e.ID", new long[] { id }, conditions, parameters);
            if (teamId.HasValue)
            {
                AddIdsCondition("e.Data.Team.ID", new long[] { teamId.Value }, conditions, parameters);
            }
            // Returns the first entry Find yields and stops there; when nothing matches, the loop
            // body never runs and the result is null.
            foreach (WorkOrderHistoryEntry entry in Find(deleted, null, conditions, parameters))
            {
                return entry;
            }
            return null;
        }
    }
}
