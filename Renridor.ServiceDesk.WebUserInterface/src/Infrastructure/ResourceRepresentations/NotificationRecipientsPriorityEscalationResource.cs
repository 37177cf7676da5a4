/*
 * Defines a ResourceRepresentationFragment for priority escalation with three boolean properties,
 * Contact, CurrentAssignee and CurrentTeamMembers. It has no logic, so callers set and read each
 * flag directly.
 */
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	public class NotificationRecipientsPriorityEscalationResource : ResourceRepresentationFragment<NotificationRecipientsPriorityEscalationResource>
	{
		public readonly Property<bool> Contact = new Property<bool>();

		public readonly Property<bool> CurrentAssignee = new Property<bool>();

		public readonly Property<bool> CurrentTeamMembers = new Property<bool>();

		public NotificationRecipientsPriorityEscalationResource() { }
	}
}
