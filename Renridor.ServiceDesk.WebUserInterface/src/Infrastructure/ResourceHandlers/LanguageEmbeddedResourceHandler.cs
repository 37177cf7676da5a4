/*
 * Exports the built-in English labels gathered from LanguageService, either as a downloadable file
 * or as a representation. The fileformat query parameter chooses the path. XML, CSV and JSON each
 * write an attachment straight into the response, end the request and return null. Any other
 * value, or none, returns a LanguageResource wrapped in ExtendedResRep. The JSON file is
 * serialized from that same resource, so both JSON outputs carry the same content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using Renridor.ServiceDesk.Infrastructure.Core.Json;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
	/// <summary>
    /// Provides methods for working with the embedded language resource.
	/// </summary>
    [ResourceHandler(new Type[] { typeof(LanguageEmbeddedResourceURI) })]
    [Component]
    public class LanguageEmbeddedResourceHandler : ResourceHandlerBase
	{
        /// <summary>
        /// Processes GET method, exporting the embedded language in the requested file format. Provides for model-media binding.
        /// </summary>
        [ResourceGetHandler]
        public object GetHandler()
        {
            // The checks run in the order XML, CSV, JSON; because IsFormat upper-cases the
            // parameter, "xml" or "Xml" also select XML.
            if (IsFormat("XML"))
            {
                return GetXmlFileResource();
            }

            if (IsFormat("CSV"))
            {
                return GetCsvFileResource();
            }

            if (IsFormat("JSON"))
            {
                return GetJsonFileResource();
            }

            // Reached when fileformat is absent or names no listed format, for example "pdf".
            return GetJsonResource();
        }

        /// <summary>
        /// Provides empty resource for model-binding and media-format-negotiation.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new LanguageResource();
        }

        /// <summary>
        /// Builds product json representation
        /// </summary>
        public object GetJsonResource()
        {
            var res = new LanguageResource();
            
            // URI gets the address under /api, while URL gets the same path without that prefix.
            res.URI.Value = UrlHelper.GetUrl("/api" + new LanguageEmbeddedResourceURI().Uri);
            res.URL.Value = UrlHelper.GetUrl(new LanguageEmbeddedResourceURI().Uri);

            res.LanguageName.Value = "English (embedded)";
            res.IsDeleted.Value = false;

            var languageContainerFragments = new List<LanguageContainerFragment>();
            // Each container becomes one fragment that holds, for every label, its name, its GUID
            // as a string and its default value, in the order the service enumerates them.
            foreach(var containerInfo in LanguageService.GetAllLanguageContainerInfos())
            {
                var labelInfos = new List<LanguageLabelFragment>();
                foreach(var lableInfo in containerInfo.LabelInfos)
                {
                    labelInfos.Add(new LanguageLabelFragment(lableInfo.Name, lableInfo.UniqueLabel.Guid.ToString(), lableInfo.UniqueLabel.DefaultValue));
                }
                languageContainerFragments.Add(new LanguageContainerFragment(containerInfo.Name, labelInfos.ToArray()));
            }
            res.LanguageContainers.Value = languageContainerFragments.ToArray();

            return new ExtendedResRep(res);
        }

        private bool IsFormat(string format)
        {
            var formatString = HttpContext.Current.Request.QueryString.Get("fileformat");
            // A missing parameter gives null and so false; otherwise "csv" becomes "CSV" and
            // matches only that format.
            return (formatString != null) && (format == formatString.ToUpperInvariant());
        }

        private object GetXmlFileResource()
        {
            var xml = LanguageService.ExportEmbeddedLanguageToXml();
            // Clear drops any output buffered so far, so the file is the only body. The
            // content-length is the byte count of the same string in the response's
            // ContentEncoding, so the header and body agree. CompleteRequest then ends the
            // request, and null is returned because the body is already written.
            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.ContentType = "application/xml";
            HttpContext.Current.Response.AddHeader("content-disposition", "attachment; filename=\"English (embedded).xml\"");
            HttpContext.Current.Response.AddHeader("content-length", HttpContext.Current.Response.ContentEncoding.GetByteCount(xml.ToString()).ToString());
            HttpContext.Current.Response.Write(xml.ToString());
            HttpContext.Current.ApplicationInstance.CompleteRequest();

            return null;
        }

        private object GetCsvFileResource()
        {
            var str = LanguageService.ExportEmbeddedLanguageToCsv();
            // The exported stream is rewound so ReadToEnd starts at its beginning, whatever
            // position the export left it at; it is then closed once its text is taken.
            str.Position = 0;
            var csv = new StreamReader(str).ReadToEnd();
            str.Close();
            
            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.ContentType = "application/csv";
            HttpContext.Current.Response.AddHeader("content-disposition", "attachment; filename=\"English (embedded).csv\"");
            HttpContext.Current.Response.AddHeader("content-length", HttpContext.Current.Response.ContentEncoding.GetByteCount(csv).ToString());
            HttpContext.Current.Response.Write(csv);
            HttpContext.Current.ApplicationInstance.CompleteRequest();

            return null;
        }

        private object GetJsonFileResource()
        {
            var extendedResponse = (ExtendedResRep)GetJsonResource();
            var res = (LanguageResource)extendedResponse.Resource;
            // Only the inner LanguageResource is serialized, not the ExtendedResRep around it.
            var json = JsonConvert.SerializeObject(res);
            
            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.ContentType = "application/json";
            HttpContext.Current.Response.AddHeader("content-disposition", "attachment; filename=\"English (embedded).json\"");
            HttpContext.Current.Response.AddHeader("content-length", HttpContext.Current.Response.ContentEncoding.GetByteCount(json).ToString());
            HttpContext.Current.Response.Write(json);
            HttpContext.Current.ApplicationInstance.CompleteRequest();

            return null;
        }
	}
}
