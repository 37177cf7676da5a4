/*
 * Declares static labels for work order templates, with texts such as Template Name, Contact,
 * Supporter, Status, Priority, Business Unit, To Group, To Person, Description, Title and
 * Deadline. Each field calls Label with default English text and chains WithGuid with its own
 * GUID. Being static readonly, every label is built once at type initialization and shared by all
 * readers, so the fields hold no per-request state.
 */
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
	public class WorkOrderTemplateLabels : LanguageLabelsContainer
	{
		#region Static labels
		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel WorkOrderTemplate = Label("Work Order Template")
			.WithGuid("{2E36CC40-2F8B-4A65-A7C4-3BE2C0F4586E}");

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel WorkOrderTemplates = Label("Work Order Templates")
			.WithGuid("{7BC1FDFF-40F9-4455-A0CC-5FA376506FA8}");

		/// <summary>
		/// Shares the text "Template Name" with UserTemplateLabels.UserTemplateName, but the GUIDs
		/// differ, so they are two separate labels.
		/// </summary>
		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel TemplateName = Label("Template Name")
			.WithGuid("{A064C723-B547-447E-971B-D401F7374AB5}");

		/// <summary>
		/// PageTitle repeats WorkOrderTemplate's text with a different GUID; because each comes
		/// from its own Label call, changing one text leaves the other as it is.
		/// </summary>
		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel PageTitle = Label("Work Order Template")
			.WithGuid("{09919F6C-C559-4936-BD0D-6E07357B497E}");

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel WorkOrderID = Label("Work Order ID")
			.WithGuid("{66265747-B3FD-482B-980C-BB36F1E9826C}");

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Contact = Label("Contact")
			.WithGuid("{FACD7201-C583-4357-A262-2CC3E1080C2F}");

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Supporter = Label("Supporter")
			.WithGuid("{7DCE9DB1-4A67-4FE7-860F-ADA5AD597A74}");

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Status = Label("Status")
			.WithGuid("{45220AED-4DA6-4CEE-AA8C-19444BA37592}");

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Priority = Label("Priority")
			.WithGuid("{282BABD9-725A-4959-9FFC-3E86DFAFFFF6}");

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel BusinessUnit = Label("Business Unit")
			.WithGuid("{05980D4C-15DD-4280-9204-70919B380D85}");

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel ToGroup = Label("To Group")
			.WithGuid("{47BD1E5B-BFFD-4A94-BF7D-2BCE13EDEF37}");

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel ToPerson = Label("To Person")
			.WithGuid("{D5F9FB72-BB2F-4F4E-A602-11AC853E0A41}");

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Description = Label("Description")
			.WithGuid("{B7999A7F-548B-49E3-AD1E-3B5BAF0CCC74}");

		/// <summary>
		/// A different object from ReportLabels.Title although both read "Title"; the class name
		/// used to reference it decides which GUID a caller gets.
		/// </summary>
		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Title = Label("Title")
			.WithGuid("{8019B253-B392-4087-AEC5-D5CDFAFA195E}");

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Deadline = Label("Deadline")
			.WithGuid("{4E02E10A-8CBC-4B53-A1A5-C71CC534E5F3}");

		#endregion
	}
}
