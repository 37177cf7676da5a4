/*
 * Keeps snapshots of an incident's data and lets callers list them by team, by incident id, and by
 * whether the incident is deleted. Record fills an entry from an incident, giving it its own
 * IncidentData copy and the incident's modification time and author. All of the repository's
 * public methods funnel into FindEntries, which turns the optional team ids and the incident.id
 * filter value into query conditions before handing over to the base Find.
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
    /// The data of an incident as one save left it; it counts as deleted with its incident.
    /// </summary>
    [Component]
    public class IncidentHistoryEntry : EntityBase
    {
        public IncidentHistoryEntry()
        {
            Data = new IncidentData();
        }

        public virtual Incident Incident { get; set; }
        public virtual IncidentData Data { get; protected set; }
        public virtual DateTime CreatedOn { get; set; }
        public virtual User CreatedBy { get; set; }
        public virtual DateTime ModifiedOn { get; set; }
        public virtual User ModifiedBy { get; set; }
        public virtual DateTime EndedOn { get; set; }

        /// <summary>
        /// Computed on each read, so an entry follows its incident's flag at once; with no incident
        /// set it reads false.
        /// </summary>
        public virtual bool Deleted
        {
            get { return Incident != null && Incident.Deleted; }
        }

        /// <summary>
        /// Takes the incident's data as it is saved now.
        /// </summary>
        public virtual void Record(Incident incident)
        {
            Incident = incident;
            // A fresh IncidentData keeps the snapshot apart from the incident's own data object,
            // so later edits to the incident's plain values don't reach this entry.
            Data = new IncidentData();
            Data.CopyFrom(incident.Data);
            // All three times take the incident's save time, so a new snapshot starts with equal
            // CreatedOn, ModifiedOn and EndedOn.
            CreatedOn = ModifiedOn = EndedOn = incident.ModifiedOn;
            CreatedBy = ModifiedBy = incident.ModifiedBy;
        }
    }

    /// <summary>
    /// Incident history entries; "deleted" lists are those of deleted incidents, and the
    /// "incident.id" query variable picks one incident's entries.
    /// </summary>
    [Component]
    public class IncidentHistoryEntryRepository : FilteredRepository<IncidentHistoryEntry>
    {
        public IncidentHistoryEntryRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        /// <summary>
        /// Query path of the deleted flag; the entry's own Deleted is computed, so the query reads
        /// the incident's column instead.
        /// </summary>
        protected override string DeletedProperty
        {
            get { return "e.Incident.Deleted"; }
        }

        public virtual IEnumerable GetByFilter(NameValueCollection filter)
        {
            return FindEntries(false, null, filter);
        }

        public virtual IEnumerable GetDeletedByFilter(NameValueCollection filter)
        {
            return FindEntries(true, null, filter);
        }

        public virtual IEnumerable GetByTeamByFilter(long[] teamIds, NameValueCollection filter)
        {
            return FindEntries(false, teamIds, filter);
        }

        public virtual IEnumerable GetDeletedByTeamByFilter(long[] teamIds, NameValueCollection filter)
        {
            return FindEntries(true, teamIds, filter);
        }

        public virtual IEnumerable GetByIdByTeam(long incidentId, long[] teamIds)
        {
            return FindEntries(false, teamIds, IncidentFilter(incidentId));
        }

        public virtual IList<IncidentHistoryEntry> GetDeletedById(long incidentId)
        {
            // Lookups by id are materialised into IncidentHistoryEntry lists, while the
            // filter-based methods return the query result as it is.
            return FindEntries(true, null, IncidentFilter(incidentId)).Cast<IncidentHistoryEntry>().ToList();
        }

        public virtual IList<IncidentHistoryEntry> GetDeletedByIdByTeam(long incidentId, long[] teamIds)
        {
            return FindEntries(true, teamIds, IncidentFilter(incidentId)).Cast<IncidentHistoryEntry>().ToList();
        }

        /// <summary>
        /// A one-key filter for the incident id lets single-incident lookups go through the same
        /// FindEntries path as the filtered lists.
        /// </summary>
        private static NameValueCollection IncidentFilter(long incidentId)
        {
            NameValueCollection filter = new NameValueCollection();
            filter.Add("incident.id", incidentId.ToString());
            return filter;
        }

        private IQueryResult FindEntries(bool deleted, long[] teamIds, NameValueCollection filter)
        {
            List<string> conditions = new List<string>();
            List<object> parameters = new List<object>();
            if (teamIds != null)
            {
                // Teams are matched on the team held in each snapshot's data, so an entry shows
                // under the team the incident had when it was recorded. A null teamIds adds no
                // team condition.
                AddIdsCondition("e.Data.Team.ID", teamIds, conditions, parameters);
            }
            AddFilterCondition(filter, "incident.id", "e.Incident.ID", conditions, parameters);
            return Find(deleted, filter, conditions, parameters);
        }
    }
}
