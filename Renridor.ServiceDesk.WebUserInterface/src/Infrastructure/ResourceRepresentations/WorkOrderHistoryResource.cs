/*
 * Represents one work order history entry as a flat set of display properties, mostly HTML-encoded
 * text and fragments that link to related resources by URI. Each URI-taking constructor loads the
 * entry through the repository query that matches its URI type; the team variants first check that
 * the work order belongs to the team and throw otherwise. _Initialise then copies the entry into
 * the properties. Missing related records become empty fragments, and deleted people or categories
 * are linked through their deleted-by-ID URIs.
 */
using System;
using System.Collections.Generic;

using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class WorkOrderHistoryResource : EntityResourceRepresentation<WorkOrderHistoryEntry, WorkOrderHistoryResource> 
    {
        public readonly Property<String> Title = new Property<String>();
        public readonly Property<StatusFragment> Status = new Property<StatusFragment>();
        public readonly Property<PriorityFragment> Priority = new Property<PriorityFragment>();
        public readonly Property<string> Description = new Property<string>();
        public readonly Property<string> IsDeletedDescription = new Property<string>();
        public readonly Property<IncidentResourceFragment> AttachedIncident = new Property<IncidentResourceFragment>();
        public readonly Property<UserResourceFragment> User = new Property<UserResourceFragment>();
        public readonly Property<ContactResourceFragment> Contact = new Property<ContactResourceFragment>();
        public readonly Property<AccountResourceFragment> Account = new Property<AccountResourceFragment>();
        public readonly Property<TeamResourceFragment> AssigneeTeam = new Property<TeamResourceFragment>();
        public readonly Property<AttachmentResource[]> Attachments = new Property<AttachmentResource[]>();
        public readonly Property<string> Deadline = new Property<string>();
        public readonly Property<string> Note = new Property<string>();
        public readonly Property<CategoryResource[]> Categories = new Property<CategoryResource[]>();

        /// <summary>
        /// CreatedBy and ModifiedBy end up holding either a user or a contact fragment, depending
        /// on whether the person is an account user.
        /// </summary>
        public readonly Property<PersonResourceFragment> CreatedBy = new Property<PersonResourceFragment>();
        public readonly Property<PersonResourceFragment> ModifiedBy = new Property<PersonResourceFragment>();
        public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();
        public readonly Property<DateTime> CreatedOn = new Property<DateTime>();

        /// <summary>
        /// With no URI, the properties come from a newly created entity supplied by the factory.
        /// </summary>
        public WorkOrderHistoryResource()
        {
            var incidentFactory = IoC.Container.Resolve<IEntityFactory>();
            _Initialise(incidentFactory.CreateEntity<WorkOrderHistoryEntry>());
        }

        public WorkOrderHistoryResource(WorkOrderHistoryByIDResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<WorkOrderHistoryEntryRepository>();
            // The two by-ID constructors differ only in whether the repository looks among entries
            // of not-deleted or deleted work orders.
            _Initialise(repository.GetByIDForNotDeletedWorkOrder(resourceURI.GetLongUriVariableValue("ID")));
        }

        public WorkOrderHistoryResource(WorkOrderHistoryByIDDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<WorkOrderHistoryEntryRepository>();
            _Initialise(repository.GetByIDForDeletedWorkOrder(resourceURI.GetLongUriVariableValue("ID")));
        }

        public WorkOrderHistoryResource(WorkOrderHistoryIDTeamTeamIDResourceURI resourceURI)
            : base(resourceURI)
        {
            var workOrderId = resourceURI.GetLongUriVariableValue("ID");
            var teamId = resourceURI.GetLongUriVariableValue("TeamID");
            var repository = IoC.Container.Resolve<WorkOrderHistoryEntryRepository>();
            // The lookup uses both the history entry ID and the team ID; the IsInAccount check on
            // the entry's work order then decides whether the entry is shown. When the check
            // fails, a plain Exception is thrown and no properties are filled.
            var entity = repository.GetByIDAndTeamIDForNotDeletedWorkOrder(workOrderId, teamId);

            if (entity.WorkOrder.IsInAccount(teamId))
            {
                _Initialise(entity);
            }
            else
            {
                throw new Exception(@"Not authorised to view, workorder.");
            }
        }

        public WorkOrderHistoryResource(WorkOrderHistoryIDTeamTeamIDDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var workOrderId = resourceURI.GetLongUriVariableValue("ID");
            var teamId = resourceURI.GetLongUriVariableValue("TeamID");
            var repository = IoC.Container.Resolve<WorkOrderHistoryEntryRepository>();
            // Same check as the not-deleted team constructor, applied to the deleted-work-order
            // query.
            var entity = repository.GetByIDAndTeamIDForDeletedWorkOrders(workOrderId, teamId);

            if (entity.WorkOrder.IsInAccount(teamId))
            {
                _Initialise(entity);
            }
            else
            {
                throw new Exception(@"Not authorised to view, workorder.");
            }
        }

        /// <summary>
        /// True only for the deleted by-ID and deleted team URI types.
        /// </summary>
        public static bool IsRequestedResourceUriForDeletedResource(RequestedResource requestedResource)
        {
            return (requestedResource.IsResourceType(typeof(WorkOrderHistoryByIDDeletedResourceURI)) ||
                    requestedResource.IsResourceType(typeof(WorkOrderHistoryIDTeamTeamIDDeletedResourceURI)));
        }

        /// <summary>
        /// Fills every property from the entity; free text such as the title, description, note and
        /// deadline string is HTML-encoded before it is stored.
        /// </summary>
        private void _Initialise(WorkOrderHistoryEntry entity)
        {
            RepresentedEntity = entity;

            ID.Value = entity.ID;
            Title.Value = HtmlTagConverter.HtmlEncode(entity.Data.Title);
            Description.Value = HtmlTagConverter.HtmlEncode(entity.Data.Description);
            Note.Value = HtmlTagConverter.HtmlEncode(entity.Data.Note);
            // Each missing related record yields an empty fragment rather than null, so these five
            // properties always hold an object after this method.
            User.Value = entity.Data.User != null ? new UserResourceFragment(new UserByIdResourceURI(entity.Data.User.ID)) : new UserResourceFragment();
            Contact.Value = entity.Data.Contact != null ? new ContactResourceFragment(new ContactByIdResourceURI(entity.Data.Contact.ID)) : new ContactResourceFragment();
            Account.Value = entity.Data.Account != null ? new AccountResourceFragment(new AccountIDResourceURI(entity.Data.Account.ID), true) : new AccountResourceFragment();
            AssigneeTeam.Value = entity.Data.Team != null ? new TeamResourceFragment(new TeamIDResourceURI(entity.Data.Team.ID), true) : new TeamResourceFragment();
            AttachedIncident.Value = entity.Data.AttachedToIncident != null ? new IncidentResourceFragment(new IncidentByIdResourceURI(entity.Data.AttachedToIncident.ID)) : new IncidentResourceFragment();

            // The priority is stored both as its numeric value and as the text of its label from
            // PriorityLabels.
            Priority.Value = new PriorityFragment((long)entity.Data.Priority, PriorityLabels.GetLabel(entity.Data.Priority).ToString());
            Status.Value = entity.Data.Status != null ? new StatusFragment(entity.Data.Status.ID, entity.Data.Status.Name) : new StatusFragment();

            if (entity.IsNew)
            {
                Description.Value = HtmlTagConverter.HtmlEncode(entity.Data.Description);
            }
            // Deadline stays unset when the entry has none. Otherwise it holds the short date and
            // short time in the current culture, joined by one space.
            if (entity.Data.Deadline.HasValue)
            {
                Deadline.Value = HtmlTagConverter.HtmlEncode(entity.Data.Deadline.Value.ToShortDateString() + " " + entity.Data.Deadline.Value.ToShortTimeString());
            }

            var attachments = new List<AttachmentResource>();

            // Attachments are linked by their GUID string, not by a numeric ID.
            foreach (var attachment in entity.Data.Attachments)
            {
                attachments.Add(new AttachmentResource(new AttachmentGUIDResourceURI(attachment.GUID.ToString())));
            }

            Attachments.Value = attachments.ToArray();
            // This value is replaced further down by entity.CreatedOn, so CreatedOn ends up as the
            // creation time.
            CreatedOn.Value = entity.ModifiedOn;

            // The CreatedBy value set in this block is replaced by the block that reads
            // entity.CreatedBy further down; the final CreatedBy comes from that later block.
            if (entity.ModifiedBy == null)
            {
                CreatedBy.Value = new UserResourceFragment();
            }
            else
            {
                if (entity.ModifiedBy.Deleted)
                {
                    CreatedBy.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(entity.ModifiedBy.ID));
                }
                else
                {
                    CreatedBy.Value = new UserResourceFragment(new UserByIdResourceURI(entity.ModifiedBy.ID));
                }
            }

            var categories = new List<CategoryResource>();

            // Each category keeps its place in the list whether deleted or not; only the URI type
            // differs.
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

            // Picks one of five shapes. No creator gives an empty PersonResourceFragment;
            // otherwise IsAccountUser chooses a contact fragment over a user fragment, and Deleted
            // chooses the deleted-by-ID URI of that kind. For example, a deleted account user
            // becomes a contact fragment with ContactByIdDeletedResourceURI.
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

            // ModifiedBy follows the same five cases as CreatedBy, applied to entity.ModifiedBy.
            if (entity.ModifiedBy == null)
            {
                ModifiedBy.Value = new PersonResourceFragment();
            }
            else
            {
                if (entity.ModifiedBy.Deleted)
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
                else
                {
                    if (entity.ModifiedBy.IsAccountUser)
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
    }
}
