/*
 * Defines a ResourceRepresentationFragment holding three boolean properties, Contact,
 * CurrentAssignee and CurrentTeamMembers. It contains no logic, so whatever builds or reads it
 * sets and checks these flags directly.
 */
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	public class NotificationRecipientsCreatedFromEmailResource : ResourceRepresentationFragment<NotificationRecipientsCreatedFromEmailResource>
	{
		public readonly Property<bool> Contact = new Property<bool>();

		public readonly Property<bool> CurrentAssignee = new Property<bool>();

		public readonly Property<bool> CurrentTeamMembers = new Property<bool>();

		public NotificationRecipientsCreatedFromEmailResource() { }
	}
}
