/*
 * Declares the incident origin labels as static readonly ILabel fields, each built from default
 * text by Label and tagged with a fixed GUID through WithGuid.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    public class OriginLabels : LanguageLabelsContainer
    {
        public static readonly ILabel Title =
            Label("Origin").
            WithGuid("{3429AFD6-DA1F-4906-9F66-C44719B91F02}");

        public static readonly ILabel GridCaption =
            Label("Incident Origins").
            WithGuid("{B1713660-94E5-423A-AE6C-A6F4F4C7CE1F}");

		/// <summary>
		/// OriginsTitle repeats GridCaption's text "Incident Origins" under its own GUID, so the
		/// two remain distinct labels.
		/// </summary>
		public static readonly ILabel OriginsTitle =
	Label("Incident Origins").
	WithGuid("{7ECB702F-20D8-4D69-966F-148BDA99F981}");
    }
}
