/*
 * Defines three route classes for report editing, each pairing a path template in its
 * ResourceDefinition attribute with constructors that fill the template's placeholders. A typed
 * constructor builds a name/value map keyed by placeholder name and passes it to UpdateAndBindURI;
 * the parameterless one only runs the base constructor.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    using System.Collections.Specialized;
    using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

    [ResourceDefinition("/reportedit/{ReportName}/deleted", false, true, true, false)]
    public class ReportEditReportNameDeletedResourceURI : ResourceUriBase
    {
        public ReportEditReportNameDeletedResourceURI()
            : base()
        { }

        public ReportEditReportNameDeletedResourceURI(string reportName)
            : base()
        {
            NameValueCollection ids = new NameValueCollection();
            ids.Add("ReportName", reportName);

            UpdateAndBindURI(ids);
        }
    }

    [ResourceDefinition("/reportedithistory/{ID}", false, true, false, false)]
    public class ReportEditHistoryIDResourceURI : ResourceUriBase
    {
        public ReportEditHistoryIDResourceURI()
            : base()
        { }

        public ReportEditHistoryIDResourceURI(long id)
            : base()
        {
            NameValueCollection ids = new NameValueCollection();
            // The key must match the {ID} placeholder; the long becomes its decimal digits, e.g.
            // 42 becomes "42".
            ids.Add("ID", id.ToString());

            UpdateAndBindURI(ids);
        }
    }

    [ResourceDefinition("/reportedithistories", false, true, false, false)]
    public class ReportEditHistoriesResourceURI : ResourceUriBase
    {
        public ReportEditHistoriesResourceURI()
            : base()
        { }
    }
}
