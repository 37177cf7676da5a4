/*
 * Declares the work-order labels as static fields, each pairing default English text from Label
 * with a fixed GUID from WithGuid.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
	public class WorkOrderLabels : LanguageLabelsContainer
	{
		public static readonly ILabel WorkOrderHistory = Label("WorkOrder History").WithGuid("{847BD4A8-CC8C-4E46-9042-A1845986219C}");
		public static readonly ILabel WorkOrders = Label("Work Orders").WithGuid("{07CAEA58-E4A4-4464-8315-672067A0B5BC}");
		/// <summary>
		/// The default text includes the trailing colon, so it is shown exactly as written.
		/// </summary>
		public static readonly ILabel AttachedIncident = Label("Attached Incident:").WithGuid("{E649D79C-78FA-4907-B6A5-DEEF784AE661}");
		public static readonly ILabel Deadline = Label("Deadline").WithGuid("{95EB6EFA-FA1C-4572-AB9D-B3A76DEE31C7}");
	}
}
