/*
 * Declares three static localizable labels, each built from a default text and tagged with a fixed
 * GUID; GridCaption and ViewsTitle share the text "Filters" but stay distinct labels through their
 * GUIDs.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
	public class FilterLabels : LanguageLabelsContainer
	{
		public static readonly ILabel Title =
			Label("Filter").WithGuid("{3C7F3D78-8F44-44C0-B1C1-80A3A383B26F}");

		public static readonly ILabel GridCaption =
			Label("Filters").WithGuid("{81EDC349-6590-4C41-9DE6-B3CEA9488596}");

		public static readonly ILabel ViewsTitle =
			Label("Filters").WithGuid("{C65095E0-56CE-4501-ADC8-C4035D67B3EE}");

	}
}
