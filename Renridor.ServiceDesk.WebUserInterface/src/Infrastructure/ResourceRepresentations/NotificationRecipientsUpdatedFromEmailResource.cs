/*
 * Defines a ResourceRepresentationFragment with five boolean properties: the three
 * current-recipient flags Contact, CurrentAssignee and CurrentTeamMembers, plus OldAssignee and
 * OldTeamMembers. It holds no logic of its own.
 */
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	public class NotificationRecipientsUpdatedFromEmailResource : ResourceRepresentationFragment<NotificationRecipientsUpdatedFromEmailResource>
	{
		public readonly Property<bool> Contact = new Property<bool>();

		public readonly Property<bool> CurrentAssignee = new Property<bool>();

		public readonly Property<bool> CurrentTeamMembers = new Property<bool>();

		/// <summary>
		/// OldAssignee and OldTeamMembers are the two flags this fragment has beyond those of the
		/// created-from-email fragment.
		/// </summary>
		public readonly Property<bool> OldAssignee = new Property<bool>();

		public readonly Property<bool> OldTeamMembers = new Property<bool>();

		public NotificationRecipientsUpdatedFromEmailResource() { }
	}
}
