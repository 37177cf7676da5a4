/*
 * Returns a report's edit history as a JSON document read from the instance's data folder. The
 * document is wrapped with its API URI, its page URL and the report labels as JSON.
 */
using System.Web;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Documents;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.Desktops;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [ResourceHandler(typeof(ReportEditHistoryIDResourceURI))]
    [Component]
    public class ReportEditHistoryResourceHandler : ResourceHandlerBase
    {
        public override object GetEmptyResource()
        {
            return new ReportEditHistoryResource();
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            RequestedResource resource = IoC.Container.Resolve<RequestedResource>();
            if (resource.IsResourceType(typeof(ReportEditHistoryIDResourceURI)))
            {
                ReportEditHistoryIDResourceURI template = resource.GetResource<ReportEditHistoryIDResourceURI>();
                // The URL-encoded ID is used for the file name and both links, so an ID of "a b"
                // becomes "a+b" in each. DataFolder is joined by plain concatenation, so it must
                // already end with a path separator.
                string encodedid = HttpUtility.UrlEncode(template.GetUriVariableValue("ID"));
                IGatherInstanceInfo info = IoC.Container.Resolve<IGatherInstanceInfo>();
                string filename = info.DataFolder + @"report\history\" + encodedid + @".json";

                // Reading the file is left to ReportHandlerHelper.GetDocumentFromStorage, and its
                // result is passed through unchanged as Data.
                string doc = ReportHandlerHelper.GetDocumentFromStorage(filename);

                return new ExtendedResRep(
                    new ReportEditHistoryResource
                        {
                            Data = { Value = doc},
							URI = { Value = UrlHelper.GetUrl("api/reportedithistory/" + encodedid) },
							URL = { Value = UrlHelper.GetUrl("reportedithistory/" + encodedid) },
							SSLabels = LanguageLabelsContainer.GetJsonText(typeof(ReportLabels))
                        });
            }
            // Reached only when the request is not the one registered URI shape.
            return null;
        }
    }
}
