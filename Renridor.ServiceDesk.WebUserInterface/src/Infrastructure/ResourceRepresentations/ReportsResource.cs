/*
 * Defines a reports list resource that holds ReportResource items and exposes SSLabels through
 * IResourceLabels.
 */
using Renridor.ServiceDesk.Infrastructure;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using System.Web;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class ReportsResource : ResourceRepresentation<ReportsResource>,IResourceLabels
    {
        /// <summary>
        /// ExtendedResRep.Serialize moves this text out of the body and appends it as raw JSON
        /// under Labels.
        /// </summary>
        public string SSLabels { get; set; } 
        public readonly Property<ReportResource[]> Items = new Property<ReportResource[]>();
    }
}
