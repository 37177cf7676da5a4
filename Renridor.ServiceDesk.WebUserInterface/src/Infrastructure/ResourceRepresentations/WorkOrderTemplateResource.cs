/*
 * Converts a work order template to and from a web resource. Each constructor gets an entity and
 * hands it to Initialise, which records it as RepresentedEntity and fills the properties with
 * HTML-encoded text and link fragments. The entity is either a new one from IoC.Container or one
 * loaded from WorkOrderTemplateRepository by the URI's "ID" variable. CopyTo works the other way
 * on an entity the caller supplies: it HTML-decodes the text, parses the deadline and looks up
 * each referenced item by ID in a repository resolved from the container. The audit fields and
 * IsDeleted only flow outward.
 */
#region

using System;
using System.Collections.Generic;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

#endregion

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class WorkOrderTemplateResource : EntityResourceRepresentation<WorkOrderTemplate, WorkOrderTemplateResource>
    {
        public readonly Property<string> Name = new Property<string> ();
        public readonly Property<string> Title = new Property<string> ();
        public readonly Property<string> Description = new Property<string> ();
        /// <summary>
        /// The deadline travels as text: Initialise writes the short date and the short time joined
        /// by a space, and CopyTo parses it back with DateTime.Parse.
        /// </summary>
        public readonly Property<string> Deadline = new Property<string> ();
        /// <summary>
        /// Initialise fills this from entity.Deleted, but CopyTo never reads it, so a posted value
        /// does not change the entity's deletion flag.
        /// </summary>
        public readonly Property<bool> IsDeleted = new Property<bool> ();
        public readonly Property<StatusFragment> Status = new Property<StatusFragment> ();
        public readonly Property<PriorityFragment> Priority = new Property<PriorityFragment> ();
        public readonly Property<UserResourceFragment> User = new Property<UserResourceFragment> ();
        public readonly Property<ContactResourceFragment> Contact = new Property<ContactResourceFragment> ();
        public readonly Property<TeamResourceFragment> Team = new Property<TeamResourceFragment> ();
        public readonly Property<AccountResourceFragment> Account = new Property<AccountResourceFragment> ();
        public readonly Property<IncidentResourceFragment> AttachedIncident = new Property<IncidentResourceFragment> ();
        public readonly Property<AttachmentResource[]> Attachments = new Property<AttachmentResource[]> ();
        public readonly Property<string> Note = new Property<string> ();

        public readonly Property<CategoryResource[]> Categories = new Property<CategoryResource[]> ();

        public readonly Property<PersonResourceFragment> CreatedBy = new Property<PersonResourceFragment>();
        public readonly Property<PersonResourceFragment> ModifiedBy = new Property<PersonResourceFragment>();
        /// <summary>
        /// The timestamps and the two person properties are output only: CopyTo leaves the entity's
        /// audit fields as they were.
        /// </summary>
        public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();
        public readonly Property<DateTime> CreatedOn = new Property<DateTime>();
        
        /// <summary>
        /// This constructor and the next resolve a WorkOrderTemplate from the container instead of
        /// loading one by ID, so the resource shows that entity's initial values.
        /// </summary>
        public WorkOrderTemplateResource ()
        {
            Initialise(IoC.Container.Resolve<WorkOrderTemplate>());
        }

        public WorkOrderTemplateResource ( WorkOrderTemplateResourceURI resourceURI )
            : base(resourceURI)
        {
            Initialise(IoC.Container.Resolve<WorkOrderTemplate>());
        }

        public WorkOrderTemplateResource ( WorkOrderTemplateByIdResourceURI resourceURI )
            : base(resourceURI)
        {
            WorkOrderTemplateRepository repository = IoC.Container.Resolve<WorkOrderTemplateRepository>();
            // The three by-ID constructors differ only in the lookup: GetNotDeletedByID here,
            // GetDeletedByID for the deleted URI and plain GetByID for the from-template URI. Each
            // is keyed on the URI's "ID" variable read as a long.
            Initialise(repository.GetNotDeletedByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public WorkOrderTemplateResource ( WorkOrderTemplateByIdDeletedResourceURI resourceURI )
            : base(resourceURI)
        {
            WorkOrderTemplateRepository repository = IoC.Container.Resolve<WorkOrderTemplateRepository>();
            Initialise(repository.GetDeletedByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public WorkOrderTemplateResource ( WorkOrderFromTemplateByIdResourceURI resourceURI )
            : base(resourceURI)
        {
            WorkOrderTemplateRepository repository = IoC.Container.Resolve<WorkOrderTemplateRepository>();
            Initialise(repository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        /// <summary>
        /// Tells callers whether the request names the deleted-template URI type, the one served by
        /// the GetDeletedByID constructor.
        /// </summary>
        public static bool IsRequestedResourceUriForDeletedResource ( RequestedResource requestedResource )
        {
            return requestedResource.IsResourceType(typeof (WorkOrderTemplateByIdDeletedResourceURI));
        }

        /// <summary>
        /// Reference fields share one rule: a fragment that is present and has a non-null, non-zero
        /// ID is replaced by the repository entity with that ID, and anything else sets the
        /// reference to null. The entity is changed in place.
        /// </summary>
        public void CopyTo ( WorkOrderTemplate entity )
        {
            // The text is HTML-decoded because Initialise sends it HTML-encoded, so a posted "a
            // &amp; b" is stored as "a & b".
            entity.Name = WebUtility.HtmlDecode(Name.Value);
            entity.Data.Title = WebUtility.HtmlDecode(Title.Value);
            entity.Data.Description = WebUtility.HtmlDecode(Description.Value);
            entity.Data.Note = WebUtility.HtmlDecode(Note.Value);
            // Null or empty text clears the deadline. Other text goes to DateTime.Parse, which
            // reads it in the current culture, the same culture ToShortDateString and
            // ToShortTimeString used to write it. Text it cannot read throws FormatException.
            entity.Data.Deadline = string.IsNullOrEmpty(Deadline.Value) ? (DateTime?) null : DateTime.Parse(Deadline.Value);
            entity.Deleted = entity.Deleted;
            WorkOrderStatusRepository statusRepository = IoC.Container.Resolve<WorkOrderStatusRepository>();
            // Status.Value is used without a null check, which relies on Initialise always setting
            // a fragment. A null ID makes the lifted comparison with 0 false, so null, zero and
            // negative IDs all clear the status.
            if (Status.Value.ID.Value > 0 && Status.Value.ID.Value != null)
            {
                entity.Data.Status = statusRepository.GetByID(Status.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.Status = null;
            }
            // The priority ID is cast straight back to the Priority enum, which reverses the long
            // cast in Initialise: ID 2 becomes (Priority)2. A null fragment or a null ID throws
            // here.
            entity.Data.Priority = (global::Renridor.ServiceDesk.HelpDesk.Priority)Priority.Value.ID.Value.Value;

            // Team and Account are both business units, so one BusinessUnitRepository serves both
            // lookups.
            BusinessUnitRepository businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
            if (Team.Value != null && Team.Value.ID.Value != null && Team.Value.ID.Value != 0)
            {
                entity.Data.Team = businessUnitRepository.GetByID(Team.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.Team = null;
            }
            if (Account.Value != null && Account.Value.ID.Value != null && Account.Value.ID.Value != 0)
            {
                entity.Data.Account = businessUnitRepository.GetByID(Account.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.Account = null;
            }

            UserRepository userRepository = IoC.Container.Resolve<UserRepository>();
            if (User.Value != null && User.Value.ID.Value != null && User.Value.ID.Value != 0)
            {
                entity.Data.User = userRepository.GetByID(User.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.User = null;
            }
            ContactRepository contactRepository = IoC.Container.Resolve<ContactRepository>();
            if (Contact.Value != null && Contact.Value.ID.Value != null && Contact.Value.ID.Value != 0)
            {
                entity.Data.Contact = contactRepository.GetByID(Contact.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.Contact = null;
            }
            IncidentRepository incidentRepository = IoC.Container.Resolve<IncidentRepository>();
            if (AttachedIncident.Value != null && AttachedIncident.Value.ID.Value != null && AttachedIncident.Value.ID.Value != 0)
            {
                entity.Data.AttachedToIncident = incidentRepository.GetByID(AttachedIncident.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.AttachedToIncident = null;
            }
            // Attachments are rebuilt from scratch. The list is cleared, then each non-null entry
            // is fetched by its ID and added, so an entry missing from the posted array is dropped
            // and a null array leaves none. A non-null entry whose ID is null throws.
            entity.Data.Attachments.Clear();
            AttachmentRepository attachmentRepository = IoC.Container.Resolve<AttachmentRepository>();
            if (Attachments.Value != null)
            {
                foreach (AttachmentResource attachment in Attachments.Value)
                {
                    if (attachment != null)
                    {
                        entity.Data.AddAttachment(attachmentRepository.GetByID(attachment.ID.Value.Value));
                    }
                }
            }
            CategoryRepository categoryRepository = IoC.Container.Resolve<CategoryRepository>();
            // Categories are cleared on both branches, so a null array leaves the entity with
            // none. Otherwise every entry is fetched again by ID, and each entry must be non-null
            // and carry an ID.
            if (Categories.Value != null)
            {
                entity.Data.ClearCategories();
                foreach (CategoryResource category in Categories.Value) 
                {
                    entity.Data.AddCategory(categoryRepository.GetByID(category.ID.Value.Value));
                }
            }
            else
            {
                entity.Data.ClearCategories();
            }
        }

        /// <summary>
        /// Sets RepresentedEntity and ID first, then fills each property. Most reference fragments
        /// follow one pattern: an empty fragment when the reference is absent, otherwise a fragment
        /// built from a deleted or a regular by-ID URI according to the referenced item's Deleted
        /// flag.
        /// </summary>
        protected void Initialise ( WorkOrderTemplate entity )
        {
            RepresentedEntity = entity;
            ID.Value = entity.ID;
            // Text passes through HtmlTagConverter.HtmlEncode, and CopyTo reverses it with
            // WebUtility.HtmlDecode.
            Name.Value = HtmlTagConverter.HtmlEncode(entity.Name);

            Title.Value = HtmlTagConverter.HtmlEncode(entity.Data.Title);
            Description.Value = HtmlTagConverter.HtmlEncode(entity.Data.Description);
            Note.Value = HtmlTagConverter.HtmlEncode(entity.Data.Note);
            // With no deadline the property is not assigned here, so it keeps whatever it already
            // held.
            if (entity.Data.Deadline != null)
            {
                Deadline.Value =
                    HtmlTagConverter.HtmlEncode(entity.Data.Deadline.Value.ToShortDateString() + " " +
                                                entity.Data.Deadline.Value.ToShortTimeString());
            }
            IsDeleted.Value = entity.Deleted;

            // A new template has no status yet: it gets an empty fragment.
            Status.Value = entity.Data.Status != null ? new StatusFragment(entity.Data.Status.ID, entity.Data.Status.Name) : new StatusFragment();


            // The priority goes out as its enum value widened to long, plus the label that
            // PriorityLabels gives for it; CopyTo casts that number back.
            Priority.Value = new PriorityFragment((long)entity.Data.Priority,
                                                          PriorityLabels.GetLabel(entity.Data.Priority).ToString());

            // Only a RegularUser fills the User fragment. A null user or a user of any other type
            // gives an empty fragment.
            if (entity.Data.User != null && entity.Data.User is RegularUser)
            {
                if (entity.Data.User.Deleted)
                {
                    User.Value = new UserResourceFragment(
                        new UserByIdDeletedResourceURI(entity.Data.User.ID));
                }
                else
                {
                    User.Value = new UserResourceFragment(
                        new UserByIdResourceURI(entity.Data.User.ID));
                }
            }
            else
            {
                User.Value = new UserResourceFragment();
            }

            // Live teams and accounts are linked through TeamIDResourceURI and
            // AccountIDResourceURI, and deleted ones through their deleted URIs.
            if (entity.Data.Team != null)
            {
                if (entity.Data.Team.Deleted)
                {
                    Team.Value = new TeamResourceFragment(
                        new TeamByIdDeletedResourceURI(entity.Data.Team.ID));
                }
                else
                {
                    Team.Value = new TeamResourceFragment(
                        new TeamIDResourceURI(entity.Data.Team.ID));
                }
            }
            else
            {
                Team.Value = new TeamResourceFragment();
            }
            // As with User, the contact is linked only when it is a ContactUser, and any other
            // value gives an empty fragment.
            if (entity.Data.Contact != null && entity.Data.Contact is ContactUser)
            {
                if (entity.Data.Contact.Deleted)
                {
                    Contact.Value = new ContactResourceFragment(
                        new ContactByIdDeletedResourceURI(entity.Data.Contact.ID));
                }
                else
                {
                    Contact.Value = new ContactResourceFragment(
                        new ContactByIdResourceURI(entity.Data.Contact.ID));
                }
            }
            else
            {
                Contact.Value = new ContactResourceFragment();
            }
            if (entity.Data.Account != null)
            {
                if (entity.Data.Account.Deleted)
                {
                    Account.Value = new AccountResourceFragment(
                        new AccountByIdDeletedResourceURI(
                            entity.Data.Account.ID));
                }
                else
                {
                    Account.Value = new AccountResourceFragment(
                        new AccountIDResourceURI(
                            entity.Data.Account.ID));
                }
            }
            else
            {
                Account.Value = new AccountResourceFragment();
            }

            // The attached incident is always linked by its regular by-ID URI; no deleted variant
            // is chosen here.
            if (entity.Data.AttachedToIncident != null)
            {
                AttachedIncident.Value = new IncidentResourceFragment(
                    new IncidentByIdResourceURI(entity.Data.AttachedToIncident.ID));
            }
            else
            {
                AttachedIncident.Value = new IncidentResourceFragment();
            }
            

            var attachmentResources = new List<AttachmentResource>();
            foreach (var attachment in entity.Data.Attachments)
            {
                // Attachments are addressed by their GUID in string form rather than by numeric
                // ID.
                attachmentResources.Add(new AttachmentResource(new AttachmentGUIDResourceURI(attachment.GUID.ToString())));
            }

            // Each attachment is sent by its GUID link, with the ID that CopyTo reads back.
            Attachments.Value = attachmentResources.ToArray();
            var categoryResources = new List<CategoryResource>();
            // Deleted categories stay in the list and are linked through the deleted URI, so the
            // template still shows them.
            foreach (Category category in entity.Data.Categories)
            {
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
            // A null creator gives an empty PersonResourceFragment. Otherwise IsAccountUser picks
            // a contact fragment over a user fragment, and Deleted picks the deleted URI; a
            // deleted account user, for example, gets ContactByIdDeletedResourceURI.
            if (entity.CreatedBy == null)
            {
                CreatedBy.Value = new PersonResourceFragment();
            }
            else if (entity.CreatedBy.Deleted)
            {
                if (entity.CreatedBy.IsAccountUser)
                {
                    CreatedBy.Value = new ContactResourceFragment(
                        new ContactByIdDeletedResourceURI(entity.CreatedBy.ID));
                }
                else
                {
                    CreatedBy.Value = new UserResourceFragment(
                        new UserByIdDeletedResourceURI(entity.CreatedBy.ID));
                }
            }
            else
            {
                if (entity.CreatedBy.IsAccountUser)
                {
                    CreatedBy.Value = new ContactResourceFragment(
                        new ContactByIdResourceURI(entity.CreatedBy.ID));
                }
                else
                {
                    CreatedBy.Value = new UserResourceFragment(
                        new UserByIdResourceURI(entity.CreatedBy.ID));
                }
            }
            
            // ModifiedBy is chosen the same way as CreatedBy.
            if (entity.ModifiedBy == null)
            {
                ModifiedBy.Value = new PersonResourceFragment();
            }
            else if (entity.ModifiedBy.Deleted)
            {
                if (entity.ModifiedBy.IsAccountUser)
                {
                    ModifiedBy.Value = new ContactResourceFragment(
                        new ContactByIdDeletedResourceURI(entity.ModifiedBy.ID));
                }
                else
                {
                    ModifiedBy.Value = new UserResourceFragment(
                        new UserByIdDeletedResourceURI(entity.ModifiedBy.ID));
                }
            }
            else
            {
                if (entity.ModifiedBy.IsAccountUser)
                {
                    ModifiedBy.Value = new ContactResourceFragment(
                        new ContactByIdResourceURI(entity.ModifiedBy.ID));
                }
                else
                {
                    ModifiedBy.Value = new UserResourceFragment(
                        new UserByIdResourceURI(entity.ModifiedBy.ID));
                }
            }
        }
    }
}
