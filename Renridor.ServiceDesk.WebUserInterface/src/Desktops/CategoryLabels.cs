/*
 * Declares static category labels on a LanguageLabelsContainer subclass; each field calls Label
 * with default English text and chains WithGuid with its own GUID.
 */
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
	public class CategoryLabels : LanguageLabelsContainer
	{
		#region Static labels

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Title = Label("Category")
			.WithGuid("{AB93EE5C-9282-4529-B4C6-21CDA50CAD58}");

		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel GridCaption = Label("Incident Categories")
			.WithGuid("{1BFC821C-7455-431F-8C13-7F4BDE520CF0}");

		/// <summary>
		/// Same default text as GridCaption but a separate GUID, so the two remain distinct label
		/// objects.
		/// </summary>
		public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel CategoriesTitle = Label("Incident Categories")
			.WithGuid("{C4096306-F264-4E71-9CB7-997DBB75BB1F}");

		#endregion
	}
}
