/*
 * Lists report edit resources chosen by a filter taken from the URI's query values, one
 * constructor for live reports and one for deleted ones. Each report becomes a ReportEditResource
 * addressed by its title rather than its ID. In the live list, a report whose resource fails to
 * build is skipped, while in the deleted list any such failure ends the constructor. Both URI
 * constructors also set SSLabels to the JSON text for the report labels, which the labels
 * interface exposes.
 */
using System.Collections.Generic;
using Renridor.ServiceDesk.HelpDesk.Reports;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.Desktops;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class ReportEditsResource : ResourceRepresentation<ReportEditsResource>, IResourceLabels
    {
        public readonly Property<ReportEditResource[]> Items = new Property<ReportEditResource[]>();

        /// <summary>
        /// Leaves Items and SSLabels unset.
        /// </summary>
        public ReportEditsResource()
        {
            
        }

        public ReportEditsResource(ReportEditsResourceURI resourceURI):base(resourceURI)
        {
            var repository = (ReportRepository)IoC.Container.Resolve<ReportRepository>();

            List<ReportEditResource> list = new List<ReportEditResource>();

            // The empty catch drops a report whose edit resource throws, so one failing report
            // does not stop the rest of the list.
            foreach (var entity in repository.GetReportsByFilter(resourceURI.GetQueryValueVariables()).GetItems())
            {
                try
                {
                    list.Add(new ReportEditResource(new ReportEditReportNameResourceURI(entity.Data.Title)));                    
                }
                catch{}
            }

            Items.Value = list.ToArray();

            SSLabels = LanguageLabelsContainer.GetJsonText(typeof(ReportLabels));
        }

        public ReportEditsResource(ReportEditsDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = (ReportRepository)IoC.Container.Resolve<ReportRepository>();

            List<ReportEditResource> list = new List<ReportEditResource>();

            // There is no try here, so an exception from any item propagates out of the
            // constructor.
            foreach (var entity in repository.GetDeletedReportsByFilter(resourceURI.GetQueryValueVariables()))
            {
                list.Add(new ReportEditResource(new ReportEditReportNameDeletedResourceURI(entity.Data.Title)));
              
            }

            Items.Value = list.ToArray();

            SSLabels = LanguageLabelsContainer.GetJsonText(typeof(ReportLabels));
        }


        /// <summary>
        /// The labels JSON for the client; null when the parameterless constructor is used.
        /// </summary>
        public string SSLabels { get; set; }
    }
}
