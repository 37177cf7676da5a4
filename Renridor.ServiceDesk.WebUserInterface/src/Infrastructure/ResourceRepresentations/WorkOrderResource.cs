/*
 * Maps a WorkOrder entity to and from its web resource form. Each constructor picks the entity by
 * the kind of URI it gets (live, deleted, team-scoped, from a template, or a fresh entity) and
 * passes it to Initialise. Initialise fills the Property fields with HTML-encoded text, fragments
 * linking related resources and an incident link chosen by authorisation.
 * GetActualResourceFromRequestedResource selects the constructor from a RequestedResource. CopyTo
 * goes the other way: it decodes the fields, loads each referenced entity by ID from its
 * repository into an existing WorkOrder, and stamps ModifiedOn with the current time.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    using System;
    using System.Collections.Generic;
    using System.Web.UI;
    using System.Linq;
    using System.Net;
    using HelpDesk;
    using Renridor.ServiceDesk.Infrastructure.Core;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
    using Renridor.ServiceDesk.Infrastructure.Domain;
    using Renridor.ServiceDesk.Infrastructure.Environment;
    using ResourceDefinitions;

    public class WorkOrderResource : EntityResourceRepresentation<WorkOrder, WorkOrderResource>
    {
        public readonly Property<string> Title = new Property<string>();
        public readonly Property<UserResourceFragment> User = new Property<UserResourceFragment>();
        public readonly Property<ContactResourceFragment> Contact = new Property<ContactResourceFragment>();
        public readonly Property<StatusFragment> Status = new Property<StatusFragment>();
        public readonly Property<PriorityFragment> Priority = new Property<PriorityFragment>();
        public readonly Property<string> Description = new Property<string>();
        public readonly Property<IncidentResourceFragment> AttachedIncident = new Property<IncidentResourceFragment>();
        public readonly Property<string> Deadline = new Property<string>();
        public readonly Property<bool> IsDeleted = new Property<bool>();
        public readonly Property<TeamResourceFragment> Team = new Property<TeamResourceFragment>();
        public readonly Property<AccountResourceFragment> Account = new Property<AccountResourceFragment>();
        public readonly Property<AttachmentResource[]> Attachments = new Property<AttachmentResource[]>();
        public readonly Property<string> HistoryURL = new Property<string>();
        public readonly Property<string> HistoryURI = new Property<string>();
        public readonly Property<String> Note = new Property<String>();
        public readonly Property<CategoryResource[]> Categories = new Property<CategoryResource[]>();
        public readonly Property<PersonResourceFragment> CreatedBy = new Property<PersonResourceFragment>();
        public readonly Property<PersonResourceFragment> ModifiedBy = new Property<PersonResourceFragment>();
        public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();
        public readonly Property<DateTime> CreatedOn = new Property<DateTime>();

        /// <summary>
        /// Builds an unsaved work order from the entity factory with no base URI; because the
        /// entity is new, Initialise sets no history links.
        /// </summary>
        public WorkOrderResource()
        {
            var entityFactory = IoC.Container.Resolve<IEntityFactory>();
            Initialise(entityFactory.CreateEntity<WorkOrder>());
        }

        /// <summary>
        /// Asks the repository only for a non-deleted work order with the URI's ID variable; the
        /// deleted-ID constructor below differs only in asking for a deleted one.
        /// </summary>
        public WorkOrderResource(WorkOrderByIdResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<WorkOrderRepository>();
            Initialise(repository.GetNotDeletedByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public WorkOrderResource(WorkOrderByIdDeletedResourceURI resourceURI):base(resourceURI)
        {
            var repository = IoC.Container.Resolve<WorkOrderRepository>();
            Initialise(repository.GetDeletedByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public WorkOrderResource(WorkOrderIDTeamTeamIDResourceURI resourceURI) : base(resourceURI)
        {
            var workOrderId = resourceURI.GetLongUriVariableValue("ID");
            var teamId = resourceURI.GetLongUriVariableValue("TeamID");
            var repository = IoC.Container.Resolve<WorkOrderRepository>();
            var workOrder = repository.GetNotDeletedByIDAndTeamID(workOrderId, teamId);
            // The repository lookup already uses the team ID, and the work order must also pass
            // IsInAccount for that same ID; otherwise a plain Exception is thrown and no resource
            // is built.
            if (workOrder.IsInAccount(teamId))
            {
                Initialise(workOrder);
            }
            else
            {
                throw new Exception("Not authorised to view, workorder.");
            }
        }

        public WorkOrderResource(WorkOrderIDTeamTeamIDDeletedResourceURI resourceURI): base(resourceURI)
        {
            var workOrderId = resourceURI.GetLongUriVariableValue("ID");
            var teamId = resourceURI.GetLongUriVariableValue("TeamID");
            var repository = IoC.Container.Resolve<WorkOrderRepository>();
            var workOrder = repository.GetDeletedByIDAndTeamID(workOrderId, teamId);
            // The deleted team-scoped lookup applies the same IsInAccount check as the live one.
            if (workOrder.IsInAccount(teamId))
            {
                Initialise(workOrder);
            }
            else
            {
                throw new Exception("Not authorised to view, workorder.");
            }
        }

        /// <summary>
        /// A template yields a new, unsaved entity through ConstructEntity, so the resource
        /// describes a work order that is not yet stored.
        /// </summary>
        public WorkOrderResource(WorkOrderFromTemplateByIdResourceURI resourceURI):base(resourceURI)
        {
            var repository = IoC.Container.Resolve<WorkOrderTemplateRepository>();
            var template = repository.GetByID(resourceURI.GetLongUriVariableValue("ID"));
            Initialise(template.ConstructEntity());
        }

        /// <summary>
        /// The base URI is built from the template's ID, so it matches the address used when the
        /// template is requested through WorkOrderFromTemplateByIdResourceURI.
        /// </summary>
        public WorkOrderResource(WorkOrderTemplate template) : base(new WorkOrderFromTemplateByIdResourceURI(template.ID))
        {
            Initialise(template.ConstructEntity());
        }

        /// <summary>
        /// True only for the two URI types that address deleted work orders, either by ID alone or
        /// by ID and team.
        /// </summary>
        public static bool IsRequestedResourceUriForDeletedResource(RequestedResource requestedResource)
        {
            return 
                requestedResource.IsResourceType(typeof(WorkOrderByIdDeletedResourceURI)) 
                || requestedResource.IsResourceType(typeof(WorkOrderIDTeamTeamIDDeletedResourceURI));
        }

        /// <summary>
        /// Tests the URI types in a fixed order and builds the resource through the matching
        /// constructor; a request matching none of them gets a blank new work order, as the
        /// parameterless constructor gives.
        /// </summary>
        public static WorkOrderResource GetActualResourceFromRequestedResource(RequestedResource requestedResource)
        {
            if (requestedResource.IsResourceType(typeof(WorkOrderIDTeamTeamIDResourceURI)))
            {
                return new WorkOrderResource(requestedResource.GetResource<WorkOrderIDTeamTeamIDResourceURI>());
            }

            if (requestedResource.IsResourceType(typeof(WorkOrderIDTeamTeamIDDeletedResourceURI)))
            {
                return new WorkOrderResource(requestedResource.GetResource<WorkOrderIDTeamTeamIDDeletedResourceURI>());
            }

            if (requestedResource.IsResourceType(typeof(WorkOrderByIdResourceURI)))
            {
                return new WorkOrderResource(requestedResource.GetResource<WorkOrderByIdResourceURI>());
            }

            if (requestedResource.IsResourceType(typeof(WorkOrderByIdDeletedResourceURI)))
            {
                return new WorkOrderResource(requestedResource.GetResource<WorkOrderByIdDeletedResourceURI>());
            }

            if (requestedResource.IsResourceType(typeof(WorkOrderFromTemplateByIdResourceURI)))
            {
                return new WorkOrderResource(requestedResource.GetResource<WorkOrderFromTemplateByIdResourceURI>());
            }

            return new WorkOrderResource();
        }

        /// <summary>
        /// Writes the resource's values into an existing entity, replacing each field, the
        /// attachment list and the category list. Referenced entities are loaded by ID, so every
        /// non-zero ID sent must exist in its repository.
        /// </summary>
        public void CopyTo(WorkOrder entity)
        {
            var idc = IoC.Container.Resolve<IdentityContext>();
            entity.ModifiedOn = IoC.Container.Resolve<IDateTimeProvider>().CurrentTime;

            // Text fields arrive HTML-encoded, as Initialise sends them, and are decoded before
            // being stored.
            entity.Data.Title = WebUtility.HtmlDecode(Title.Value);
            entity.Data.Description = WebUtility.HtmlDecode(Description.Value);
            entity.Data.Note = WebUtility.HtmlDecode(Note.Value);

            // A null or empty Deadline clears it; otherwise it is parsed in the current culture,
            // the same culture Initialise uses to format it as short date and short time.
            entity.Data.Deadline = string.IsNullOrEmpty(Deadline.Value) ? null : (DateTime?)DateTime.Parse(Deadline.Value);

            var teamRepository = IoC.Container.Resolve<BusinessUnitRepository>();
            // A missing fragment or an ID of 0 means no reference: a Team fragment with ID 0 sets
            // Team to null, while ID 12 loads business unit 12. The same rule holds below for
            // Account, User, Contact and the attached incident.
            entity.Data.Team = Team.Value != null && Team.Value.ID.Value != 0
                ? teamRepository.GetByID(Team.Value.ID.Value.Value)
                : null;

            // Accounts are loaded from the same business unit repository as teams.
            entity.Data.Account = Account.Value != null && Account.Value.ID.Value != 0
                ? teamRepository.GetByID(Account.Value.ID.Value.Value)
                : null;

            var userRepository = IoC.Container.Resolve<UserRepository>();
            entity.Data.User = User.Value != null && User.Value.ID.Value != 0
                ? (User)userRepository.GetByID(User.Value.ID.Value.Value)
                : null;

            var contactRepository = IoC.Container.Resolve<ContactRepository>();
            entity.Data.Contact = Contact.Value != null && Contact.Value.ID.Value != 0
                ? contactRepository.GetByID(Contact.Value.ID.Value.Value)
                : null;

            var incidentRepo = IoC.Container.Resolve<IncidentRepository>();
            entity.Data.AttachedToIncident = AttachedIncident.Value != null && AttachedIncident.Value.ID.Value != 0
                ? incidentRepo.GetByID(AttachedIncident.Value.ID.Value.Value)
                : null;

            var statusRepository = IoC.Container.Resolve<WorkOrderStatusRepository>(); 
            // A status ID of 0 or below clears the status.
            entity.Data.Status = Status.Value.ID.Value > 0 ? statusRepository.GetByID(Status.Value.ID.Value.Value) : null;
            // The priority ID is cast straight to the Priority enum; Initialise sends the enum's
            // numeric value as that ID, so the value round-trips.
            entity.Data.Priority = (Priority)Priority.Value.ID.Value;

            // Existing attachments are always removed first, so a null Attachments array leaves
            // the work order with none; null entries in the array are skipped.
            entity.Data.Attachments.Clear();
            var attachmentRepo = IoC.Container.Resolve<AttachmentRepository>();
            if (Attachments.Value != null)
            {
                foreach (var attachment in Attachments.Value)
                {
                    if (attachment != null)
                    {
                        entity.Data.AddAttachment(attachmentRepo.GetByID(attachment.ID.Value.Value));
                    }
                }
            }

            var catRepo = IoC.Container.Resolve<CategoryRepository>();
            if (Categories.Value != null)
            {
                // Categories are cleared in both branches, so a null array also removes every
                // category.
                entity.Data.ClearCategories();
                foreach (var cat in Categories.Value)
                {
                    entity.Data.AddCategory(catRepo.GetByID(cat.ID.Value.Value));
                }
            }
            else
            {
                entity.Data.ClearCategories();
            }
        }

        /// <summary>
        /// Fills every property from the entity and records it as RepresentedEntity. Text is
        /// HTML-encoded for output and related people and units become URI fragments. Related
        /// entities that are missing, or flagged deleted, are shown as empty fragments or through
        /// deleted-resource URIs.
        /// </summary>
        private void Initialise(WorkOrder entity)
        {
            RepresentedEntity = entity;
            ID.Value = entity.ID;
            Title.Value = HtmlTagConverter.HtmlEncode(entity.Data.Title);
            Description.Value = HtmlTagConverter.HtmlEncode(entity.Data.Description);
            Note.Value = HtmlTagConverter.HtmlEncode(entity.Data.Note);

            // History links exist only for saved work orders: HistoryURL is the page address and
            // HistoryURI is the same path under /api.
            if (!entity.IsNew)
            {
                var historyURI = new WorkOrderHistoriesForWorkOrderResourceURI(entity.ID);
                HistoryURL.Value = UrlHelper.GetUrl(historyURI.Uri);
                HistoryURI.Value = UrlHelper.GetUrl("/api" + historyURI.Uri);
            }

            User.Value = entity.Data.User != null
                ? new UserResourceFragment(new UserByIdResourceURI(entity.Data.User.ID))
                : new UserResourceFragment();

            // A deleted team or account is shown as an empty fragment, the same as having none.
            Team.Value = entity.Data.Team != null && !entity.Data.Team.Deleted
                ? new TeamResourceFragment(new TeamIDResourceURI(entity.Data.Team.ID))
                : new TeamResourceFragment();

            Contact.Value = entity.Data.Contact != null
                ? new ContactResourceFragment(new ContactByIdResourceURI(entity.Data.Contact.ID))
                : new ContactResourceFragment();

            Account.Value = entity.Data.Account != null && !entity.Data.Account.Deleted
                ? new AccountResourceFragment(new AccountIDResourceURI(entity.Data.Account.ID))
                : new AccountResourceFragment();

            // With general incident access the link uses the plain by-ID URI. Without it, but with
            // access to incidents of the work order's team, it uses the team-scoped URI. Otherwise
            // it falls back to the plain by-ID URI. The Team null check comes first, so the
            // team-scoped authorisation URI is never built from a missing team.
            if (AuthorisationHelper.GetAuthorizationOnUri("incident/{id}"))
            {
            AttachedIncident.Value = entity.Data.AttachedToIncident != null
                ? new IncidentResourceFragment(new IncidentByIdResourceURI(entity.Data.AttachedToIncident.ID))
                : new IncidentResourceFragment();
            }
            else if (entity.Data.Team != null && 
                     AuthorisationHelper.GetAuthorizationOnUri("incident/{id}/team/" + entity.Data.Team.ID))
            {
            AttachedIncident.Value = entity.Data.AttachedToIncident != null
                ? new IncidentResourceFragment(new IncidentIDTeamTeamIDResourceURI(entity.Data.AttachedToIncident.ID, entity.Data.Team.ID))
                : new IncidentResourceFragment();
            }
            else
            {
                AttachedIncident.Value = entity.Data.AttachedToIncident != null
                ? new IncidentResourceFragment(new IncidentByIdResourceURI(entity.Data.AttachedToIncident.ID))
                : new IncidentResourceFragment();
            }
            
            // The priority is sent as its numeric enum value plus its label; CopyTo casts that
            // number back.
            Priority.Value = new PriorityFragment(
                (long)entity.Data.Priority,
                PriorityLabels.GetLabel(entity.Data.Priority).ToString());

            // A new work order has no status yet: it gets an empty fragment.
            Status.Value = entity.Data.Status != null ? new StatusFragment(entity.Data.Status.ID, entity.Data.Status.Name) : new StatusFragment();
            IsDeleted.Value = entity.Deleted;
            if (entity.IsNew)
            {
                Description.Value = HtmlTagConverter.HtmlEncode(entity.Data.Description);
            }

            // The deadline is formatted as short date, a space and short time in the current
            // culture; a work order without a deadline never assigns Deadline.
            if (entity.Data.Deadline.HasValue)
            {
                Deadline.Value = HtmlTagConverter.HtmlEncode(entity.Data.Deadline.Value.ToShortDateString() 
                                                             + " " 
                                                             + entity.Data.Deadline.Value.ToShortTimeString());
            }

            var attachments = new List<AttachmentResource>();
            // Attachments come from the most recent history entry, the last in HistoryEntries, not
            // from the entity's own data; with no history the array is empty. Each attachment's
            // URL is set to its GUID-based URI.
            if (entity.HistoryEntries.Count > 0)
            {
                foreach (var attachment in entity.HistoryEntries[entity.HistoryEntries.Count - 1].Data.Attachments)
                {
                    var attachmentResource = new AttachmentResource(new AttachmentGUIDResourceURI(attachment.GUID.ToString()));
                    attachmentResource.URL = attachmentResource.URI;
                    attachments.Add(attachmentResource);
                }
            }

            Attachments.Value = attachments.ToArray();

            var categories = new List<CategoryResource>();
            // Deleted categories are still listed, but they are addressed through the
            // deleted-category URI.
            foreach (var category in entity.Data.Categories)
            {
                if (category.Deleted)
                {
                    categories.Add(new CategoryResource(new CategoryByIdDeletedResourceURI(category.ID)));
                }
                else
                {
                    categories.Add(new CategoryResource(new CategoryByIdResourceURI(category.ID)));
                }
            }
            Categories.Value = categories.ToArray();

            ModifiedOn.Value = entity.ModifiedOn;
            CreatedOn.Value = entity.CreatedOn;

            // Find creator
            if (entity.CreatedBy == null)
            {
                // With no creator recorded, the fragment is an empty PersonResourceFragment.
                CreatedBy.Value = new PersonResourceFragment();
            }
            else if (entity.CreatedBy.Deleted)
            {
                // Account users map to contact fragments and everyone else to user fragments; a
                // deleted creator keeps that split but uses the deleted-resource URIs.
                CreatedBy.Value = entity.CreatedBy.IsAccountUser
                                      ? (PersonResourceFragment)new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.CreatedBy.ID))
                                      : new UserResourceFragment(new UserByIdDeletedResourceURI(entity.CreatedBy.ID));
            }
            else
            {
                CreatedBy.Value = entity.CreatedBy.IsAccountUser
                                      ? (PersonResourceFragment)new ContactResourceFragment(new ContactByIdResourceURI(entity.CreatedBy.ID))
                                      : new UserResourceFragment(new UserByIdResourceURI(entity.CreatedBy.ID));
            }

            // Find modifier
            if (entity.ModifiedBy == null)
            {
                // ModifiedBy follows the same rules as CreatedBy: it is empty when unknown, a
                // contact or a user fragment according to IsAccountUser, and uses deleted-resource
                // URIs for deleted people.
                ModifiedBy.Value = new PersonResourceFragment();
            }
            else if (entity.ModifiedBy.Deleted)
            {
                if (entity.ModifiedBy.IsAccountUser)
                {
                    ModifiedBy.Value = (PersonResourceFragment)new ContactResourceFragment(
                        new ContactByIdDeletedResourceURI(entity.ModifiedBy.ID));
                }
                else
                {
                    ModifiedBy.Value = (PersonResourceFragment)new UserResourceFragment(
                        new UserByIdDeletedResourceURI(entity.ModifiedBy.ID));
                }
            }
            else
            {
                if (entity.ModifiedBy.IsAccountUser)
                {
                    ModifiedBy.Value = (PersonResourceFragment)new ContactResourceFragment(
                        new ContactByIdResourceURI(entity.ModifiedBy.ID));
                }
                else
                {
                    ModifiedBy.Value = (PersonResourceFragment)new UserResourceFragment(
                        new UserByIdResourceURI(entity.ModifiedBy.ID));
                }
            }
        }
    }
}
