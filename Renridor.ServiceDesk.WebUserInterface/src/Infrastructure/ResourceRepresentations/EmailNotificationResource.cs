/*
 * Maps an email notification entity to an editable resource and back. A constructor starts from a
 * blank entity made by the entity factory, or from a stored one found by the URI's ID among either
 * not-deleted or deleted notifications. Initialise then copies the entity's name, description,
 * deleted flag and two templates into the Property fields, and LoadNotifications fills the
 * recipient settings. CopyTo runs the reverse path: it decodes the text, looks the templates up
 * again by ID and hands the recipients to SaveNotifications. Recipient settings live in two forms:
 * the per-priority escalation and from-email groups travel as one JSON string on the entity, and
 * the incident event choices as NotificationRecipient rows, one per ticked box.
 */
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Core.Json;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Convert = System.Convert;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    /// <summary>
    /// Each instance is filled once in its constructor. CopyTo later reads whatever the Property
    /// fields hold when it is called, so it expects Notifications and both template resources to be
    /// set, as Initialise sets them.
    /// </summary>
    public class EmailNotificationResource : ResourceRepresentation<EmailNotificationResource>
    {
        /// <summary>
        /// Holds the name HTML-encoded while it sits in the resource; CopyTo decodes it before
        /// writing it back.
        /// </summary>
        public readonly Property<string> Name = new Property<string>();
        public readonly Property<string> Description = new Property<string>();
        /// <summary>
        /// Read from the entity but not written back by CopyTo, so deleted state is not changed
        /// through this resource.
        /// </summary>
        public readonly Property<bool> Deleted = new Property<bool>();
        /// <summary>
        /// Holds every recipient choice: the nested escalation and from-email groups plus one
        /// boolean per pairing of incident event and recipient type.
        /// </summary>
        public readonly Property<NotificationRecipientsResource> Notifications = new Property<NotificationRecipientsResource>();
        /// <summary>
        /// Not null after Initialise: an empty EmailTemplateResource stands in when the entity has
        /// no template.
        /// </summary>
        public readonly Property<EmailTemplateResource> IncidentCreatedEmailTemplate = new Property<EmailTemplateResource>();
        public readonly Property<EmailTemplateResource> IncidentUpdatedEmailTemplate = new Property<EmailTemplateResource>();

        /// <summary>
        /// In C#, field initialisers run before any constructor body, so the factory and
        /// repositories are ready when the constructors call Initialise; each instance asks the
        /// container for them.
        /// </summary>
        private readonly IEntityFactory _entityFactory = IoC.Container.Resolve<IEntityFactory>();
        private readonly NotificationRuleRepository _notificationRuleRepository = IoC.Container.Resolve<NotificationRuleRepository>();
        private readonly IDataRepository _dataRepository = IoC.Container.Resolve<IDataRepository>();

        /// <summary>
        /// Used for a new notification: the resource starts from a fresh entity made by the factory
        /// rather than a stored one.
        /// </summary>
        public EmailNotificationResource()
            : base(new EmailNotificationResourceURI())
        {
            Initialise(_entityFactory.CreateEntity<EmailNotification>());
        }

        /// <summary>
        /// Loads a notification that is not deleted, taking its ID from the URI's ID variable.
        /// </summary>
        public EmailNotificationResource(EmailNotificationIDResourceURI resource)
            : base(resource)
        {
            EmailNotificationRepository emailNotificationRepository = IoC.Container.Resolve<EmailNotificationRepository>();

            // The ID arrives as text. Convert.ToInt64 turns "42" into 42, throws FormatException
            // for text such as "abc", and yields 0 for a null string.
            string id = resource.GetUriVariableValue("ID");

            // Initialise reads members of the returned entity at once, so this lookup must yield
            // an entity.
            Initialise(emailNotificationRepository.GetNotDeletedByID(Convert.ToInt64(id)));
        }

        /// <summary>
        /// Counterpart of the constructor above for notifications already marked deleted, so those
        /// can still be loaded into a resource.
        /// </summary>
        public EmailNotificationResource(EmailNotificationIDDeletedResourceURI resource)
            : base(resource)
        {
            EmailNotificationRepository emailNotificationRepository = IoC.Container.Resolve<EmailNotificationRepository>();

            string id = resource.GetUriVariableValue("ID");

            // Only the repository lookup differs from the constructor above; the ID is parsed by
            // the same rules.
            Initialise(emailNotificationRepository.GetDeletedByID(Convert.ToInt64(id)));
        }

        /// <summary>
        /// Writes the edited values back onto the entity. Name and Description are HTML-decoded
        /// before they are assigned. Recipient rows are replaced as a whole, not merged.
        /// </summary>
        public void CopyTo(EmailNotification entity)
        {
            // WebUtility.HtmlDecode undoes the encoding applied in Initialise, so "A &amp; B"
            // comes back as "A & B"; a null value decodes to null.
            entity.Name = System.Net.WebUtility.HtmlDecode(Name.Value);
            entity.Description = System.Net.WebUtility.HtmlDecode(Description.Value);

            // Templates are fetched from the repository by ID rather than built from the
            // resources, so the entity ends up holding stored template entities.
            var emailTemplateRepository = IoC.Container.Resolve<EmailTemplateRepository>();

            // The chain ID.Value.Value.Value reads the template's ID down to a plain long, so both
            // template resources must carry an ID when CopyTo runs.
            entity.IncidentCreatedEmailTemplate = emailTemplateRepository.GetByID(IncidentCreatedEmailTemplate.Value.ID.Value.Value);
            entity.IncidentUpdatedEmailTemplate = emailTemplateRepository.GetByID(IncidentUpdatedEmailTemplate.Value.ID.Value.Value);

            // SaveNotifications writes the JSON string and also replaces the recipient rows,
            // deleting the old ones through the data repository.
            SaveNotifications(entity);
        }

        /// <summary>
        /// Shared by all three constructors, it fills every Property field from the entity, so the
        /// resource is complete however it was created.
        /// </summary>
        private void Initialise(EmailNotification entity)
        {
            ID.Value = entity.ID;
            // Name and Description are encoded through HtmlTagConverter here and decoded through
            // WebUtility in CopyTo, so the two must stay in step for text to round-trip unchanged.
            Name.Value = HtmlTagConverter.HtmlEncode(entity.Name);
            Description.Value = HtmlTagConverter.HtmlEncode(entity.Description);
            Deleted.Value = entity.Deleted;

            // A notification without a template still gets a template resource, so readers of
            // IncidentCreatedEmailTemplate never meet a null Value.
            if (entity.IncidentCreatedEmailTemplate != null)
            {
                // The template resource loads itself from the template's ID, wrapped in a by-ID
                // URI.
                IncidentCreatedEmailTemplate.Value = new EmailTemplateResource(new EmailTemplateByIdResourceURI(entity.IncidentCreatedEmailTemplate.ID));
            }
            else
            {
                IncidentCreatedEmailTemplate.Value = new EmailTemplateResource();
            }

            if (entity.IncidentUpdatedEmailTemplate != null)
            {
                IncidentUpdatedEmailTemplate.Value = new EmailTemplateResource(new EmailTemplateByIdResourceURI(entity.IncidentUpdatedEmailTemplate.ID));
            }
            else
            {
                IncidentUpdatedEmailTemplate.Value = new EmailTemplateResource();
            }

            // Runs last and replaces any earlier Notifications value with a freshly built one.
            LoadNotifications(entity);
        }

        /// <summary>
        /// Adds a recipient row for one rule and one recipient type only when the box is ticked.
        /// When active is false nothing changes, so an unticked choice leaves no row.
        /// </summary>
        private void AddNotificationRecipientEntity(bool active, NotificationRules notificationRule, UserToNotify userToNotify, EmailNotification entity)
        {
            if (active)
            {
                var notificationRecipient = _entityFactory.CreateEntity<NotificationRecipient>();
                // The enum value is cast to long and used as the rule's row ID. LoadNotifications
                // relies on the same link when it casts NotificationRule.ID back to
                // NotificationRules.
                notificationRecipient.NotificationRule = _notificationRuleRepository.GetByID((long)notificationRule);
                notificationRecipient.UserToNotify = userToNotify;
                // The link is set on both sides: the recipient points at the notification, and the
                // notification's collection gains the recipient.
                notificationRecipient.EmailNotification = entity;

                entity.AddNotificationRecipient(notificationRecipient);
            }
        }

        /// <summary>
        /// Writes all recipient choices onto the entity in two steps: the grouped settings become
        /// one JSON string, then the incident event boxes become fresh NotificationRecipient rows.
        /// Every nested Value read here must be set, which LoadNotifications ensures for resources
        /// built by the constructors.
        /// </summary>
        private void SaveNotifications(EmailNotification entity)
        {
            // A fresh object is filled field by field, so the JSON holds only what the resource
            // carries now; nothing from the entity's earlier string survives.
            var emailNotificationRecipients = new EmailNotificationRecipients();

            // Each of the six priority groups, Planning through BrokenSLA, carries the same three
            // flags: Contact, CurrentAssignee and CurrentTeamMembers.
            emailNotificationRecipients.PlanningPriorityEscalation.Contact = Notifications.Value.PlanningPriorityEscalation.Value.Contact.Value;
            emailNotificationRecipients.PlanningPriorityEscalation.CurrentAssignee = Notifications.Value.PlanningPriorityEscalation.Value.CurrentAssignee.Value;
            emailNotificationRecipients.PlanningPriorityEscalation.CurrentTeamMembers = Notifications.Value.PlanningPriorityEscalation.Value.CurrentTeamMembers.Value;

            emailNotificationRecipients.LowPriorityEscalation.Contact = Notifications.Value.LowPriorityEscalation.Value.Contact.Value;
            emailNotificationRecipients.LowPriorityEscalation.CurrentAssignee = Notifications.Value.LowPriorityEscalation.Value.CurrentAssignee.Value;
            emailNotificationRecipients.LowPriorityEscalation.CurrentTeamMembers = Notifications.Value.LowPriorityEscalation.Value.CurrentTeamMembers.Value;

            emailNotificationRecipients.MediumPriorityEscalation.Contact = Notifications.Value.MediumPriorityEscalation.Value.Contact.Value;
            emailNotificationRecipients.MediumPriorityEscalation.CurrentAssignee = Notifications.Value.MediumPriorityEscalation.Value.CurrentAssignee.Value;
            emailNotificationRecipients.MediumPriorityEscalation.CurrentTeamMembers = Notifications.Value.MediumPriorityEscalation.Value.CurrentTeamMembers.Value;

            emailNotificationRecipients.HighPriorityEscalation.Contact = Notifications.Value.HighPriorityEscalation.Value.Contact.Value;
            emailNotificationRecipients.HighPriorityEscalation.CurrentAssignee = Notifications.Value.HighPriorityEscalation.Value.CurrentAssignee.Value;
            emailNotificationRecipients.HighPriorityEscalation.CurrentTeamMembers = Notifications.Value.HighPriorityEscalation.Value.CurrentTeamMembers.Value;

            emailNotificationRecipients.CriticalPriorityEscalation.Contact = Notifications.Value.CriticalPriorityEscalation.Value.Contact.Value;
            emailNotificationRecipients.CriticalPriorityEscalation.CurrentAssignee = Notifications.Value.CriticalPriorityEscalation.Value.CurrentAssignee.Value;
            emailNotificationRecipients.CriticalPriorityEscalation.CurrentTeamMembers = Notifications.Value.CriticalPriorityEscalation.Value.CurrentTeamMembers.Value;

            emailNotificationRecipients.BrokenSLAPriorityEscalation.Contact = Notifications.Value.BrokenSLAPriorityEscalation.Value.Contact.Value;
            emailNotificationRecipients.BrokenSLAPriorityEscalation.CurrentAssignee = Notifications.Value.BrokenSLAPriorityEscalation.Value.CurrentAssignee.Value;
            emailNotificationRecipients.BrokenSLAPriorityEscalation.CurrentTeamMembers = Notifications.Value.BrokenSLAPriorityEscalation.Value.CurrentTeamMembers.Value;

            // The created-from-email group has the same three flags as a priority group.
            emailNotificationRecipients.CreatedFromEmail.Contact = Notifications.Value.CreatedFromEmail.Value.Contact.Value;
            emailNotificationRecipients.CreatedFromEmail.CurrentAssignee = Notifications.Value.CreatedFromEmail.Value.CurrentAssignee.Value;
            emailNotificationRecipients.CreatedFromEmail.CurrentTeamMembers = Notifications.Value.CreatedFromEmail.Value.CurrentTeamMembers.Value;

            emailNotificationRecipients.UpdatedFromEmail.Contact = Notifications.Value.UpdatedFromEmail.Value.Contact.Value;
            emailNotificationRecipients.UpdatedFromEmail.CurrentAssignee = Notifications.Value.UpdatedFromEmail.Value.CurrentAssignee.Value;
            emailNotificationRecipients.UpdatedFromEmail.CurrentTeamMembers = Notifications.Value.UpdatedFromEmail.Value.CurrentTeamMembers.Value;
            // Only the updated-from-email group adds OldAssignee and OldTeamMembers, matching the
            // extra fields LoadNotifications reads back.
            emailNotificationRecipients.UpdatedFromEmail.OldAssignee = Notifications.Value.UpdatedFromEmail.Value.OldAssignee.Value;
            emailNotificationRecipients.UpdatedFromEmail.OldTeamMembers = Notifications.Value.UpdatedFromEmail.Value.OldTeamMembers.Value;

            // The whole group set is stored as text in NotificationRecipients2; LoadNotifications
            // turns it back into an object with EmailNotificationRecipients.CreateFrom.
            entity.NotificationRecipients2 = JsonConvert.SerializeObject(emailNotificationRecipients);

            // Each old row goes to the data repository's Delete before the collection is cleared,
            // and both steps finish before any row is added. As a result the rows added below
            // replace the old set instead of joining it.
            foreach (IEntity notificationRecipient in entity.NotificationRecipients)
            {
                _dataRepository.Delete(notificationRecipient);
            }
            entity.ClearNotificationRecipients();

            // Each call pairs one tick box with one rule and one recipient type. For example, a
            // ticked IncidentUpdatedServiceUser yields a row with rule IncidentUpdated and
            // UserToNotify.ServiceUser. These pairs must match the switch in LoadNotifications, or
            // a saved row is read back into the wrong box or makes loading throw.
            AddNotificationRecipientEntity(Notifications.Value.IncidentCreatedCurrentAssignee.Value, NotificationRules.IncidentCreated, UserToNotify.CurrentAssignee, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentCreatedServiceUser.Value, NotificationRules.IncidentCreated, UserToNotify.ServiceUser, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentCreatedAssignedBusinessUnitMembers.Value, NotificationRules.IncidentCreated, UserToNotify.AssignedBusinessUnitMembers, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentAssigneeChangedCurrentAssignee.Value, NotificationRules.IncidentAssigneeChanged, UserToNotify.CurrentAssignee, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentAssigneeChangedServiceUser.Value, NotificationRules.IncidentAssigneeChanged, UserToNotify.ServiceUser, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentAssigneeChangedAssignedBusinessUnitMembers.Value, NotificationRules.IncidentAssigneeChanged, UserToNotify.AssignedBusinessUnitMembers, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentAssigneeChangedOldAssignee.Value, NotificationRules.IncidentAssigneeChanged, UserToNotify.OldAssignee, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentBusinessUnitChangedCurrentAssignee.Value, NotificationRules.IncidentBusinessUnitChanged, UserToNotify.CurrentAssignee, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentBusinessUnitChangedServiceUser.Value, NotificationRules.IncidentBusinessUnitChanged, UserToNotify.ServiceUser, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentBusinessUnitChangedAssignedBusinessUnitMembers.Value, NotificationRules.IncidentBusinessUnitChanged, UserToNotify.AssignedBusinessUnitMembers, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentBusinessUnitChangedOldAssignee.Value, NotificationRules.IncidentBusinessUnitChanged, UserToNotify.OldAssignee, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentBusinessUnitChangedOldAssignedBusinessUnitMembers.Value, NotificationRules.IncidentBusinessUnitChanged, UserToNotify.OldAssignedBusinessUnitMembers, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentUpdatedCurrentAssignee.Value, NotificationRules.IncidentUpdated, UserToNotify.CurrentAssignee, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentUpdatedServiceUser.Value, NotificationRules.IncidentUpdated, UserToNotify.ServiceUser, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentUpdatedAssignedBusinessUnitMembers.Value, NotificationRules.IncidentUpdated, UserToNotify.AssignedBusinessUnitMembers, entity);
            // Status rules take only ServiceUser, CurrentAssignee and AssignedBusinessUnitMembers;
            // a new pair with another recipient type needs a matching case in LoadNotifications.
            AddNotificationRecipientEntity(Notifications.Value.IncidentStatusServiceUserNew.Value, NotificationRules.IncidentStatusNew, UserToNotify.ServiceUser, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentStatusServiceUserInProgress.Value, NotificationRules.IncidentStatusInProgress, UserToNotify.ServiceUser, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentStatusServiceUserWaiting.Value, NotificationRules.IncidentStatusWaiting, UserToNotify.ServiceUser, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentStatusServiceUserResolved.Value, NotificationRules.IncidentStatusResolved, UserToNotify.ServiceUser, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentStatusServiceUserCompleted.Value, NotificationRules.IncidentStatusCompleted, UserToNotify.ServiceUser, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentStatusServiceUserClosed.Value, NotificationRules.IncidentStatusClosed, UserToNotify.ServiceUser, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentStatusCurrentAssigneeNew.Value, NotificationRules.IncidentStatusNew, UserToNotify.CurrentAssignee, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentStatusCurrentAssigneeInProgress.Value, NotificationRules.IncidentStatusInProgress, UserToNotify.CurrentAssignee, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentStatusCurrentAssigneeWaiting.Value, NotificationRules.IncidentStatusWaiting, UserToNotify.CurrentAssignee, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentStatusCurrentAssigneeResolved.Value, NotificationRules.IncidentStatusResolved, UserToNotify.CurrentAssignee, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentStatusCurrentAssigneeCompleted.Value, NotificationRules.IncidentStatusCompleted, UserToNotify.CurrentAssignee, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentStatusCurrentAssigneeClosed.Value, NotificationRules.IncidentStatusClosed, UserToNotify.CurrentAssignee, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentStatusAssignedBusinessUnitMembersNew.Value, NotificationRules.IncidentStatusNew, UserToNotify.AssignedBusinessUnitMembers, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentStatusAssignedBusinessUnitMembersInProgress.Value, NotificationRules.IncidentStatusInProgress, UserToNotify.AssignedBusinessUnitMembers, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentStatusAssignedBusinessUnitMembersWaiting.Value, NotificationRules.IncidentStatusWaiting, UserToNotify.AssignedBusinessUnitMembers, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentStatusAssignedBusinessUnitMembersResolved.Value, NotificationRules.IncidentStatusResolved, UserToNotify.AssignedBusinessUnitMembers, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentStatusAssignedBusinessUnitMembersCompleted.Value, NotificationRules.IncidentStatusCompleted, UserToNotify.AssignedBusinessUnitMembers, entity);
            AddNotificationRecipientEntity(Notifications.Value.IncidentStatusAssignedBusinessUnitMembersClosed.Value, NotificationRules.IncidentStatusClosed, UserToNotify.AssignedBusinessUnitMembers, entity);
        }

        /// <summary>
        /// Rebuilds Notifications from the entity: the grouped settings come from the JSON string,
        /// then each stored recipient row ticks one box. Boxes with no matching row keep whatever a
        /// new NotificationRecipientsResource holds.
        /// </summary>
        private void LoadNotifications(EmailNotification entity)
        {
            // The nested group resources are created before anything is read, so they exist even
            // when the entity has no JSON string, and SaveNotifications can read them later.
            Notifications.Value = new NotificationRecipientsResource();

            // The six priority groups share one resource type, each with Contact, CurrentAssignee
            // and CurrentTeamMembers.
            Notifications.Value.PlanningPriorityEscalation.Value = new NotificationRecipientsPriorityEscalationResource();
            Notifications.Value.LowPriorityEscalation.Value = new NotificationRecipientsPriorityEscalationResource();
            Notifications.Value.MediumPriorityEscalation.Value = new NotificationRecipientsPriorityEscalationResource();
            Notifications.Value.HighPriorityEscalation.Value = new NotificationRecipientsPriorityEscalationResource();
            Notifications.Value.CriticalPriorityEscalation.Value = new NotificationRecipientsPriorityEscalationResource();
            Notifications.Value.BrokenSLAPriorityEscalation.Value = new NotificationRecipientsPriorityEscalationResource();
            // The from-email groups use their own resource types; the updated one carries the
            // extra OldAssignee and OldTeamMembers flags.
            Notifications.Value.CreatedFromEmail.Value = new NotificationRecipientsCreatedFromEmailResource();
            Notifications.Value.UpdatedFromEmail.Value = new NotificationRecipientsUpdatedFromEmailResource();

            // A null string gives no recipients object, and the groups then keep the values of
            // their fresh resources; a non-null string is parsed by
            // EmailNotificationRecipients.CreateFrom.
            var emailNotificationRecipients = entity.NotificationRecipients2 != null ? EmailNotificationRecipients.CreateFrom(entity.NotificationRecipients2) : null;

            // The groups are copied only when the string was present; these assignments mirror
            // those in SaveNotifications.
            if (emailNotificationRecipients != null)
            {
                Notifications.Value.CreatedFromEmail.Value.Contact.Value = emailNotificationRecipients.CreatedFromEmail.Contact;
                Notifications.Value.CreatedFromEmail.Value.CurrentAssignee.Value = emailNotificationRecipients.CreatedFromEmail.CurrentAssignee;
                Notifications.Value.CreatedFromEmail.Value.CurrentTeamMembers.Value = emailNotificationRecipients.CreatedFromEmail.CurrentTeamMembers;

                Notifications.Value.UpdatedFromEmail.Value.Contact.Value = emailNotificationRecipients.UpdatedFromEmail.Contact;
                Notifications.Value.UpdatedFromEmail.Value.CurrentAssignee.Value = emailNotificationRecipients.UpdatedFromEmail.CurrentAssignee;
                Notifications.Value.UpdatedFromEmail.Value.CurrentTeamMembers.Value = emailNotificationRecipients.UpdatedFromEmail.CurrentTeamMembers;
                Notifications.Value.UpdatedFromEmail.Value.OldAssignee.Value = emailNotificationRecipients.UpdatedFromEmail.OldAssignee;
                Notifications.Value.UpdatedFromEmail.Value.OldTeamMembers.Value = emailNotificationRecipients.UpdatedFromEmail.OldTeamMembers;

                Notifications.Value.PlanningPriorityEscalation.Value.Contact.Value = emailNotificationRecipients.PlanningPriorityEscalation.Contact;
                Notifications.Value.PlanningPriorityEscalation.Value.CurrentAssignee.Value = emailNotificationRecipients.PlanningPriorityEscalation.CurrentAssignee;
                Notifications.Value.PlanningPriorityEscalation.Value.CurrentTeamMembers.Value = emailNotificationRecipients.PlanningPriorityEscalation.CurrentTeamMembers;

                Notifications.Value.LowPriorityEscalation.Value.Contact.Value = emailNotificationRecipients.LowPriorityEscalation.Contact;
                Notifications.Value.LowPriorityEscalation.Value.CurrentAssignee.Value = emailNotificationRecipients.LowPriorityEscalation.CurrentAssignee;
                Notifications.Value.LowPriorityEscalation.Value.CurrentTeamMembers.Value = emailNotificationRecipients.LowPriorityEscalation.CurrentTeamMembers;

                Notifications.Value.MediumPriorityEscalation.Value.Contact.Value = emailNotificationRecipients.MediumPriorityEscalation.Contact;
                Notifications.Value.MediumPriorityEscalation.Value.CurrentAssignee.Value = emailNotificationRecipients.MediumPriorityEscalation.CurrentAssignee;
                Notifications.Value.MediumPriorityEscalation.Value.CurrentTeamMembers.Value = emailNotificationRecipients.MediumPriorityEscalation.CurrentTeamMembers;

                Notifications.Value.HighPriorityEscalation.Value.Contact.Value = emailNotificationRecipients.HighPriorityEscalation.Contact;
                Notifications.Value.HighPriorityEscalation.Value.CurrentAssignee.Value = emailNotificationRecipients.HighPriorityEscalation.CurrentAssignee;
                Notifications.Value.HighPriorityEscalation.Value.CurrentTeamMembers.Value = emailNotificationRecipients.HighPriorityEscalation.CurrentTeamMembers;

                Notifications.Value.CriticalPriorityEscalation.Value.Contact.Value = emailNotificationRecipients.CriticalPriorityEscalation.Contact;
                Notifications.Value.CriticalPriorityEscalation.Value.CurrentAssignee.Value = emailNotificationRecipients.CriticalPriorityEscalation.CurrentAssignee;
                Notifications.Value.CriticalPriorityEscalation.Value.CurrentTeamMembers.Value = emailNotificationRecipients.CriticalPriorityEscalation.CurrentTeamMembers;

                Notifications.Value.BrokenSLAPriorityEscalation.Value.Contact.Value = emailNotificationRecipients.BrokenSLAPriorityEscalation.Contact;
                Notifications.Value.BrokenSLAPriorityEscalation.Value.CurrentAssignee.Value = emailNotificationRecipients.BrokenSLAPriorityEscalation.CurrentAssignee;
                Notifications.Value.BrokenSLAPriorityEscalation.Value.CurrentTeamMembers.Value = emailNotificationRecipients.BrokenSLAPriorityEscalation.CurrentTeamMembers;
            }

            // Each row ticks exactly one box. Duplicate rows for the same pair set the same box to
            // true again, with no other effect.
            foreach (NotificationRecipient notificationRecipient in entity.NotificationRecipients)
            {
                // The rule row's ID is cast to the enum, so a rule whose ID matches no case below
                // reaches the outer default and throws InvalidDataException.
                switch ((NotificationRules)notificationRecipient.NotificationRule.ID)
                {
                    case NotificationRules.IncidentCreated:
                        // For IncidentCreated only three recipient types are accepted, the same
                        // three that SaveNotifications writes for this rule.
                        switch ((UserToNotify)notificationRecipient.UserToNotify)
                        {
                            case UserToNotify.CurrentAssignee:
                                Notifications.Value.IncidentCreatedCurrentAssignee.Value = true;
                                break;
                            case UserToNotify.ServiceUser:
                                Notifications.Value.IncidentCreatedServiceUser.Value = true;
                                break;
                            case UserToNotify.AssignedBusinessUnitMembers:
                                Notifications.Value.IncidentCreatedAssignedBusinessUnitMembers.Value = true;
                                break;
                            // A stored row pairing IncidentCreated with, say, OldAssignee makes
                            // loading throw InvalidDataException; the exception escapes the
                            // constructor, so no resource is produced.
                            default:
                                throw new System.IO.InvalidDataException();
                        }
                        break;
                    // Assignee changes also accept OldAssignee, matching the four calls
                    // SaveNotifications makes for this rule.
                    case NotificationRules.IncidentAssigneeChanged:
                        switch ((UserToNotify)notificationRecipient.UserToNotify)
                        {
                            case UserToNotify.CurrentAssignee:
                                Notifications.Value.IncidentAssigneeChangedCurrentAssignee.Value = true;
                                break;
                            case UserToNotify.ServiceUser:
                                Notifications.Value.IncidentAssigneeChangedServiceUser.Value = true;
                                break;
                            case UserToNotify.AssignedBusinessUnitMembers:
                                Notifications.Value.IncidentAssigneeChangedAssignedBusinessUnitMembers.Value = true;
                                break;
                            case UserToNotify.OldAssignee:
                                Notifications.Value.IncidentAssigneeChangedOldAssignee.Value = true;
                                break;
                            default:
                                throw new System.IO.InvalidDataException();
                        }
                        break;
                    // Business unit changes accept five recipient types, the most of any rule; the
                    // extra one is OldAssignedBusinessUnitMembers.
                    case NotificationRules.IncidentBusinessUnitChanged:
                        switch ((UserToNotify)notificationRecipient.UserToNotify)
                        {
                            case UserToNotify.CurrentAssignee:
                                Notifications.Value.IncidentBusinessUnitChangedCurrentAssignee.Value = true;
                                break;
                            case UserToNotify.ServiceUser:
                                Notifications.Value.IncidentBusinessUnitChangedServiceUser.Value = true;
                                break;
                            case UserToNotify.AssignedBusinessUnitMembers:
                                Notifications.Value.IncidentBusinessUnitChangedAssignedBusinessUnitMembers.Value = true;
                                break;
                            case UserToNotify.OldAssignee:
                                Notifications.Value.IncidentBusinessUnitChangedOldAssignee.Value = true;
                                break;
                            // OldAssignedBusinessUnitMembers is accepted only under this rule;
                            // under any other rule the same recipient type throws.
                            case UserToNotify.OldAssignedBusinessUnitMembers:
                                Notifications.Value.IncidentBusinessUnitChangedOldAssignedBusinessUnitMembers.Value = true;
                                break;
                            default:
                                throw new System.IO.InvalidDataException();
                        }
                        break;
                    case NotificationRules.IncidentUpdated:
                        switch ((UserToNotify)notificationRecipient.UserToNotify)
                        {
                            case UserToNotify.CurrentAssignee:
                                Notifications.Value.IncidentUpdatedCurrentAssignee.Value = true;
                                break;
                            case UserToNotify.ServiceUser:
                                Notifications.Value.IncidentUpdatedServiceUser.Value = true;
                                break;
                            case UserToNotify.AssignedBusinessUnitMembers:
                                Notifications.Value.IncidentUpdatedAssignedBusinessUnitMembers.Value = true;
                                break;
                            default:
                                throw new System.IO.InvalidDataException();
                        }
                        break;
                    // The six status rules share one pattern: each maps CurrentAssignee,
                    // ServiceUser and AssignedBusinessUnitMembers to its own box. The box names
                    // put the recipient before the status.
                    case NotificationRules.IncidentStatusNew:
                        switch ((UserToNotify)notificationRecipient.UserToNotify)
                        {
                            case UserToNotify.CurrentAssignee:
                                Notifications.Value.IncidentStatusCurrentAssigneeNew.Value = true;
                                break;
                            case UserToNotify.ServiceUser:
                                Notifications.Value.IncidentStatusServiceUserNew.Value = true;
                                break;
                            case UserToNotify.AssignedBusinessUnitMembers:
                                Notifications.Value.IncidentStatusAssignedBusinessUnitMembersNew.Value = true;
                                break;
                            default:
                                throw new System.IO.InvalidDataException();
                        }
                        break;
                    case NotificationRules.IncidentStatusInProgress:
                        switch ((UserToNotify)notificationRecipient.UserToNotify)
                        {
                            case UserToNotify.CurrentAssignee:
                                Notifications.Value.IncidentStatusCurrentAssigneeInProgress.Value = true;
                                break;
                            case UserToNotify.ServiceUser:
                                Notifications.Value.IncidentStatusServiceUserInProgress.Value = true;
                                break;
                            case UserToNotify.AssignedBusinessUnitMembers:
                                Notifications.Value.IncidentStatusAssignedBusinessUnitMembersInProgress.Value = true;
                                break;
                            default:
                                throw new System.IO.InvalidDataException();
                        }
                        break;
                    case NotificationRules.IncidentStatusWaiting:
                        switch ((UserToNotify)notificationRecipient.UserToNotify)
                        {
                            case UserToNotify.CurrentAssignee:
                                Notifications.Value.IncidentStatusCurrentAssigneeWaiting.Value = true;
                                break;
                            case UserToNotify.ServiceUser:
                                Notifications.Value.IncidentStatusServiceUserWaiting.Value = true;
                                break;
                            case UserToNotify.AssignedBusinessUnitMembers:
                                Notifications.Value.IncidentStatusAssignedBusinessUnitMembersWaiting.Value = true;
                                break;
                            default:
                                throw new System.IO.InvalidDataException();
                        }
                        break;
                    case NotificationRules.IncidentStatusResolved:
                        switch ((UserToNotify)notificationRecipient.UserToNotify)
                        {
                            case UserToNotify.CurrentAssignee:
                                Notifications.Value.IncidentStatusCurrentAssigneeResolved.Value = true;
                                break;
                            case UserToNotify.ServiceUser:
                                Notifications.Value.IncidentStatusServiceUserResolved.Value = true;
                                break;
                            case UserToNotify.AssignedBusinessUnitMembers:
                                Notifications.Value.IncidentStatusAssignedBusinessUnitMembersResolved.Value = true;
                                break;
                            default:
                                throw new System.IO.InvalidDataException();
                        }
                        break;
                    case NotificationRules.IncidentStatusCompleted:
                        switch ((UserToNotify)notificationRecipient.UserToNotify)
                        {
                            case UserToNotify.CurrentAssignee:
                                Notifications.Value.IncidentStatusCurrentAssigneeCompleted.Value = true;
                                break;
                            case UserToNotify.ServiceUser:
                                Notifications.Value.IncidentStatusServiceUserCompleted.Value = true;
                                break;
                            case UserToNotify.AssignedBusinessUnitMembers:
                                Notifications.Value.IncidentStatusAssignedBusinessUnitMembersCompleted.Value = true;
                                break;
                            default:
                                throw new System.IO.InvalidDataException();
                        }
                        break;
                    case NotificationRules.IncidentStatusClosed:
                        switch ((UserToNotify)notificationRecipient.UserToNotify)
                        {
                            case UserToNotify.CurrentAssignee:
                                Notifications.Value.IncidentStatusCurrentAssigneeClosed.Value = true;
                                break;
                            case UserToNotify.ServiceUser:
                                Notifications.Value.IncidentStatusServiceUserClosed.Value = true;
                                break;
                            case UserToNotify.AssignedBusinessUnitMembers:
                                Notifications.Value.IncidentStatusAssignedBusinessUnitMembersClosed.Value = true;
                                break;
                            default:
                                throw new System.IO.InvalidDataException();
                        }
                        break;
                    // Any rule value without a case here makes loading fail, so a rule added to
                    // SaveNotifications needs a branch here as well.
                    default:
                        throw new System.IO.InvalidDataException();
                }
            }
        }
    }
}
