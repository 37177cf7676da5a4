/*
 * Lists incidents as contact representations, with one constructor per URI shape. The shapes are
 * visible incidents by query filter, incidents where the signed-in person is the contact, deleted
 * incidents, and incidents of given accounts, either live or deleted. Each constructor queries
 * IncidentRepository and wraps every incident in a child representation whose URI type matches the
 * list's URI. Views is declared but not assigned in this class.
 */
using System.Collections.Generic;
using System.Linq;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	public class IncidentContactsResource : ResourceRepresentation<IncidentContactsResource>
	{
        /// <summary>
        /// Chains to the query-filter constructor with a new, default URI.
        /// </summary>
        public IncidentContactsResource() : this(new IncidentContactsResourceURI())
		{
		}

        #region properties

        public readonly Property<IncidentContactResource[]> Items = new Property<IncidentContactResource[]>();
        public readonly Property<FilterResourceFragment[]> Views = new Property<FilterResourceFragment[]>();
        #endregion

        public IncidentContactsResource(IncidentContactsResourceURI resourceURI)
            : base(resourceURI)
        {
            var incidentContacts = new List<IncidentContactResource>();

            var incidentRepository = IoC.Container.Resolve<IncidentRepository>();
            // The filtered result is read through GetItems before iterating, while the deleted
            // variants iterate the repository result directly.
            var incidents = incidentRepository.GetVisibleByFilter(resourceURI.GetQueryValueVariables()).GetItems();
            foreach (Incident incident in incidents)
            {
                incidentContacts.Add(new IncidentContactResource(new IncidentContactByIdResourceURI(incident.ID)));
            }

            Items.Value = incidentContacts.ToArray();
        }

        public IncidentContactsResource(IncidentContactsContactIpersonMyIdURI resourceURI)
            : base(resourceURI)
        {
            var userIds = resourceURI.GetUriVariableValueArray("MyID");

            var context = IoC.Container.Resolve<IdentityContext>();

            // Only the first MyID value is compared with the authenticated user. On a mismatch
            // Items is never assigned, so the list comes back without items rather than with an
            // error.
            if (userIds[0] == context.AuthenticatedUser.ID)
            {
                var filter = new System.Collections.Specialized.NameValueCollection();
                // The query-string filter on the URI is ignored here. The only filter is a contact
                // equal to the authenticated user's ID, so a person sees only incidents where they
                // are the contact.
                filter.Add("contact", context.AuthenticatedUser.ID.ToString());

                var incidentContacts = new List<IncidentContactResource>();

                var incidentRepository = IoC.Container.Resolve<IncidentRepository>();
                var incidents = incidentRepository.GetVisibleByFilter(filter).GetItems();
                foreach (Incident incident in incidents)
                {
                    // Each child URI carries both the incident ID and the user's ID, keeping the
                    // item under the same personal path as the list.
                    incidentContacts.Add(new IncidentContactResource(new IncidentContactIdContactIpersonMyIdURI(incident.ID, context.AuthenticatedUser.ID)));
                }

                Items.Value = incidentContacts.ToArray();
            }
        }

        public IncidentContactsResource(IncidentContactsDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var incidentContacts = new List<IncidentContactResource>();

            var incidentRepository = IoC.Container.Resolve<IncidentRepository>();
            var incidents = incidentRepository.GetDeletedVisibleByFilter(resourceURI.GetQueryValueVariables());
            foreach (var incident in incidents)
            {
                incidentContacts.Add(new IncidentContactResource(new IncidentContactByIdDeletedResourceURI(incident.ID)));
            }

            Items.Value = incidentContacts.ToArray();
        }

        public IncidentContactsResource(IncidentContactsAccountAccountIDResourceURI resourceURI)
            : base(resourceURI)
        {
            var incidentContacts = new List<IncidentContactResource>();

            var incidentRepository = IoC.Container.Resolve<IncidentRepository>();
            // Every AccountID value from the path is passed along with the query filter, so one
            // request can cover several accounts.
            var incidents = incidentRepository.GetVisibleIncidentsByAccountByFilter(resourceURI.GetUriVariableValueArray("AccountID"), resourceURI.GetQueryValueVariables());
            foreach (Incident incident in incidents)
            {
                // The child URI takes the account ID from the incident's own Data.Account, not
                // from the request path.
                incidentContacts.Add(new IncidentContactResource(new IncidentContactIDAccountAccountIDResourceURI(incident.ID, incident.Data.Account.ID)));
            }

            Items.Value = incidentContacts.ToArray();
        }

        public IncidentContactsResource(IncidentContactsAccountAccountIDDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var incidentContacts = new List<IncidentContactResource>();

            var incidentRepository = IoC.Container.Resolve<IncidentRepository>();
            // Same account scoping as above, but limited to deleted incidents, with each item
            // linked through the deleted account URI.
            var incidents = incidentRepository.FindDeletedVisibleIncidentsByAccounts(resourceURI.GetUriVariableValueArray("AccountID"), resourceURI.GetQueryValueVariables());
            foreach (var incident in incidents)
            {
                incidentContacts.Add(new IncidentContactResource(new IncidentContactIDAccountAccountIDDeletedResourceURI(incident.ID, incident.Data.Account.ID)));
            }

            Items.Value = incidentContacts.ToArray();
        }
       
	}
}
