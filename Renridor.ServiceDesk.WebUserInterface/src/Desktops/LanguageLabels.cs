/*
 * Holds the language screen's labels as static readonly ILabel fields, each built once from
 * default text by Label and given a fixed GUID with WithGuid. The documented fields name the parts
 * of a language entry, and the rest caption the list and the export and import actions.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    /// <summary>
    /// Labels for LanguagesDesktop
    /// </summary>
    public class LanguageLabels : LanguageLabelsContainer
    {
        /// <summary>
        /// Title
        /// </summary>
        public static readonly ILabel Language =
            Label("Language").
            WithGuid("{0FE2267C-6FD5-4B95-B305-57B623667225}");

        /// <summary>
        /// Name
        /// </summary>
        public static readonly ILabel Name =
            Label("Name").
            WithGuid("{5AC783B7-DE51-4185-A0DD-5B10537A7561}");

        /// <summary>
        /// Default
        /// </summary>
        public static readonly ILabel Default =
            Label("Default").
            WithGuid("{69812CBE-EB9B-4CB9-8115-5ABB2BD67B74}");

        /// <summary>
        /// Text
        /// </summary>
        public static readonly ILabel Text =
            Label("Text").
            WithGuid("{2058F70E-6B2A-4CF0-BEEF-D169F84D1773}");

        /// <summary>
        /// Guid
        /// </summary>
        public static readonly ILabel Guid =
            Label("Guid").
            WithGuid("{1491D2BB-7823-4444-83CA-E4102DA7A8AA}");

		/// <summary>
		/// Languages and List share the default text "Languages" but have different GUIDs; code
		/// must pick the field it means, not match by text.
		/// </summary>
		public static readonly ILabel Languages =
	Label("Languages").
	WithGuid("{A4F261B8-632B-4A8F-B2BE-280EC43D3D26}");

		/// <summary>
		/// Export and ImportFromFile caption the two actions that move language texts out of and
		/// into the system.
		/// </summary>
		public static readonly ILabel Export =
Label("Export").
WithGuid("{CBEE860E-D7B9-46AE-A088-2BE11B27A2A1}");

		public static readonly ILabel ImportFromFile =
Label("Import From File").
WithGuid("{74C5F093-761A-48A4-8762-EE6C04290DC1}");

		public static readonly ILabel List =
	Label("Languages").
	WithGuid("{7EC89F37-B91D-4BBD-A162-4703FA7C2C9A}");
    }
}
