using System;
using System.Collections;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk.Reports
{
    /// <summary>
    /// The data of a report as one save left it, and who saved it.
    /// </summary>
    [Component]
    public class ReportHistoryEntry : EntityBase
    {
        public ReportHistoryEntry()
        {
            Data = new ReportData();
        }

        public virtual Report Report { get; set; }
        public virtual ReportData Data { get; protected set; }
        public virtual DateTime ModifiedOn { get; set; }
        public virtual User HistoryEntryCreatedBy { get; set; }

        /// <summary>
        /// Takes the report's data as it is saved now.
        /// </summary>
        public virtual void Record(Report report)
        {
            Report = report;
            Data.CopyFrom(report.Data);
            ModifiedOn = report.ModifiedOn;
            HistoryEntryCreatedBy = report.ModifiedBy;
        }
    }

    [Component]
    public class ReportHistoryEntryRepository : RepositoryBase<ReportHistoryEntry>
    {
        public ReportHistoryEntryRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        /// <summary>
        /// The history entries of the report with the name, newest first.
        /// </summary>
        public virtual IEnumerable FindReportHistory(string reportName)
        {
            return DataRepository.Find(new HqlQuery("from ReportHistoryEntry e where e.Report.Data.Title = :name order by e.ID desc", "name", reportName));
        }
    }
}
