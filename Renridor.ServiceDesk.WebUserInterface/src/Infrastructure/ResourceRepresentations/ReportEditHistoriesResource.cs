/*
 * Lists the edit history entries of the report named by the ReportName URI variable as
 * ReportEditHistoryResource items. It also attaches the ReportLabels language labels as JSON in
 * SSLabels for the client script.
 */
using System.Collections.Generic;
using System.Linq;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.HelpDesk.Reports;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Desktops;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class ReportEditHistoriesResource : ResourceRepresentation<ReportEditHistoriesResource>, IResourceLabels
    {
        public readonly Property<ReportEditHistoryResource[]> Items = new Property<ReportEditHistoryResource[]>();

        public ReportEditHistoriesResource(ReportEditHistoriesResourceURI resourceURI)
            : base(resourceURI)
        {
            ReportHistoryEntryRepository repository = IoC.Container.Resolve<ReportHistoryEntryRepository>();
            string reportName = resourceURI.GetUriVariableValue("ReportName");
            Initialise(repository.FindReportHistory(reportName));
        }

        public ReportEditHistoriesResource(){}

        /// <summary>
        /// This is set only in Initialise, so it stays null after the parameterless constructor.
        /// </summary>
        public string SSLabels
        {
            get;
            set;
        }

        private void Initialise(System.Collections.IEnumerable entities)
        {
            List<ReportEditHistoryResource> reportEditHistoriesIDs = new List<ReportEditHistoryResource>();
            foreach (ReportHistoryEntry entity in entities)
            {
                // An entry whose resource throws while being built is skipped without a trace, so
                // Items can be shorter than the history. Order otherwise follows
                // FindReportHistory.
                try
                {
                    ReportEditHistoryIDResourceURI resourceEditResourceURI = new ReportEditHistoryIDResourceURI(entity.ID);
                    reportEditHistoriesIDs.Add(new ReportEditHistoryResource(resourceEditResourceURI));
                }
                catch { }
            }
            Items.Value = reportEditHistoriesIDs.ToArray();

            //JavaScript - Server language labels contract
            SSLabels = LanguageLabelsContainer.GetJsonText(typeof(ReportLabels));
        }

    }
}
