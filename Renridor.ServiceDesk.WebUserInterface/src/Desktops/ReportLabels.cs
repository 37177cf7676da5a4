/*
 * Declares static report labels as fields of a LanguageLabelsContainer subclass; each field calls
 * Label with default English text and chains WithGuid with a fixed GUID. Because the fields are
 * static readonly, each label object is created once, during type initialization, and shared by
 * every reader. The class has no methods of its own, so adding a label means adding another field
 * in the same Label(...).WithGuid(...) form with its own GUID, as every field here has.
 */
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
	public class ReportLabels : LanguageLabelsContainer
	{
		#region Static labels

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Report = Label("Report")
			.WithGuid("{8D213180-6B16-4c3b-9727-19A65658E3BD}");

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Title = Label("Title")
			.WithGuid("{F018B926-B83A-46e6-B9CF-AAAE9CE31DF0}");

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel ReportEditHistories = Label("Report Edit Histories")
			.WithGuid("{7BB5B640-828C-49f6-8D0E-EF67526CBE11}");
	
		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel ViewReport = Label("View Report")
			.WithGuid("{1251C57E-A488-4100-9BBB-D0BC60C0E2D5}");

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel DataSize = Label("Data Size")
			.WithGuid("{E5635E77-A607-4234-9B77-9C90D93CC171}");

		/// <summary>
		/// ReportEdit and EditReport use different word orders and different GUIDs; they are
		/// separate labels, not aliases of one another.
		/// </summary>
		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel ReportEdit = Label("Report Edit")
			.WithGuid("{CB50F990-E9C2-4dba-A249-E6273341103A}");

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel EditReport = Label("Edit Report")
			.WithGuid("{55DA350A-72B1-48a6-8634-D11773C3C452}");

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel ReportEdits = Label("ReportEdits")
			.WithGuid("{3E72EA24-7033-4a1c-98F3-3A1E8502F38C}");
		
		/// <summary>
		/// SSJS and CSLS, named as they stand, carry the server side and client side JavaScript
		/// code texts.
		/// </summary>
		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel SSJS = Label("Server Side JavaScript Code")
			.WithGuid("{1C502192-6E82-4b5b-BF03-2FF8305181AF}");
		
		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel CSLS = Label("Client Side JavaScript Code")
			.WithGuid("{3DF4628A-BD83-4e27-83C7-2019B3BC2E5E}");
		
		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel JsonResult = Label("Json Result")
			.WithGuid("{F7A2D778-E747-467a-BDC7-9634BA3268A9}");

		/// <summary>
		/// This label and the next are messages about script tags inside JavaScript code; the text
		/// argument is split across lines only for length.
		/// </summary>
		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel ScriptTagsInServerSideJS = Label(
			"Server Side JavaScript code contains script tags")
			.WithGuid("{56325F20-7D09-11DE-AC3E-0F6F55D89593}");

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel ScriptTagsInClientSideJS = Label(
			"Client Side JavaScript code contains script tags")
			.WithGuid("{5C5B7CE2-7D09-11DE-92C6-2A6F55D89593}");

		/// <summary>
		/// A full sentence ending in a period, unlike the caption-style texts above it.
		/// </summary>
		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel TitleEmpty = Label("Title must be specified.")
			.WithGuid("{BA5F975B-2878-41d4-AC8A-2880FCF19713}");

		#endregion
	}
}
