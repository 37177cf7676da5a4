/*
 * Builds the list representation of incident history entries for four kinds of request: all
 * entries or deleted ones, each either across teams or limited to the team IDs in the URI. Each
 * constructor resolves the history repository from the IoC container, fetches the matching entries
 * and turns each entry into an IncidentHistoryResource addressed by its own item URI, then stores
 * the array in Items. When the query string carries incident.id, the lookup narrows to that
 * incident. The plain list route is the exception: it passes every query value to the filter.
 */
using System.Collections.Generic;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class IncidentHistoriesResource : ResourceRepresentation<IncidentHistoriesResource>
    {
        /// <summary>
        /// The URI constructors always set this to an array, empty when the repository returns no
        /// entries; the parameterless constructor leaves it unset.
        /// </summary>
        public readonly Property<IncidentHistoryResource[]> Items = new Property<IncidentHistoryResource[]>();

        /// <summary>
        /// Runs no query and leaves Items unset, for callers that need an empty representation.
        /// </summary>
        public IncidentHistoriesResource()
        {
            
        }
        public IncidentHistoriesResource(IncidentHistoriesTeamTeamIDDeletedResourceURI resourceURI)
            :base(resourceURI)
        {
            IncidentHistoryEntryRepository repo = IoC.Container.Resolve<IncidentHistoryEntryRepository>();
            System.Collections.Specialized.NameValueCollection parameters = resourceURI.GetQueryValueVariables();
            // Any non-null value enters this branch. A value long.Parse cannot read, such as abc,
            // throws FormatException instead of falling back to the filter.
            if (parameters["incident.id"] != null)
            {
                List<IncidentHistoryResource> items = new List<IncidentHistoryResource>();
                // TeamID is read from the URI path as an array of values, so one request may name
                // several teams.
                IList<IncidentHistoryEntry> historyEntries = repo.GetDeletedByIdByTeam(long.Parse(parameters["incident.id"]), resourceURI.GetUriVariableValueArray("TeamID"));
                foreach (IncidentHistoryEntry incidentHistoryEntry in historyEntries)
                {
                    // The item URI takes the team from the entry's own data, not from the request,
                    // so each item points at the team it belongs to.
                    items.Add(new IncidentHistoryResource(new IncidentHistoryIDTeamTeamIDDeletedResourceURI(incidentHistoryEntry.ID, incidentHistoryEntry.Data.Team.ID)));
                }
                Items.Value = items.ToArray();
            }
            else
            {
                List<IncidentHistoryResource> items = new List<IncidentHistoryResource>();
                foreach (IncidentHistoryEntry incidentHistoryEntry in repo.GetDeletedByTeamByFilter(resourceURI.GetUriVariableValueArray("TeamID"), resourceURI.GetQueryValueVariables()))
                {
                    items.Add(new IncidentHistoryResource(new IncidentHistoryIDTeamTeamIDDeletedResourceURI(incidentHistoryEntry.ID, incidentHistoryEntry.Data.Team.ID)));
                }
                Items.Value = items.ToArray();
            }
        }
        /// <summary>
        /// Deleted, cross-team variant: items are addressed by entry ID alone, with no team.
        /// </summary>
        public IncidentHistoriesResource(IncidentHistoriesDeletedResourceURI resourceURI)
            :base(resourceURI)
        {
            IncidentHistoryEntryRepository repo = IoC.Container.Resolve<IncidentHistoryEntryRepository>();
            System.Collections.Specialized.NameValueCollection parameters = resourceURI.GetQueryValueVariables();
            if (parameters["incident.id"] != null)
            {
                List<IncidentHistoryResource> items = new List<IncidentHistoryResource>();
                IList<IncidentHistoryEntry> historyEntries = repo.GetDeletedById(long.Parse(parameters["incident.id"]));
                foreach (IncidentHistoryEntry incidentHistoryEntry in historyEntries)
                {
                    items.Add(new IncidentHistoryResource(new IncidentHistoryByIDDeletedResourceURI(incidentHistoryEntry.ID)));
                }
                Items.Value = items.ToArray();
            }
            else
            {
                List<IncidentHistoryResource> items = new List<IncidentHistoryResource>();
                foreach (IncidentHistoryEntry incidentHistoryEntry in repo.GetDeletedByFilter(resourceURI.GetQueryValueVariables()))
                {
                    items.Add(new IncidentHistoryResource(new IncidentHistoryByIDDeletedResourceURI(incidentHistoryEntry.ID)));
                }
                Items.Value = items.ToArray();
            }
        }
        /// <summary>
        /// Plain list route: there is no incident.id branch, so that value, if present, reaches
        /// GetByFilter along with the other query values.
        /// </summary>
        public IncidentHistoriesResource(IncidentHistoriesResourceURI resourceURI)
            :base(resourceURI)
        {
            IncidentHistoryEntryRepository repo = IoC.Container.Resolve<IncidentHistoryEntryRepository>();
            System.Collections.Specialized.NameValueCollection parameters = resourceURI.GetQueryValueVariables();
            List<IncidentHistoryResource> items = new List<IncidentHistoryResource>();
            foreach (IncidentHistoryEntry incidentHistoryEntry in repo.GetByFilter(parameters))
            {
                items.Add(new IncidentHistoryResource(new IncidentHistoryByIDResourceURI(incidentHistoryEntry.ID)));
            }
            Items.Value = items.ToArray();
        }
        /// <summary>
        /// Non-deleted, team-limited variant. It mirrors the deleted team constructor but uses the
        /// non-deleted repository calls and item URIs.
        /// </summary>
        public IncidentHistoriesResource(IncidentHistoriesTeamTeamIDResourceURI resourceURI)
            :base(resourceURI)
        {
            IncidentHistoryEntryRepository repo = IoC.Container.Resolve<IncidentHistoryEntryRepository>();
            System.Collections.Specialized.NameValueCollection parameters = resourceURI.GetQueryValueVariables();
            if (parameters["incident.id"] != null)
            {
                List<IncidentHistoryResource> items = new List<IncidentHistoryResource>();
                foreach (IncidentHistoryEntry incidentHistoryEntry in repo.GetByIdByTeam(long.Parse(parameters["incident.id"]), resourceURI.GetUriVariableValueArray("TeamID")))
                {
                    items.Add(new IncidentHistoryResource(new IncidentHistoryIDTeamTeamIDResourceURI(incidentHistoryEntry.ID, incidentHistoryEntry.Data.Team.ID)));
                }
                Items.Value = items.ToArray();
            }
            else
            {
                List<IncidentHistoryResource> items = new List<IncidentHistoryResource>();
                foreach (IncidentHistoryEntry incidentHistoryEntry in repo.GetByTeamByFilter(resourceURI.GetUriVariableValueArray("TeamID"), resourceURI.GetQueryValueVariables()))
                {
                    items.Add(new IncidentHistoryResource(new IncidentHistoryIDTeamTeamIDResourceURI(incidentHistoryEntry.ID, incidentHistoryEntry.Data.Team.ID)));
                }
                Items.Value = items.ToArray();
            }
        }
        /// <summary>
        /// Turns any sequence of history entries into team-scoped, non-deleted item URIs. The
        /// foreach casts each element to IncidentHistoryEntry, so a sequence of another type throws
        /// InvalidCastException.
        /// </summary>
        private void Initialise(System.Collections.IEnumerable entities)
        {
            List<IncidentHistoryResource> items = new List<IncidentHistoryResource>();
            foreach (IncidentHistoryEntry item in entities)
            {
                items.Add(new IncidentHistoryResource(new IncidentHistoryIDTeamTeamIDResourceURI(item.ID, item.Data.Team.ID)));
            }
            Items.Value = items.ToArray();
        }
    }
}
