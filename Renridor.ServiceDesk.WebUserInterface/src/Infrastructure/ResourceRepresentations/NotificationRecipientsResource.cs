/*
 * Describes, as a resource representation fragment, who should be notified for each kind of
 * incident event. Most members are Boolean properties, each pairing one event with one recipient
 * group: the service user, the current assignee, the old assignee, members of the assigned
 * business unit, or members of the previously assigned business unit. Status notifications form a
 * grid of three recipient groups by six statuses. Incident creation and update from e-mail, and
 * escalation for each priority level, are held in nested resource types instead of flat flags.
 */
using System;
using System.Web;
using Renridor.ServiceDesk.Infrastructure.Core;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    /// <summary>
    /// The class passes itself as the generic argument of its base, so the base fragment is
    /// parameterized by this exact type.
    /// </summary>
    public class NotificationRecipientsResource : ResourceRepresentationFragment<NotificationRecipientsResource>
    {



        /// <summary>
        /// Each field is readonly, so after construction it cannot be pointed at a different
        /// Property object. E-mail-driven creation and update settings sit in separate nested
        /// resources.
        /// </summary>
        public readonly Property<NotificationRecipientsCreatedFromEmailResource> CreatedFromEmail = new Property<NotificationRecipientsCreatedFromEmailResource>();
        public readonly Property<NotificationRecipientsUpdatedFromEmailResource> UpdatedFromEmail = new Property<NotificationRecipientsUpdatedFromEmailResource>();
        /// <summary>
        /// Incident-created flags. Unlike the assignee-change and business-unit-change groups
        /// below, this group has no old-assignee flag.
        /// </summary>
        public readonly Property<Boolean> IncidentCreatedServiceUser = new Property<Boolean>();
        public readonly Property<Boolean> IncidentCreatedCurrentAssignee = new Property<Boolean>();
        public readonly Property<Boolean> IncidentCreatedAssignedBusinessUnitMembers = new Property<Boolean>();

        public readonly Property<Boolean> IncidentAssigneeChangedServiceUser = new Property<Boolean>();
        public readonly Property<Boolean> IncidentAssigneeChangedCurrentAssignee = new Property<Boolean>();
        /// <summary>
        /// An old-assignee flag appears only for the two events that change who an incident is
        /// assigned to.
        /// </summary>
        public readonly Property<Boolean> IncidentAssigneeChangedOldAssignee = new Property<Boolean>();
        public readonly Property<Boolean> IncidentAssigneeChangedAssignedBusinessUnitMembers = new Property<Boolean>();

        public readonly Property<Boolean> IncidentBusinessUnitChangedServiceUser = new Property<Boolean>();
        public readonly Property<Boolean> IncidentBusinessUnitChangedCurrentAssignee = new Property<Boolean>();
        public readonly Property<Boolean> IncidentBusinessUnitChangedOldAssignee = new Property<Boolean>();
        public readonly Property<Boolean> IncidentBusinessUnitChangedAssignedBusinessUnitMembers = new Property<Boolean>();
        /// <summary>
        /// Only the business-unit-change event can also reach members of the previously assigned
        /// business unit.
        /// </summary>
        public readonly Property<Boolean> IncidentBusinessUnitChangedOldAssignedBusinessUnitMembers = new Property<Boolean>();

        /// <summary>
        /// The plain update event has the same three recipient groups as the created event.
        /// </summary>
        public readonly Property<Boolean> IncidentUpdatedServiceUser = new Property<Boolean>();
        public readonly Property<Boolean> IncidentUpdatedCurrentAssignee = new Property<Boolean>();
        public readonly Property<Boolean> IncidentUpdatedAssignedBusinessUnitMembers = new Property<Boolean>();

        /// <summary>
        /// Each status flag is named recipient group, then status. The service user, current
        /// assignee and assigned business unit members each get the same six statuses, New through
        /// Closed, in the same order.
        /// </summary>
        public readonly Property<Boolean> IncidentStatusServiceUserNew = new Property<Boolean>();
        public readonly Property<Boolean> IncidentStatusServiceUserInProgress = new Property<Boolean>();
        public readonly Property<Boolean> IncidentStatusServiceUserWaiting = new Property<Boolean>();
        public readonly Property<Boolean> IncidentStatusServiceUserResolved = new Property<Boolean>();
        public readonly Property<Boolean> IncidentStatusServiceUserCompleted = new Property<Boolean>();
        public readonly Property<Boolean> IncidentStatusServiceUserClosed = new Property<Boolean>();

        public readonly Property<Boolean> IncidentStatusCurrentAssigneeNew = new Property<Boolean>();
        public readonly Property<Boolean> IncidentStatusCurrentAssigneeInProgress = new Property<Boolean>();
        public readonly Property<Boolean> IncidentStatusCurrentAssigneeWaiting = new Property<Boolean>();
        public readonly Property<Boolean> IncidentStatusCurrentAssigneeResolved = new Property<Boolean>();
        public readonly Property<Boolean> IncidentStatusCurrentAssigneeCompleted = new Property<Boolean>();
        public readonly Property<Boolean> IncidentStatusCurrentAssigneeClosed = new Property<Boolean>();

        public readonly Property<Boolean> IncidentStatusAssignedBusinessUnitMembersNew = new Property<Boolean>();
        public readonly Property<Boolean> IncidentStatusAssignedBusinessUnitMembersInProgress = new Property<Boolean>();
        public readonly Property<Boolean> IncidentStatusAssignedBusinessUnitMembersWaiting = new Property<Boolean>();
        public readonly Property<Boolean> IncidentStatusAssignedBusinessUnitMembersResolved = new Property<Boolean>();
        public readonly Property<Boolean> IncidentStatusAssignedBusinessUnitMembersCompleted = new Property<Boolean>();
        public readonly Property<Boolean> IncidentStatusAssignedBusinessUnitMembersClosed = new Property<Boolean>();

        /// <summary>
        /// There is one escalation resource per priority level: Planning, Low, Medium, High,
        /// Critical and BrokenSLA. All six share one nested type.
        /// </summary>
        public readonly Property<NotificationRecipientsPriorityEscalationResource> PlanningPriorityEscalation = new Property<NotificationRecipientsPriorityEscalationResource>();
        public readonly Property<NotificationRecipientsPriorityEscalationResource> LowPriorityEscalation = new Property<NotificationRecipientsPriorityEscalationResource>();
        public readonly Property<NotificationRecipientsPriorityEscalationResource> MediumPriorityEscalation = new Property<NotificationRecipientsPriorityEscalationResource>();
        public readonly Property<NotificationRecipientsPriorityEscalationResource> HighPriorityEscalation = new Property<NotificationRecipientsPriorityEscalationResource>();
        public readonly Property<NotificationRecipientsPriorityEscalationResource> CriticalPriorityEscalation = new Property<NotificationRecipientsPriorityEscalationResource>();
        public readonly Property<NotificationRecipientsPriorityEscalationResource> BrokenSLAPriorityEscalation = new Property<NotificationRecipientsPriorityEscalationResource>();



        /// <summary>
        /// Field initializers run before this empty body, so every property already exists when
        /// construction returns.
        /// </summary>
        public NotificationRecipientsResource()
        {
            
        }
    }
}
