/*
 * Declares static labels for user templates; each field calls Label with default English text and
 * is tagged through WithGuid with its own GUID.
 */
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
	public class UserTemplateLabels : LanguageLabelsContainer
	{
		#region Static labels

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Title = Label("User Templates")
			.WithGuid("{2B339F1E-E637-4B44-A813-3E86F69AAF17}");

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel UserTemplateName = Label("Template Name")
			.WithGuid("{7704E135-9974-4770-A305-A477DB592556}");

		/// <summary>
		/// Same text as Title but a different GUID, so the two remain separate label objects.
		/// </summary>
		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel GridCaption = Label("User Templates")
			.WithGuid("{E75B46DA-9688-4369-B601-B43FB1CBBC5B}");

		#endregion
	}
}
