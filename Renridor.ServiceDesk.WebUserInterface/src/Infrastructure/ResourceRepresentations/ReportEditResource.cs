/*
 * Carries a report's raw Data text and creation time between a Report entity and the edit screen,
 * along with the report label set serialised as JSON in SSLabels. The parameterless constructor
 * and the ReportEditResourceURI constructor both start from a new factory-made Report. The
 * name-based URIs load a live or deleted report by ReportName. Initialise fills the properties
 * from the entity, and CopyTo writes the edited text back.
 */
using System;
using Renridor.ServiceDesk.HelpDesk;
using System.Web;
using Renridor.ServiceDesk.HelpDesk.Reports;
using Renridor.ServiceDesk.Infrastructure;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Desktops;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;
using Renridor.ServiceDesk.Infrastructure.Localization;
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{


    public class ReportEditResource : ResourceRepresentation<ReportEditResource>, IResourceLabels
    {

        public readonly Property<string> Data = new Property<string>();

        public readonly Property<DateTime> CreatedOn = new Property<DateTime>();

        public string SSLabels { get; set; }

        public ReportEditResource()
        {
            var entityFactory = IoC.Container.Resolve<IEntityFactory>(); // resolve entity factory

            Report entity = entityFactory.CreateEntity<Report>(); // get new entity from factory

            Initialise( entity );
        }


       public ReportEditResource( ReportEditResourceURI resourceURI )
           : base( resourceURI )
        {
            var reportRepository = IoC.Container.Resolve<ReportRepository>();

            var entityFactory = IoC.Container.Resolve<IEntityFactory>();

            Report entity = entityFactory.CreateEntity<Report>();

            Initialise( entity ); // initialise static resource representation from entity
        }


        public ReportEditResource( ReportEditReportNameResourceURI resourceURI )
            : base( resourceURI )
        {
            var reportRepository = IoC.Container.Resolve<ReportRepository>();

            // The report is found by the ReportName segment of the URI, not by a numeric ID.
            String name = resourceURI.GetUriVariableValue( "ReportName" );

            Initialise(reportRepository.FindByReportName(name)); // initialise static resource representation from entity
        }


        public ReportEditResource( ReportEditReportNameDeletedResourceURI resourceURI )
            : base( resourceURI )
        {
            var reportRepository = IoC.Container.Resolve<ReportRepository>();

            String name = resourceURI.GetUriVariableValue( "ReportName" );

            Initialise( reportRepository.FindDeletedByReportName(name) ); // initialise static resource representation from entity
        }

        /// <summary>
        /// Only the Data text is written back. Surrounding whitespace is trimmed, and a null value
        /// stores an empty string, so the entity never receives null.
        /// </summary>
        public virtual void CopyTo( Report entity )
        {
           
            if ( Data.Value != null )
            {
                entity.Data.Data = Data.Value.Trim();
            }
            else
            {
                entity.Data.Data = String.Empty;
            }
        }


        protected virtual void Initialise( Report entity )
        {

            // Labels are loaded as JSON on every initialisation, whichever constructor ran.
            SSLabels = LanguageLabelsContainer.GetJsonText( typeof( ReportLabels ) );

            ID.Value = entity.ID;
            if ( entity.IsNew == false )
            {
                new ReportEditHistoriesResourceURI();
            }

            // Data is copied untrimmed here; trimming happens only in CopyTo.
            Data.Value = entity.Data.Data;

                CreatedOn.Value = entity.CreatedOn;
      }
    }
}
