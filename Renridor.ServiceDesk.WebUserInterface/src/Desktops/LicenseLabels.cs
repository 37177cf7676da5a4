/*
 * Declares localizable labels for the license screens as static fields. Each label is built from
 * its default English text by the inherited Label helper and tagged with a fixed GUID through
 * WithGuid.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
	public class LicenseLabels : LanguageLabelsContainer
	{
		public static readonly ILabel Title = Label("License").WithGuid("{52008464-3352-41AB-8243-932ED8F7CC2E}");
		/// <summary>
		/// GridCaption and LicensesTitle have the same text but different GUIDs, so they remain two
		/// distinct label objects and neither can stand in for the other.
		/// </summary>
		public static readonly ILabel GridCaption = Label("Licenses").WithGuid("{61E06647-2B27-449C-A241-C9E19745E39D}");
		public static readonly ILabel NamedLicenses = Label("Named Licenses").WithGuid("{FA00E080-1454-4EBC-AE66-9E8110D8F99A}");
		public static readonly ILabel LicenseKeys = Label("License Keys").WithGuid("{1C1206D3-B91A-4A23-99F2-F9EB945FC92E}");
		public static readonly ILabel NamedUsers = Label("Named Users").WithGuid("{D7FCA91D-5373-497E-B5BA-76C4AB514B4F}");
		public static readonly ILabel AddNamedUsers = Label("Add Named User").WithGuid("{73CA8845-4FED-429A-943E-D8A6620BA69F}");
		public static readonly ILabel AddLicenseKey = Label("Add License Key").WithGuid("{A1CA8845-4FED-229A-943E-D8A6620BA69F}");
		public static readonly ILabel UsedNamedLicenses = Label("Used Named Licenses").WithGuid("{CCA4E35F-A795-42FD-B630-49138B9A1D69}");
		public static readonly ILabel LicensesTitle = Label("Licenses").WithGuid("{F0FCFA57-6248-4B1A-BD3C-06E0AA87CF76}");
	}
}
