/*
 * Lists the saved report definitions kept as files in the instance's report data folder. GET
 * creates the folder if needed and reads every file in it. It keeps only documents whose JSON has
 * a Deleted property set to false, and returns them with API and page links plus the report labels
 * as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Web.SessionState;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.WebUserInterface.Desktops;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [ResourceHandler(typeof(ReportsResourceURI))]
    [Component]
    public class ReportsResourceHandler : ResourceHandlerBase
    {
        public override object GetEmptyResource()
        {
            return new ReportsResource();
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            var instanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();
            string dataFolder = instanceInfo.DataFolder + "report\\";

            // Creating the folder when it is missing lets a fresh instance return an empty list
            // instead of failing in GetFiles.
            if (!Directory.Exists(dataFolder))
            {
                Directory.CreateDirectory(dataFolder);
            }

            // Directory.GetFiles does not guarantee an order, so the returned list is not sorted.
            string[] dataFiles = Directory.GetFiles(dataFolder);

            List<ReportResource> items = new List<ReportResource>();

            foreach (string dataFile in dataFiles)
            {
                string document = ReportHandlerHelper.GetDocumentFromStorage(dataFile);
                JObject jsonObject = (JObject)JsonConvert.DeserializeObject(document);
                // A document that deserializes to null, or that lacks a Deleted property, is left
                // out of the list.
                if (jsonObject != null)
                {
                    var jdeleted = jsonObject["Deleted"];
                    if (jdeleted != null)
                    {
                        bool deleted = (bool)jdeleted;
                        if(!deleted)
                        {
                            ReportResource item = new ReportResource();
                            item.Data.Value = document;
                            // The file name without extension is the report ID: a file "42.json"
                            // yields links ending in /api/report/42 and report/42.
                            var reportId = Path.GetFileNameWithoutExtension(dataFile);
                            item.URI.Value = UrlHelper.GetUrl("/api/report/" + reportId);
                            item.URL.Value = UrlHelper.GetUrl("report/" + reportId);
                            items.Add(item);
                        }
                    }
                }
            }

            ReportsResource resource = new ReportsResource();
            resource.Items.Value = items.ToArray();

            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            var reportsResourceURI = requestedResource.GetResource<ReportsResourceURI>();

            // The collection's own links reuse the requested URI, once under /api and once as the
            // page URL.
            resource.URI.Value = UrlHelper.GetUrl("/api" + reportsResourceURI.Uri);
            resource.URL.Value = UrlHelper.GetUrl(reportsResourceURI.Uri);

            // The report labels are serialized to JSON for the client.
            resource.SSLabels = LanguageLabelsContainer.GetJsonText(typeof(ReportLabels));

            return new ExtendedResRep(resource);
        }
    }
}
