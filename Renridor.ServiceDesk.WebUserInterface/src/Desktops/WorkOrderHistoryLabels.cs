/*
 * Declares the localizable labels for work order history as static fields. Each label is created
 * from default English text by the inherited Label helper and bound to a fixed GUID with WithGuid.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
	public class WorkOrderHistoryLabels : LanguageLabelsContainer
	{
		public static readonly ILabel Title = Label("WorkOrder").WithGuid("{12BA8FE2-9DC4-4AE6-89B4-AD1D57D7F0C9}");

		public static readonly ILabel WorkOrderTitle = Label("WorkOrder Title").WithGuid("{D89B4088-D1A8-4BEB-80C4-DE3CB59560E6}");
		public static readonly ILabel AssignToServiceUser = Label("Assign To Service User").WithGuid("{6A79A7A1-6A80-4A3A-83F7-A9BD1F4402DC}");
		/// <summary>
		/// The field name and the text differ: the field is AssignToBusinessUnit but its text reads
		/// "Assign To Team", so callers use the name while users see the text.
		/// </summary>
		public static readonly ILabel AssignToBusinessUnit = Label("Assign To Team").WithGuid("{B7B2F85E-67E4-4B90-99E3-6230F9D7F1A4}");
		public static readonly ILabel AttachedIncident = Label("Attached Incident").WithGuid("{5F0678C0-20DE-4A2F-922C-B5D682AF71F7}");
		public static readonly ILabel Contact = Label("Contact").WithGuid("{292FF9CB-87C9-4ae8-9F39-1C0ACDACAA0A}");
		public static readonly ILabel Account = Label("Account").WithGuid("{7AFFA8DA-47F3-4d28-A0F0-9DBB9EA8ECF0}");
		public static readonly ILabel WOHistoriesTitle = Label("Work order History").WithGuid("{DD039482-BAD6-4B57-8E7C-05DABB8FD0C6}");
		/// <summary>
		/// The Incident prefix exists only in these field names; the texts themselves are generic
		/// words such as "Title" and "Status".
		/// </summary>
		public static readonly ILabel IncidentTitle = Label("Title").WithGuid("{F69D639C-8AFA-4062-A228-0C94486C8333}");
		public static readonly ILabel IncidentServiceUser = Label("Service User").WithGuid("{5C158C86-9800-4594-A6AF-3FFE32BB1EDE}");
		public static readonly ILabel IncidentStatus = Label("Status").WithGuid("{5197EF66-30BB-4C80-9CE2-61E09B1EA863}");
		public static readonly ILabel IncidentPriority = Label("Priority").WithGuid("{3638506B-ABBC-4E1A-ABC6-1936A522D4AF}");
		/// <summary>
		/// GridCaption repeats the text of WOHistoriesTitle under another GUID, so the two are
		/// distinct labels.
		/// </summary>
		public static readonly ILabel GridCaption = Label("Work order History").WithGuid("{4C236966-DB31-44F1-9483-4E407A749FAF}");
		public static readonly ILabel CreatedOn = Label("Created On").WithGuid("{FB5C6CF2-B508-4ff3-AE1A-09664D72BC10}");
		public static readonly ILabel CreatedBy = Label("Created By").WithGuid("{E938ECE3-B99B-48e8-93D7-9EDD912B87F2}");
	}
}
