/*
 * Declares the single search title label, built from default text by Label and fixed to a GUID
 * with WithGuid.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    public class SearchLabels : LanguageLabelsContainer
    {
        public static readonly ILabel Title =
            Label("Search").
            WithGuid("{B26DF4CB-819D-42E6-BA8E-DFF60ED89CBB}");
    }
}
