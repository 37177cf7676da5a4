/*
 * Builds the report edit history list by reading every file in the report\history\ subfolder of
 * the instance data folder, rather than querying a repository. Each non-empty document becomes a
 * ReportEditHistoryResource. Its Data is the raw stored text, and its API URI and page URL come
 * from the file name. When the request has query parameters, only documents whose ParentGuid
 * matches report.id are kept. The list is returned with the serialized ReportLabels attached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.Desktops;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [ResourceHandler(typeof(ReportEditHistoriesResourceURI))]
    [Component]
    public class ReportEditHistoriesResourceHandler : ResourceHandlerBase
    {
        public override object GetEmptyResource()
        {
            return new ReportEditHistoriesResource();
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            if (requestedResource.IsResourceType(typeof(ReportEditHistoriesResourceURI)))
            {
                var resource = requestedResource.GetResource<ReportEditHistoriesResourceURI>();
                // These query values drive both the ParentGuid filter and whether filtering
                // happens at all.
                var valueContainer = resource.GetQueryValueVariables();
                var resourceList = new List<ReportEditHistoryResource>();
                var representation = new ReportEditHistoriesResource();
                var gatherInstanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();
                // The path is built by plain concatenation, so DataFolder must end with a
                // separator. Directory.GetFiles throws if the folder is missing, and it does not
                // promise any order, so items come back unsorted.
                string[] collection = System.IO.Directory.GetFiles(gatherInstanceInfo.DataFolder + @"report\history\");

                string ParentGuid = string.Empty;

                // Without report.id, ParentGuid stays empty.
                if (valueContainer["report.id"] != null)
                {
                    ParentGuid = valueContainer.Get("report.id");
                }
                
                foreach (string s in collection)
                {
                    // Each file is read through ReportHandlerHelper.GetDocumentFromStorage, and an
                    // empty result skips the file entirely.
                    string value = ReportHandlerHelper.GetDocumentFromStorage(s);
                    if (value != string.Empty)
                    {
                        // Any query parameter turns filtering on, not just report.id. With only
                        // ?maxresults=10, ParentGuid stays empty, so only documents whose
                        // ParentGuid is an empty string pass the comparison.
                        if (valueContainer.Count > 0)
                        {
                            // A document that deserializes to null or lacks a ParentGuid property
                            // is skipped. The cast to JObject assumes the stored document is a
                            // JSON object.
                            JObject _value = (JObject)JsonConvert.DeserializeObject(value);
                            if (_value == null) continue;
                            JToken _token = _value["ParentGuid"];
                            if (_token == null) continue;

                            string valueParent = (string)_token;
                            // The comparison ignores case, so GUIDs that differ only in letter
                            // case still match.
                            if (0 != string.Compare(ParentGuid, valueParent, true)) continue;
                            
                        }

                        var tmp = new ReportEditHistoryResource();
                        tmp.Data.Value = value;
                        // The file name without its extension is the history ID. For example,
                        // abc.json gives /api/reportedithistory/abc as URI and
                        // reportedithistory/abc as URL.
                        var id = System.IO.Path.GetFileNameWithoutExtension(s);
                        tmp.URI.Value = UrlHelper.GetUrl(@"/api/reportedithistory/" + id);
                        tmp.URL.Value = UrlHelper.GetUrl(@"reportedithistory/" + id);
                        resourceList.Add(tmp);
                    }
                }
                representation.Items.Value = resourceList.ToArray();
                // The list is addressed the same way as its items: the request URI prefixed with
                // /api for URI, and the bare request URI for URL.
                representation.URI.Value = UrlHelper.GetUrl("/api" + resource.Uri);
                representation.URL.Value = UrlHelper.GetUrl(resource.Uri);
                // Label texts come from ReportLabels, not from a history-specific label set.
                representation.SSLabels = LanguageLabelsContainer.GetJsonText(typeof(ReportLabels));
                return new ExtendedResRep(representation);
            }
            else
            {
                throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
            }
        }


    }
}
