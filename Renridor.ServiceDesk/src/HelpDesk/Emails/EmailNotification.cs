/*
 * An EmailNotification holds the templates for created and updated incidents, a list of
 * NotificationRecipient objects, and a JSON string. CreateFrom turns that JSON into an
 * EmailNotificationRecipients, whose groups of true or false flags choose which contact, assignee
 * and team receive mail for each escalation level and for each incident made or updated from mail.
 * The repository finds live or deleted notifications by filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement;
using Renridor.ServiceDesk.Infrastructure.Core.Json;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk.Emails
{
    /// <summary>
    /// A set of notification mails a team sends on incident events: the templates of the mails,
    /// the rule and person pairs (NotificationRecipients), and the escalation and e-mail choices
    /// kept as JSON (NotificationRecipients2, see EmailNotificationRecipients).
    /// </summary>
    [Component]
    public class EmailNotification : EntityBase, IUseDeletionFilter
    {
        /// <summary>
        /// The list is changed only through AddNotificationRecipient and
        /// ClearNotificationRecipients. The getter hands it out typed as IEnumerable.
        /// </summary>
        private IList<NotificationRecipient> _notificationRecipients = new List<NotificationRecipient>();

        public virtual bool Deleted { get; set; }
        public virtual string Name { get; set; }
        public virtual string Description { get; set; }
        public virtual EmailTemplate IncidentCreatedEmailTemplate { get; set; }
        public virtual EmailTemplate IncidentUpdatedEmailTemplate { get; set; }
        /// <summary>
        /// This raw text is what CreateFrom parses into the escalation and e-mail choices.
        /// </summary>
        public virtual string NotificationRecipients2 { get; set; }

        public virtual IEnumerable<NotificationRecipient> NotificationRecipients
        {
            get { return _notificationRecipients; }
        }

        public virtual void AddNotificationRecipient(NotificationRecipient notificationRecipient)
        {
            _notificationRecipients.Add(notificationRecipient);
        }

        /// <summary>
        /// To replace the whole set, callers clear the list and then add each recipient again.
        /// </summary>
        public virtual void ClearNotificationRecipients()
        {
            _notificationRecipients.Clear();
        }

        public virtual void ProcessUniqueElements()
        {
        }
    }

    [Component]
    public class EmailNotificationRepository : FilteredRepository<EmailNotification>
    {
        public EmailNotificationRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        public virtual IEnumerable GetByFilter(NameValueCollection filter)
        {
            return Find(false, filter);
        }

        public virtual IEnumerable GetDeletedByFilter(NameValueCollection filter)
        {
            return Find(true, filter);
        }
    }

    /// <summary>
    /// Whom a notification goes to on priority escalations and on incidents made or updated from
    /// mail; stored as JSON in EmailNotification.NotificationRecipients2.
    /// </summary>
    public class EmailNotificationRecipients
    {
        /// <summary>
        /// Every group is created up front, so a new object has no null group and all of its flags
        /// start as false.
        /// </summary>
        public EmailNotificationRecipients()
        {
            PlanningPriorityEscalation = new NotificationRecipientsGroup();
            LowPriorityEscalation = new NotificationRecipientsGroup();
            MediumPriorityEscalation = new NotificationRecipientsGroup();
            HighPriorityEscalation = new NotificationRecipientsGroup();
            CriticalPriorityEscalation = new NotificationRecipientsGroup();
            BrokenSLAPriorityEscalation = new NotificationRecipientsGroup();
            CreatedFromEmail = new NotificationRecipientsGroup();
            // Updates use the wider group, which adds the previous assignee and team to the
            // choices.
            UpdatedFromEmail = new UpdatedNotificationRecipientsGroup();
        }

        public NotificationRecipientsGroup PlanningPriorityEscalation { get; set; }
        public NotificationRecipientsGroup LowPriorityEscalation { get; set; }
        public NotificationRecipientsGroup MediumPriorityEscalation { get; set; }
        public NotificationRecipientsGroup HighPriorityEscalation { get; set; }
        public NotificationRecipientsGroup CriticalPriorityEscalation { get; set; }
        public NotificationRecipientsGroup BrokenSLAPriorityEscalation { get; set; }
        public NotificationRecipientsGroup CreatedFromEmail { get; set; }
        public UpdatedNotificationRecipientsGroup UpdatedFromEmail { get; set; }

        public static EmailNotificationRecipients CreateFrom(string json)
        {
            // The text is deserialized as this exact type, and the result is cast back to it.
            return (EmailNotificationRecipients)JsonConvert.DeserializeObject(json, typeof(EmailNotificationRecipients));
        }
    }

    public class NotificationRecipientsGroup
    {
        /// <summary>
        /// Each flag switches one kind of recipient on for the group's event.
        /// </summary>
        public bool Contact { get; set; }
        public bool CurrentAssignee { get; set; }
        public bool CurrentTeamMembers { get; set; }
    }

    public class UpdatedNotificationRecipientsGroup : NotificationRecipientsGroup
    {
        /// <summary>
        /// These flags exist only for mail-driven updates and reach whoever held the incident
        /// before the update.
        /// </summary>
        public bool OldAssignee { get; set; }
        public bool OldTeamMembers { get; set; }
    }
}
