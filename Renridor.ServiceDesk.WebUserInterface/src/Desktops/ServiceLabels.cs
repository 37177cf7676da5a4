/*
 * Declares the service labels as static readonly ILabel fields, each made from default text by
 * Label and bound to a fixed GUID through WithGuid.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
	public class ServiceLabels : LanguageLabelsContainer
	{
		public static readonly ILabel Title =
			Label("Service").
			WithGuid("{FA5DCF25-5A8D-4ECA-9F40-AEEBC92D357F}");

		public static readonly ILabel Description =
			Label("Description").
			WithGuid("{092592A7-178A-455B-8DA1-1701A5E382D9}");

		public static readonly ILabel GridCaption =
			Label("Services").
			WithGuid("{F693DF11-6E69-4EC8-B24E-4A2402DBC2B7}");

		/// <summary>
		/// ServicesTitle has the same default text "Services" as GridCaption but its own GUID, so
		/// each can be referenced separately.
		/// </summary>
		public static readonly ILabel ServicesTitle =
	Label("Services").
	WithGuid("{1A7014F3-DD23-4BF1-B91A-F6A10D1B8A1A}");
	}
}
