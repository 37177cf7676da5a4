using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.HelpDesk.Reports
{
    /// <summary>
    /// A report kept in the database, found by its title (the report name). A save adds an entry
    /// with the saved data to the report's history when HistoryToSave is set.
    /// </summary>
    [Component]
    public class Report : EntityWithHistory
    {
        public Report()
        {
            Data = new ReportData();
        }

        public virtual ReportData Data { get; protected set; }

        public virtual bool HistoryToSave { get; set; }

        public override void AboutToBePersisted()
        {
            base.AboutToBePersisted();
            if (!HistoryToSave)
                return;
            ReportHistoryEntry entry = IoC.Container.Resolve<ReportHistoryEntry>();
            entry.Record(this);
            IoC.Container.Resolve<IDataRepository>().Add(entry);
        }
    }

    /// <summary>
    /// What a report holds: its title and its JSON text; each report history entry holds one too.
    /// </summary>
    public class ReportData
    {
        public virtual string Title { get; set; }
        public virtual string Data { get; set; }

        public virtual void CopyFrom(ReportData source)
        {
            Title = source.Title;
            Data = source.Data;
        }
    }

    [Component]
    public class ReportRepository : FilteredRepository<Report>
    {
        public ReportRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        public virtual Report FindByReportName(string reportName)
        {
            return FindByName(false, reportName);
        }

        public virtual Report FindDeletedByReportName(string reportName)
        {
            return FindByName(true, reportName);
        }

        public virtual QueryResult<Report> GetReportsByFilter(NameValueCollection filter)
        {
            return new QueryResult<Report>(Find(false, filter));
        }

        public virtual IEnumerable<Report> GetDeletedReportsByFilter(NameValueCollection filter)
        {
            return Find(true, filter).Cast<Report>();
        }

        private Report FindByName(bool deleted, string reportName)
        {
            return DataRepository.Find(new HqlQuery("from Report r where r.Data.Title = :name and r.Deleted = :deleted", "name", reportName, "deleted", deleted)).Cast<Report>().FirstOrDefault();
        }
    }
}
