/*
 * Lists editable reports by reading every JSON file directly inside the instance data folder's
 * report directory and keeping those whose Deleted flag matches the requested route. GetHandler
 * picks the route and GetData parses each file. GetData skips files that parse to null or lack
 * Deleted, and builds each item's links from its file name through the single-report URI types.
 * The result carries the items, links for the list itself and the report labels as JSON.
 */
using System;
using System.Collections.Generic;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.Desktops;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using System.IO;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
	[Component]
	[ResourceHandler(typeof(ReportEditsResourceURI), typeof(ReportEditsDeletedResourceURI))]
	public class ReportEditsResourceHandler : ResourceHandlerBase
	{
		public override object GetEmptyResource()
		{
			return new ReportEditsResource();
		}

		[ResourceGetHandler]
		public object GetHandler()
		{
			var requestedResource = IoC.Container.Resolve<RequestedResource>();

			// Active and deleted lists share GetData and differ only in the flag; any other URI
			// type yields null.
			if (requestedResource.IsResourceType(typeof (ReportEditsResourceURI)))
			{
				var resourceURI = requestedResource.GetResource<ReportEditsResourceURI>();
				return GetData(false, resourceURI);
			}
			else if (requestedResource.IsResourceType(typeof(ReportEditsDeletedResourceURI)))
			{
				var resourceURI = requestedResource.GetResource<ReportEditsDeletedResourceURI>();
				return GetData(true, resourceURI);
			}

			return null;
		}

		private object GetData(bool deletedResources, ResourceUriBase resourceURI)
		{
			var gatherIstanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();

			string path = gatherIstanceInfo.DataFolder + @"report\";
			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);

			// GetFiles lists only files directly in report\, so the history and index subfolders
			// are not included. Creating the folder first means a fresh instance returns an empty
			// list.
			var files = Directory.GetFiles(path);
			List<ReportEditResource> reports = new List<ReportEditResource>();
			foreach (var reportFileName in files)
			{

				string document = ReportHandlerHelper.GetDocumentFromStorage(reportFileName);
				JObject jsonObject = (JObject)JsonConvert.DeserializeObject(document);
				if (jsonObject == null)
					continue;

				// Files lacking a Deleted property are left out of both lists.
				JToken guidJ = jsonObject["Deleted"];
				if (guidJ != null)
				{
					bool deleted = (bool)guidJ;
					if (deletedResources)
					{
						if (!deleted)
							continue;
					}
					else if (deleted)
						continue;


					ReportEditResource report = new ReportEditResource();
					report.Data.Value = document;
					// Links use the file name without .json, so report\abc.json yields the named
					// URI for abc. The single-report GET builds its links from the Guid inside the
					// JSON instead.
					string reportName = System.IO.Path.GetFileNameWithoutExtension(reportFileName);
					if (deletedResources)
					{
						var nextuRI = new ReportEditReportNameDeletedResourceURI(reportName);
						report.URI.Value = UrlHelper.GetUrl("/api" + nextuRI.Uri);
						report.URL.Value = UrlHelper.GetUrl(nextuRI.Uri);
					}
					else
					{
						var nextuRI = new ReportEditReportNameResourceURI(reportName);
						report.URI.Value = UrlHelper.GetUrl("/api" + nextuRI.Uri);
						report.URL.Value = UrlHelper.GetUrl(nextuRI.Uri);
					}
					
					
					reports.Add(report);
				}
				
			}

			// URI gets an /api prefix while URL does not, the same split used for each item.
			var representation = new ReportEditsResource
				{
					Items = { Value = reports.ToArray() },
					URI = { Value = UrlHelper.GetUrl("/api" + resourceURI.Uri) },
					URL = { Value = UrlHelper.GetUrl(resourceURI.Uri) },
					SSLabels = LanguageLabelsContainer.GetJsonText(typeof(ReportLabels))
					
				};

			return new ExtendedResRep(representation);
		}
	}
}
