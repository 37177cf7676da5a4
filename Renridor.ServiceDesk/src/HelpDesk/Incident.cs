/*
 * Holds an incident's data and history, and records one more history entry on each persist.
 * IncidentRepository builds its lists through FilteredRepository. It can add an OR condition over
 * given team or account IDs, then one condition each for the contact, user, team and account query
 * variables that parse as numbers. All conditions are AND-ed with the Deleted flag, ordered newest
 * ID first, and limited by maxresults when no category is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// A call for help from a contact, worked on by a team. Each save adds an entry with the
    /// saved data to the incident's history.
    /// </summary>
    [Component]
    public class Incident : EntityWithHistory
    {
        /// <summary>
        /// HistoryEntries returns this same list, not a copy, so entries added by
        /// AboutToBePersisted are visible through it.
        /// </summary>
        private IList<IncidentHistoryEntry> _historyEntries = new List<IncidentHistoryEntry>();

        public Incident()
        {
            // Data exists from construction, so IsIncidentAssignedToTeams and
            // IsIncidentAssignedToAccounts can read Data.Team and Data.Account on a new incident.
            Data = new IncidentData();
        }

        public virtual IncidentData Data { get; protected set; }
        public virtual IncidentTemplate IncidentTemplate { get; set; }

        public virtual IList<IncidentHistoryEntry> HistoryEntries
        {
            get { return _historyEntries; }
        }

        /// <summary>
        /// False when the incident has no team; teamIds must not be null.
        /// </summary>
        public virtual bool IsIncidentAssignedToTeams(long[] teamIds)
        {
            return Data.Team != null && teamIds.Contains(Data.Team.ID);
        }

        public virtual bool IsIncidentAssignedToAccounts(long[] accountIds)
        {
            return Data.Account != null && accountIds.Contains(Data.Account.ID);
        }

        /// <summary>
        /// On each persist, resolves a new history entry, passes this incident to its Record, and
        /// both keeps it in the list and adds it to the repository, so every save leaves one more
        /// entry.
        /// </summary>
        public override void AboutToBePersisted()
        {
            base.AboutToBePersisted();
            IncidentHistoryEntry entry = IoC.Container.Resolve<IncidentHistoryEntry>();
            entry.Record(this);
            _historyEntries.Add(entry);
            IoC.Container.Resolve<IDataRepository>().Add(entry);
        }
    }

    /// <summary>
    /// The query variables the incident lists understand: an ID for contact, user, team and account;
    /// the category IDs ("3;7"); the most results to give.
    /// </summary>
    public enum IncidentsQueryVariables
    {
        /// <summary>
        /// Members are turned into variable names with ToString, so renaming one changes the
        /// variable a request must send; category and maxresults are read only by
        /// FilteredRepository.
        /// </summary>
        contact,
        user,
        team,
        account,
        category,
        maxresults
    }

    [Component]
    public class IncidentRepository : FilteredRepository<Incident>
    {
        public IncidentRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        public virtual IQueryResult GetByFilter(NameValueCollection filter)
        {
            return FindIncidents(false, null, null, filter);
        }

        public virtual IQueryResult GetVisibleByFilter(NameValueCollection filter)
        {
            return FindIncidents(false, null, null, filter);
        }

        /// <summary>
        /// The team IDs become one OR condition, and an empty array matches nothing because it adds
        /// "1 = 0".
        /// </summary>
        public virtual IQueryResult GetByTeamsByFilter(long[] teamIds, NameValueCollection filter)
        {
            return FindIncidents(false, "e.Data.Team.ID", teamIds, filter);
        }

        public virtual IQueryResult GetIncidentsByAccountByFilter(long[] accountIds, NameValueCollection filter)
        {
            return FindIncidents(false, "e.Data.Account.ID", accountIds, filter);
        }

        public virtual IEnumerable GetVisibleIncidentsByAccountByFilter(long[] accountIds, NameValueCollection filter)
        {
            return FindIncidents(false, "e.Data.Account.ID", accountIds, filter);
        }

        /// <summary>
        /// Deleted lists use the same conditions as the live ones, with the Deleted flag set to
        /// true.
        /// </summary>
        public virtual IEnumerable GetDeletedByFilter(NameValueCollection filter)
        {
            return FindIncidents(true, null, null, filter);
        }

        public virtual IEnumerable<Incident> GetDeletedVisibleByFilter(NameValueCollection filter)
        {
            return FindIncidents(true, null, null, filter).Cast<Incident>();
        }

        public virtual IEnumerable GetDeletedByTeamsByFilter(long[] teamIds, NameValueCollection filter)
        {
            return FindIncidents(true, "e.Data.Team.ID", teamIds, filter);
        }

        public virtual IEnumerable GetDeletedByAccountsByFilter(long[] accountIds, NameValueCollection filter)
        {
            return FindIncidents(true, "e.Data.Account.ID", accountIds, filter);
        }

        public virtual IEnumerable<Incident> FindDeletedVisibleIncidentsByAccounts(long[] accountIds, NameValueCollection filter)
        {
            return FindIncidents(true, "e.Data.Account.ID", accountIds, filter).Cast<Incident>();
        }

        /// <summary>
        /// With teamIds {4, 9} and contact=12, this builds "(e.Data.Team.ID = :p0 or e.Data.Team.ID
        /// = :p1)" and "e.Data.Contact.ID = :p2" with pairs p0=4, p1=9, p2=12. Names come from
        /// parameters.Count / 2, which keeps them unique only while the list holds name and value
        /// pairs.
        /// </summary>
        private IQueryResult FindIncidents(bool deleted, string idProperty, long[] ids, NameValueCollection filter)
        {
            List<string> conditions = new List<string>();
            List<object> parameters = new List<object>();
            if (idProperty != null)
            {
                AddIdsCondition(idProperty, ids, conditions, parameters);
            }
            // A value that is not a number, such as contact=abc, adds no condition.
            AddFilterCondition(filter, IncidentsQueryVariables.contact.ToString(), "e.Data.Contact.ID", conditions, parameters);
            AddFilterCondition(filter, IncidentsQueryVariables.user.ToString(), "e.Data.User.ID", conditions, parameters);
            // A team variable in the filter is AND-ed with any teamIds condition, so an incident
            // must satisfy both.
            AddFilterCondition(filter, IncidentsQueryVariables.team.ToString(), "e.Data.Team.ID", conditions, parameters);
            AddFilterCondition(filter, IncidentsQueryVariables.account.ToString(), "e.Data.Account.ID", conditions, parameters);
            return Find(deleted, filter, conditions, parameters);
        }
    }
}
