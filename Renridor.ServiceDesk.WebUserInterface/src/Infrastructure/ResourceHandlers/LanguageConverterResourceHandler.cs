/*
 * Converts an uploaded language file into a LanguageResource reply. POST picks a parser from the
 * "fileformat" query parameter. XML and CSV go through LanguageService into a Language entity,
 * which ToJsonResource(Language) maps onto every label container type. JSON is deserialized
 * straight into a LanguageResource. Only the first uploaded file is read. Every reply carries
 * HttpStatusCode as its "ResponseStatus" extending object, read when the reply is built, so each
 * path sets the status before building it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Web;
using System.Net;
using System.Reflection;

using Renridor.ServiceDesk.Infrastructure.Core.Json;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Localization;

using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// Represents handler for the <see cref="LanguageConverterResourceURI"/> resources.
    /// </summary>
    [Renridor.ServiceDesk.Infrastructure.DependencyInjection.Component()]
    [ResourceHandler(typeof(LanguageConverterResourceURI))]
    public class LanguageConverterResourceHandler : ResourceHandlerBase
    {
        /// <summary>
        /// Returns the resource used for handling PUT and POST methods.
        /// </summary>
        /// <returns></returns>
        public override object GetEmptyResource()
        {
            // The returned value is already an ExtendedResRep. Error replies in this class pass it
            // as the payload of another ExtendedResRep.
            return new ExtendedResRep(new LanguageResource());
        }       

        /// <summary>
        /// Handles POST method.
        /// </summary>
        /// <returns></returns>
        [ResourcePostHandler()]
        public object PostHanlder()
        {
            // Formats are tried in order. A missing or unknown fileformat falls through to 400 Bad
            // Request.
            if (IsFormat("XML")) return PostXmlHandler();
            if (IsFormat("CSV")) return PostCsvHandler();
            if (IsFormat("JSON")) return PostJsonHandler();
            
            SetStatusCode(HttpStatusCode.BadRequest);
            return new ExtendedResRep()
            {
                Errors = new string[] { "Not supported file format, only XML and CSV are supported." },
                ExtendingObject = HttpStatusCode,
                ExtendingObjectName = "ResponseStatus"
            };
        }

        private object ToJsonResource(XmlDocument xmlDocument)
        {
            // A null Language means the XML parsed but could not be converted; the reply is 400
            // with an empty LanguageResource.
            Language language = LanguageService.ConvertXmlToLanguage(xmlDocument);

            if (language == null)
            {
                SetStatusCode(HttpStatusCode.BadRequest);
                return new ExtendedResRep(new LanguageResource())
                {
                    Errors = new string[] { LanguageValidationLabels.FailedToImportLanguageFromXmlData.ToString() },
                    ExtendingObject = HttpStatusCode,
                    ExtendingObjectName = "ResponseStatus"
                };
            }

            return ToJsonResource(language);
        }

        private object ToJsonResource(Stream csvData)
        {
            Language language = LanguageService.ConvertCsvToLanguage(csvData);

            if (language == null)
            {
                SetStatusCode(HttpStatusCode.BadRequest);
                return new ExtendedResRep(new LanguageResource())
                {
                    Errors = new string[] { LanguageValidationLabels.FailedToImportLanguageFromXmlData.ToString() },
                    ExtendingObject = HttpStatusCode,
                    ExtendingObjectName = "ResponseStatus"
                };
            }

            return ToJsonResource(language);
        }

        /// <summary>
        /// Builds one container fragment per label container type. For each public field, it adds
        /// the field name, GUID and value from the stored label whose GUID matches. Example: a
        /// container with three fields, of which the file holds values for two, yields a fragment
        /// with two labels. A container with no matches is left out.
        /// </summary>
        private object ToJsonResource(Language entity)
        {
            LanguageResource resource = new LanguageResource();
            resource.LanguageName.Value = entity.Name;

            IList<LanguageContainerFragment> containers = new List<LanguageContainerFragment>();
            foreach (Type type in LanguageService.GetAllLabelContainerTypes())
            {
                IList<LanguageLabelFragment> labels = new List<LanguageLabelFragment>();
                foreach (FieldInfo fi in type.GetFields())
                {
                    // GetValue(null) reads the field as static. The cast throws if a field holds
                    // anything other than a UniqueLabel.
                    UniqueLabel label = (UniqueLabel)fi.GetValue(null);
                    foreach (StoredLanguageLabel l in entity.Labels)
                    {
                        // GUIDs are compared as text, so a stored GUID must equal
                        // label.Guid.ToString() exactly. The first match wins.
                        if (l.Guid == label.Guid.ToString())
                        {
                            labels.Add(new LanguageLabelFragment(fi.Name, l.Guid, l.Value));
                            break;
                        }
                    }
                }
                if (labels.Count > 0) containers.Add(new LanguageContainerFragment(type.Name, labels.ToArray()));
            }

            resource.LanguageContainers.Value = containers.ToArray();

            return new ExtendedResRep(resource) { ExtendingObject = HttpStatusCode, ExtendingObjectName = "ResponseStatus" };
        }

        private object PostXmlHandler()
        {
            if (HttpContext.Current.Request.Files.Count == 0)
            {
                SetStatusCode(HttpStatusCode.BadRequest);
                return new ExtendedResRep(GetEmptyResource())
                {
                    Errors = new string[] { LanguageValidationLabels.NoFileSentWithRequest.ToString() },
                    ExtendingObject = HttpStatusCode,
                    ExtendingObjectName = "ResponseStatus"
                };
            }

            string[] runtimeErrors = new string[] { };
            // Only the first posted file is used; its form key is read and then used to look the
            // file up.
            string fileName = HttpContext.Current.Request.Files.Keys[0];
            HttpPostedFile uploadedFile = HttpContext.Current.Request.Files[fileName];

            StreamReader reader = new StreamReader(uploadedFile.InputStream);
            string xmlData = reader.ReadToEnd();
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
            // upload.
            xmlDocument.XmlResolver = null;
            try
            {
                xmlDocument.LoadXml(xmlData);
            }
            catch (Exception e)
            {
                // A malformed file is logged with its uploaded name and answered with 400 and an
                // empty resource.
                SetStatusCode(HttpStatusCode.BadRequest);
                runtimeErrors = new string[] { LanguageValidationLabels.FailedToImportLanguageFromXmlDataBadXmlStructure.ToString() };
                Renridor.ServiceDesk.Infrastructure.Core.Logger.Error(this, e, "Error parsing file to XML structure, invalid data in file: [{0}].", uploadedFile.FileName);

                return new ExtendedResRep(GetEmptyResource())
                {
                    Errors = runtimeErrors,
                    ExtendingObject = HttpStatusCode,
                    ExtendingObjectName = "ResponseStatus"
                };
            }

            // OK is set first because ToJsonResource(Language) sets no status of its own. A failed
            // conversion overrides it with 400.
            SetStatusCode(HttpStatusCode.OK);
            return ToJsonResource(xmlDocument);
        }

        private object PostCsvHandler()
        {
            if (HttpContext.Current.Request.Files.Count == 0)
            {
                SetStatusCode(HttpStatusCode.BadRequest);
                return new ExtendedResRep(GetEmptyResource())
                {
                    Errors = new string[] { LanguageValidationLabels.NoFileSentWithRequest.ToString() },
                    ExtendingObject = HttpStatusCode,
                    ExtendingObjectName = "ResponseStatus"
                };
            }

            string fileName = HttpContext.Current.Request.Files.Keys[0];
            HttpPostedFile uploadedFile = HttpContext.Current.Request.Files[fileName];

            SetStatusCode(HttpStatusCode.OK);
            return ToJsonResource(uploadedFile.InputStream);
        }

        private object PostJsonHandler()
        {
            if (HttpContext.Current.Request.Files.Count == 0)
            {
                SetStatusCode(HttpStatusCode.BadRequest);
                return new ExtendedResRep(GetEmptyResource())
                {
                    Errors = new string[] { LanguageValidationLabels.NoFileSentWithRequest.ToString() },
                    ExtendingObject = HttpStatusCode,
                    ExtendingObjectName = "ResponseStatus"
                };
            }

            string fileName = HttpContext.Current.Request.Files.Keys[0];
            HttpPostedFile uploadedFile = HttpContext.Current.Request.Files[fileName];

            string json = string.Empty;
            using (StreamReader reader = new StreamReader(uploadedFile.InputStream))
            {
                json = reader.ReadToEnd();
            }

            // The JSON is taken as already being in LanguageResource shape and is not passed
            // through LanguageService.
            LanguageResource resource = (LanguageResource)JsonConvert.DeserializeObject(json, typeof(LanguageResource));

            SetStatusCode(HttpStatusCode.OK);
            return new ExtendedResRep(resource) { ExtendingObject = HttpStatusCode, ExtendingObjectName = "ResponseStatus" };
        }

        private bool IsFormat(string format)
        {
            string queryParameters = HttpContext.Current.Request.QueryString.Get("fileformat");
            // Example: ?fileformat=xml becomes "XML" and matches. A missing parameter yields false
            // for every format.
            return queryParameters != null && format == queryParameters.ToUpperInvariant();
        }
    }
}
