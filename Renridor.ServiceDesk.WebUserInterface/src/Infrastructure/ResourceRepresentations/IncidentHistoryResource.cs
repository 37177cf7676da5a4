/*
 * Maps one incident history entry into resource properties. The parameterless constructor fills it
 * from a fresh entity made by IEntityFactory; the four URI constructors each load the entry
 * through IncidentHistoryEntryRepository by the URI's "ID" variable and differ only in the URI
 * passed to the base. Initialise does all mapping: text fields are HTML-encoded, and each related
 * entity becomes a fragment or resource built from a by-ID URI, or an empty one when the reference
 * is null. Deleted incidents, origins, closure classifications, categories and authors keep
 * deleted-by-ID links, while deleted contacts, users, services, accounts and teams appear empty.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    using System.Linq;
    using WebUserInterface.ResourceDefinitions;
    using HelpDesk;
    using Renridor.ServiceDesk.Infrastructure.Core;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
    using Renridor.ServiceDesk.Infrastructure.Domain;

    public class IncidentHistoryResource
        : ResourceRepresentation<IncidentHistoryResource>
    {
        /// <summary>
        /// Title, Description, Resolution and Note hold HTML-encoded copies of the entry's data,
        /// set by Initialise.
        /// </summary>
        public readonly Property<string> Title = new Property<string>();
        
        public readonly Property<StatusFragment> Status = new Property<StatusFragment>();

        public readonly Property<PriorityFragment> Priority = new Property<PriorityFragment>();

        public readonly Property<string> Description = new Property<string>();

        public readonly Property<string> Resolution = new Property<string>();

        /// <summary>
        /// Taken from the history entry's own Deleted flag, not from the incident it belongs to.
        /// </summary>
        public readonly Property<bool> Deleted = new Property<bool>();

        public readonly Property<string> Note = new Property<string>();

        /// <summary>
        /// EndedOn and the other date properties are non-nullable DateTime values copied as the
        /// entity holds them.
        /// </summary>
        public readonly Property<System.DateTime> EndedOn = new Property<System.DateTime>();

        /// <summary>
        /// CreatedBy and ModifiedBy are declared as PersonResourceFragment, but Initialise stores a
        /// ContactResourceFragment for account users and a UserResourceFragment otherwise.
        /// </summary>
        public readonly Property<PersonResourceFragment> CreatedBy = new Property<PersonResourceFragment>();

        public readonly Property<PersonResourceFragment> ModifiedBy = new Property<PersonResourceFragment>();

        public readonly Property<System.DateTime> ModifiedOn = new Property<System.DateTime>();

        public readonly Property<System.DateTime> CreatedOn = new Property<System.DateTime>();

        public readonly Property<ContactResourceFragment> Contact = new Property<ContactResourceFragment>();

        public readonly Property<UserResourceFragment> User = new Property<UserResourceFragment>();

        public readonly Property<TeamResourceFragment> Team = new Property<TeamResourceFragment>();

        public readonly Property<AttachmentResource[]> Attachments = new Property<AttachmentResource[]>();

        public readonly Property<AccountResourceFragment> Account = new Property<AccountResourceFragment>();

        public readonly Property<ServiceResource> Service = new Property<ServiceResource>();

        public readonly Property<CategoryResource[]> Categories = new Property<CategoryResource[]>();

        public readonly Property<OriginResource> Origin = new Property<OriginResource>();

        public readonly Property<ClosureClassificationResource> ClosureClassification = new Property<ClosureClassificationResource>();

        public readonly Property<IncidentResourceFragment> Incident = new Property<IncidentResourceFragment>();

        public IncidentHistoryResource()
        {
            // Initialise reads entity.Data and iterates its Attachments and Categories, so a new
            // entity from the factory must supply them non-null for this constructor to succeed.
            var entityFactory = IoC.Container.Resolve<IEntityFactory>();
            Initialise(entityFactory.CreateEntity<IncidentHistoryEntry>());
        }

        public IncidentHistoryResource(IncidentHistoryByIDResourceURI resourceURI)
            : base(resourceURI)
        {
            var incidentHistoryRepository = IoC.Container.Resolve<IncidentHistoryEntryRepository>();
            // GetByID's result goes straight to Initialise, whose first step reads entity.ID, so a
            // null result fails there.
            Initialise(incidentHistoryRepository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public IncidentHistoryResource(IncidentHistoryByIDDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var incidentHistoryRepository = IoC.Container.Resolve<IncidentHistoryEntryRepository>();
            Initialise(incidentHistoryRepository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public IncidentHistoryResource(IncidentHistoryIDTeamTeamIDResourceURI resourceURI)
            : base(resourceURI)
        {
            // Only the "ID" variable is read here, as in the other constructors; nothing else in
            // the URI selects the entry.
            var incidentHistoryRepository = IoC.Container.Resolve<IncidentHistoryEntryRepository>();
            Initialise(incidentHistoryRepository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public IncidentHistoryResource(IncidentHistoryIDTeamTeamIDDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var incidentHistoryRepository = IoC.Container.Resolve<IncidentHistoryEntryRepository>();
            Initialise(incidentHistoryRepository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        /// <summary>
        /// Requires a non-null entity with non-null Data; every reference property ends up with a
        /// value, an empty fragment or resource standing in for a missing or hidden link.
        /// </summary>
        private void Initialise(IncidentHistoryEntry entity)
        {
            ID.Value = entity.ID;

            if (entity.Incident != null)
            {
                // A deleted incident keeps its link through the deleted-by-ID URI; a null incident
                // gives an empty fragment.
                if(entity.Incident.Deleted)
                {
                    Incident.Value = new IncidentResourceFragment(new IncidentByIdDeletedResourceURI(entity.Incident.ID));
                }
                else
                {
                    Incident.Value = new IncidentResourceFragment(new IncidentByIdResourceURI(entity.Incident.ID));
                }
            }
            else
            {
                Incident.Value = new IncidentResourceFragment();
            }

            // Encoded before being stored, so readers of these four properties receive
            // already-encoded text.
            Title.Value = HtmlTagConverter.HtmlEncode(entity.Data.Title);
            Deleted.Value = entity.Deleted;
            EndedOn.Value = entity.EndedOn;
            Description.Value = HtmlTagConverter.HtmlEncode(entity.Data.Description);
            Resolution.Value = HtmlTagConverter.HtmlEncode(entity.Data.Resolution);
            Note.Value = HtmlTagConverter.HtmlEncode(entity.Data.Note);

            // Origin and ClosureClassification follow the incident rule: null gives an empty
            // resource, a deleted one links through its deleted-by-ID URI.
            if (entity.Data.Origin != null)
            {
                if (entity.Data.Origin.Deleted)
                {
                    Origin.Value = new OriginResource(new OriginByIdDeletedResourceURI(entity.Data.Origin.ID));
                }
                else
                {
                    Origin.Value = new OriginResource(new OriginByIdResourceURI(entity.Data.Origin.ID));
                }
            }
            else
            {
                Origin.Value = new OriginResource();
            }

            if (entity.Data.ClosureClassification != null)
            {
                if (entity.Data.ClosureClassification.Deleted)
                {
                    ClosureClassification.Value = new ClosureClassificationResource(new ClosureClassificationByIdDeletedResourceURI(entity.Data.ClosureClassification.ID));
                }
                else
                {
                    ClosureClassification.Value = new ClosureClassificationResource(new ClosureClassificationByIdResourceURI(entity.Data.ClosureClassification.ID));
                }
            }
            else
            {
                ClosureClassification.Value = new ClosureClassificationResource();
            }

            // These five treat a deleted reference like a null one and return an empty fragment,
            // unlike origin or category; Account and Team go through the static Resolve helpers
            // with just the ID.
            Contact.Value = (entity.Data.Contact != null && !entity.Data.Contact.Deleted) ? new ContactResourceFragment(new ContactByIdResourceURI(entity.Data.Contact.ID)) : new ContactResourceFragment();
            User.Value = (entity.Data.User != null && !entity.Data.User.Deleted) ? new UserResourceFragment(new UserByIdResourceURI(entity.Data.User.ID)) : new UserResourceFragment();
            Service.Value = (entity.Data.Service != null && !entity.Data.Service.Deleted) ? new ServiceResource(new ServiceByIdResourceURI(entity.Data.Service.ID)) : new ServiceResource();
            Account.Value = (entity.Data.Account != null && !entity.Data.Account.Deleted) ? AccountResourceFragment.ResolveAccountResourceFragment(entity.Data.Account.ID) : new AccountResourceFragment();
            Team.Value = (entity.Data.Team != null && !entity.Data.Team.Deleted) ? TeamResourceFragment.ResolveTeamResourceFragment(entity.Data.Team.ID) : new TeamResourceFragment();
            Status.Value = new StatusFragment(entity.Data.Status);
            // Priority is sent both as its numeric value cast to long and as the text of its
            // PriorityLabels label.
            Priority.Value = new PriorityFragment((long)entity.Data.Priority, PriorityLabels.GetLabel(entity.Data.Priority).ToString());

            var attachmentResources = new System.Collections.Generic.List<AttachmentResource>();
            // Every attachment is listed, with no deleted check, and each is addressed by its GUID
            // string rather than an ID.
            foreach (Attachment attachment in entity.Data.Attachments)
            {
                attachmentResources.Add(new AttachmentResource(new AttachmentGUIDResourceURI(attachment.GUID.ToString())));
            }
            Attachments.Value = attachmentResources.ToArray();

            var categoryResources = new System.Collections.Generic.List<CategoryResource>();
            foreach (Category category in entity.Data.Categories)
            {
                // Deleted categories stay in the list, in the entry's order; a deleted category
                // with ID 7 becomes CategoryResource(CategoryByIdDeletedResourceURI(7)).
                if (category.Deleted)
                {
                    categoryResources.Add(new CategoryResource(new CategoryByIdDeletedResourceURI(category.ID)));
                }
                else
                {
                    categoryResources.Add(new CategoryResource(new CategoryByIdResourceURI(category.ID)));
                }
            }
            Categories.Value = categoryResources.ToArray();

            ModifiedOn.Value = entity.ModifiedOn;
            CreatedOn.Value = entity.CreatedOn;

            // Four cases: null gives an empty PersonResourceFragment; otherwise IsAccountUser
            // picks a contact or user fragment and Deleted picks the deleted-by-ID or by-ID URI,
            // so a deleted account user with ID 12 gets ContactByIdDeletedResourceURI(12).
            if (entity.CreatedBy == null)
            {
                CreatedBy.Value = new PersonResourceFragment();
            }
            else if (entity.CreatedBy.Deleted)
            {
                if (entity.CreatedBy.IsAccountUser)
                {
                    CreatedBy.Value = new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.CreatedBy.ID));
                }
                else
                {
                    CreatedBy.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(entity.CreatedBy.ID));    
                }
            }
            else if (entity.CreatedBy.IsAccountUser)
            {
                CreatedBy.Value = new ContactResourceFragment(new ContactByIdResourceURI(entity.CreatedBy.ID));
            }
            else
            {
                CreatedBy.Value = new UserResourceFragment(new UserByIdResourceURI(entity.CreatedBy.ID));
            }

            // ModifiedBy uses the same four cases as CreatedBy.
            if (entity.ModifiedBy == null)
            {
                ModifiedBy.Value = new PersonResourceFragment();
            }
            else if (entity.ModifiedBy.Deleted)
            {
                if (entity.ModifiedBy.IsAccountUser)
                {
                    ModifiedBy.Value = new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.ModifiedBy.ID));
                }
                else
                {
                    ModifiedBy.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(entity.ModifiedBy.ID));
                }
            }
            else if (entity.ModifiedBy.IsAccountUser)
            {
                ModifiedBy.Value = new ContactResourceFragment(new ContactByIdResourceURI(entity.ModifiedBy.ID));
            }
            else
            {
                ModifiedBy.Value = new UserResourceFragment(new UserByIdResourceURI(entity.ModifiedBy.ID));
            }
        }
    }
}
