/*
 * Serves one language resource over HTTP. GET returns the language representation or, when the
 * "fileformat" query parameter names XML, CSV or JSON, writes the language to the response as a
 * downloadable file. POST creates a language from a JSON body or from an uploaded file in one of
 * those formats, PUT updates or undeletes one, and DELETE removes it. Creation from a JSON body,
 * an XML file or a JSON file ends in LanguageService.ImportLanguage; JSON is first turned into XML
 * by PostHandlerJson. Outcomes are reported through SetStatusCode plus an ExtendedResRep whose
 * Errors array stays empty on success.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Xml.Linq;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.HelpDesk;
using Json = Renridor.ServiceDesk.Infrastructure.Core.Json;
using ResRep = Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// Requests for any of the three listed URI types are dispatched to this handler; which one
    /// matched is read later from RequestedResource.
    /// </summary>
    [Component]
        [ResourceHandler(typeof(LanguageResourceURI),
        typeof(LanguageLanguageNameResourceURI),
        typeof(LanguageLanguageNameDeletedResourceURI))]
    public class LanguageResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            // The response shape is chosen in GetResourceBase from the fileformat query parameter.
            return this.GetResourceBase();
        }

        /// <summary>
        /// Also used as the payload of error responses from the file-upload paths, where no real
        /// language exists yet.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new ResRep.LanguageResource();
        }

        //Create 
        [ResourcePostHandler]
        public object PostHandler(ResRep.LanguageResource data)
        {
            // A JSON body goes through entity validation and then the same XML import used for
            // uploads.
            return this.PostHandlerJson(data);
        }

        /// <summary>
        /// The parameterless overload handles file uploads: it dispatches on fileformat, and a
        /// missing or unknown format yields 400 with a null body.
        /// </summary>
        [ResourcePostHandler]
        public object PostHandler()
        {
            if(this.IsFormat("XML"))
                return this.PostFileHandlerXml();
            if(this.IsFormat("CSV"))
                return this.PostFileHandlerCsv();
            if (this.IsFormat("JSON"))
                return this.PostFileHandlerJson();

            SetStatusCode(HttpStatusCode.BadRequest);
            return null;
        }
        
        // Update
        [ResourcePutHandler]
        public object PutHandler(ResRep.LanguageResource data)
        {
            return this.PutHandlerJson(data);
        }
        
        //Delete
        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            // The requested URI is resolved to the stored language first; lookup errors are
            // returned unchanged, before the resource is touched.
            var result = ResRep.LanguageResource.GetActualResourceFromRequestedResource(this.RequestedResource);
            if(result.Errors.Length > 0)
                return result;
            var resource = (result.Resource as ResRep.LanguageResource).RepresentedEntity;
            // Deletion itself is done by the shared default handler, using the entity ID.
            return this.DefaultDeleteHandler<Language>(resource.ID);
        }

        /// <summary>
        /// Checks run in the fixed order XML, CSV, JSON. Without a recognised fileformat the plain
        /// representation is returned, so "?fileformat=csv" gives a CSV download and no parameter
        /// gives the normal resource.
        /// </summary>
        private object GetResourceBase()
        {
            if(IsFormat("XML"))
                return GetXmlFileResource();
            if(IsFormat("CSV"))
                return GetCsvFileResource();
            if(IsFormat("JSON"))
                return GetJsonFileResource();
            return GetJsonResource();
        }

        /// <summary>
        /// The comparison ignores case because the requested value is upper-cased with the
        /// invariant culture, so "xml" or "Xml" match "XML". Callers must pass the format in upper
        /// case, and a missing parameter matches nothing.
        /// </summary>
        private bool IsFormat(string format)
        {
            var requestedFormat = HttpContext.Current.Request.QueryString.Get("fileformat");
            return requestedFormat != null && format == requestedFormat.ToUpperInvariant();
        }
        
        /// <summary>
        /// The language is exported to an XElement; a null export is answered with 403 and no body.
        /// </summary>
        private object GetXmlFileResource()
        {
            var result = ResRep.LanguageResource.GetActualResourceFromRequestedResource(this.RequestedResource);
            if(result.Errors.Length > 0)
                return result;
            var language = (result.Resource as ResRep.LanguageResource).RepresentedEntity;
            XElement langXml = LanguageService.ExportLanguageToXml(language);
            if(langXml == null)
            {
                SetStatusCode(HttpStatusCode.Forbidden);
                return null;
            }
            // Clear discards anything already buffered so the attachment holds only the XML, and
            // CompleteRequest ends the request once it is written.
            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.ContentType = "application/xml";
            // The file name is the language name plus the extension; a null name gives just
            // ".xml".
            HttpContext.Current.Response.AddHeader("content-disposition", "attachment; filename=\"" + (language.Name ?? String.Empty) + ".xml\"");
            HttpContext.Current.Response.Write(langXml.ToString());
            HttpContext.Current.ApplicationInstance.CompleteRequest();
            return null;
        }

        private object GetCsvFileResource()
        {
            var result = ResRep.LanguageResource.GetActualResourceFromRequestedResource(this.RequestedResource);
            if(result.Errors.Length > 0)
                return result;
            var language = (result.Resource as ResRep.LanguageResource).RepresentedEntity;
            Stream langCsv = LanguageService.ExportLanguageToCsv(language);
            // The stream is rewound so ReadToEnd starts at the first byte, wherever the export
            // left the position.
            langCsv.Position = 0;
            var langCsvString = (new StreamReader(langCsv)).ReadToEnd();
            langCsv.Close();
            if(langCsvString == null)
            {
                SetStatusCode(HttpStatusCode.Forbidden);
                return null;
            }
            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.ContentType = "application/csv";
            HttpContext.Current.Response.AddHeader("content-disposition", "attachment; filename=\"" + (language.Name ?? String.Empty) + ".csv\"");
            // Content-length is the byte count under the response encoding, not the character
            // count; in UTF-8 a single "é" counts as 2.
            HttpContext.Current.Response.AddHeader("content-length", HttpContext.Current.Response.ContentEncoding.GetByteCount(langCsvString).ToString());
            HttpContext.Current.Response.Write(langCsvString);
            HttpContext.Current.ApplicationInstance.CompleteRequest();

            return null;
        }

        private object GetJsonFileResource()
        {
            // This reuses the plain lookup, whose result is an ExtendedResRep, so lookup errors
            // are returned before anything is written.
            var result = (ExtendedResRep)this.GetJsonResource();
            if(result.Errors.Length > 0)
                return result;
            var resource = (ResRep.LanguageResource) result.Resource;
            // The resource is serialized as the same LanguageResource type that
            // PostFileHandlerJson deserializes.
            var json = Json.JsonConvert.SerializeObject(resource);

            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.ContentType = "application/json";
            HttpContext.Current.Response.AddHeader("content-disposition", "attachment; filename=\"" + (resource.LanguageName.Value ?? String.Empty) + ".json\"");
            HttpContext.Current.Response.AddHeader("content-length", HttpContext.Current.Response.ContentEncoding.GetByteCount(json).ToString());
            HttpContext.Current.Response.Write(json);
            HttpContext.Current.ApplicationInstance.CompleteRequest();
            return null;
        }

        /// <summary>
        /// Returns the lookup result as is, errors included; it serves both plain GET and the JSON
        /// download.
        /// </summary>
        private object GetJsonResource()
        {
            var result = ResRep.LanguageResource.GetActualResourceFromRequestedResource(this.RequestedResource);
            return result;
        }

        private object PostFileHandlerXml()
        {
            // With no uploaded file the answer is 400 carrying NoFileSentWithRequest, and the
            // current status code goes in ExtendingObject.
            if(HttpContext.Current.Request.Files.Count == 0)
            {
                SetStatusCode(HttpStatusCode.BadRequest);
                return new ExtendedResRep(this.GetEmptyResource()) {Errors = new[] {LanguageValidationLabels.NoFileSentWithRequest.ToString()}, ExtendingObject = HttpStatusCode};
            }
            string[] errors = new string[0];
            // Only the first uploaded file is read; any further files are ignored.
            string files = HttpContext.Current.Request.Files.Keys[0];
            var postedFile = HttpContext.Current.Request.Files[files];
            string langXmlString = (new StreamReader(postedFile.InputStream)).ReadToEnd();
            LanguageService languageService = IoC.Container.Resolve<LanguageService>();
            // A null XmlResolver stops the parser from fetching external resources referenced by
            // the document while it loads.
            var langXml = new System.Xml.XmlDocument { XmlResolver = null };
            try
            {
                langXml.LoadXml(langXmlString);
            }
            catch(Exception exception)
            {
                // A parse failure sets 400, records the bad-structure message and logs the
                // uploaded file name.
                SetStatusCode(HttpStatusCode.BadRequest);
                errors = new[] { LanguageValidationLabels.FailedToImportLanguageFromXmlDataBadXmlStructure.ToString() };
                Logger.Error(this, exception, "Error parsing file to XML structure, invalid data in file: [{0}].", postedFile.FileName);
            }
            // The import result settles the final status. Any result other than Valid gives 400
            // with the failure label followed by ", " and the result name, while Valid gives 201.
            LanguageImportResult importResult = languageService.ImportLanguage(langXml);
            if(importResult != LanguageImportResult.Valid)
            {
                SetStatusCode(HttpStatusCode.BadRequest);
                errors = new[] { LanguageValidationLabels.FailedToImportLanguageFromXmlData + ", "+importResult};
                Logger.Warn(this, "Failed to import language from xml data, file: [{0}]. Returned status: [{1}]", postedFile.FileName, importResult.ToString());
            }
            else
            {
                SetStatusCode(HttpStatusCode.Created);
            }
            // The body is an empty resource; on success Errors is the empty array set above.
            return new ExtendedResRep(this.GetEmptyResource()) {Errors = errors};
        }

        private object PostFileHandlerCsv()
        {
            if(HttpContext.Current.Request.Files.Count == 0)
            {
                SetStatusCode(HttpStatusCode.BadRequest);
                return new ExtendedResRep(this.GetEmptyResource()) {Errors = new[] {LanguageValidationLabels.NoFileSentWithRequest.ToString()}, ExtendingObject = HttpStatusCode};
            }
            string[] errors = new string[0];
            string files = HttpContext.Current.Request.Files.Keys[0];
            var postedFile = HttpContext.Current.Request.Files[files];
            LanguageService languageService = IoC.Container.Resolve<LanguageService>();
            // The CSV is turned into an in-memory Language by a static helper and then imported
            // through the resolved service instance.
            Language lang = LanguageService.ConvertCsvToLanguage(postedFile.InputStream);
            LanguageImportResult importResult = languageService.ImportLanguage(lang);
            if(importResult != LanguageImportResult.Valid)
            {
                SetStatusCode(HttpStatusCode.BadRequest);
                errors = new[] { LanguageValidationLabels.FailedToImportLanguageFromCsvData + ", " + importResult };
                Logger.Warn(this, "Failed to import language from CSV data, file: [{0}]. Returned status: [{1}]", postedFile.FileName, importResult.ToString());
            }
            else
            {
                SetStatusCode(HttpStatusCode.Created);
            }
            return new ExtendedResRep(this.GetEmptyResource()) { Errors = errors };
        }

        /// <summary>
        /// Creation runs two checks in turn. First ValidateForCheckin runs on a fresh entity that
        /// the data was copied into; then the data is converted to XML and imported. The
        /// missing-labels and empty-text results get their own messages and return at once, and
        /// other failures get a generic one.
        /// </summary>
        private object PostHandlerJson(ResRep.LanguageResource data)
        {
            var factory = IoC.Container.Resolve<IEntityFactory>();
            var language = factory.CreateEntity<Language>();
            data.CopyTo(language);
            ValidationResult result = language.ValidateForCheckin();
            if(!result.IsValid)
            {
                var errors = new ValidationStringifier(result);
                // All validation failures are folded into a single message string; no status code
                // is set on this path.
                return new ExtendedResRep {Errors = new[] {errors.Message}};
            }
            // Converting to XML lets JSON input share the import path of the uploaded XML files.
            System.Xml.XmlDocument langXml = data.ToXml();
            string[] errors2 = new string[0];
            LanguageService languageService = IoC.Container.Resolve<LanguageService>();
            LanguageImportResult importResult = languageService.ImportLanguage(langXml);
            if(importResult == LanguageImportResult.LanguageHasMissingLabels)
            {
                SetStatusCode(HttpStatusCode.BadRequest);
                errors2 = new[] { LanguageValidationLabels.LanguageHasMissingLabels.ToString() };
                Logger.Warn(this, "Failed to save language from xml data (converted from json), language name: [{0}]. Language has missing labels, it is not complete.", data.LanguageName.Value);
                return new ExtendedResRep(new ResRep.LanguageResource(new LanguageLanguageNameResourceURI(data.LanguageName.Value))) { Errors = errors2 };
            }
            if(importResult == LanguageImportResult.LabelHasEmptyText)
            {
                SetStatusCode(HttpStatusCode.BadRequest);
                errors2 = new[] { LanguageValidationLabels.NoEmptyTextIsAllowed.ToString() };
                Logger.Warn(this, "Failed to save language from xml data (converted from json), language name: [{0}]. There were empty labels in the language.", data.LanguageName.Value);
                return new ExtendedResRep(new ResRep.LanguageResource(new LanguageLanguageNameResourceURI(data.LanguageName.Value))) { Errors = errors2 };
            }
            if(importResult != LanguageImportResult.Valid)
            {
                SetStatusCode(HttpStatusCode.BadRequest);
                // Here the result name is appended directly to the generic label, with no
                // separator.
                errors2 = new[] { LanguageValidationLabels.FailedToCreateLanguage.ToString() + importResult.ToString() };
                Logger.Warn(this, "Failed to import language from xml data (converted from json), language name: [{0}]. Returned status: [{1}]", data.LanguageName, importResult.ToString());
            }
            else
            {
                SetStatusCode(HttpStatusCode.Created);
            }
            // The returned resource's URI uses the name that CopyTo set on the entity. It is built
            // on failure too, with Errors then holding the message.
            return new ExtendedResRep(new ResRep.LanguageResource(new LanguageLanguageNameResourceURI(language.Name))) { Errors = errors2 };
        }

        /// <summary>
        /// Reads the first uploaded file as JSON, deserializes it into a LanguageResource and hands
        /// it to PostHandlerJson, so it behaves like a JSON body.
        /// </summary>
        private object PostFileHandlerJson()
        {
            if(HttpContext.Current.Request.Files.Count == 0)
            {
                SetStatusCode(HttpStatusCode.BadRequest);
                return new ExtendedResRep(this.GetEmptyResource()) {Errors = new[] {LanguageValidationLabels.NoFileSentWithRequest.ToString()}, ExtendingObject = HttpStatusCode};
            }
            string files = HttpContext.Current.Request.Files.Keys[0];
            var postedFile = HttpContext.Current.Request.Files[files];
            string langJson = (new StreamReader(postedFile.InputStream)).ReadToEnd();
            var languageResource = (ResRep.LanguageResource)Json.JsonConvert.DeserializeObject(langJson, typeof(ResRep.LanguageResource));
            return this.PostHandlerJson(languageResource);
        }
        
        /// <summary>
        /// The target language is resolved from the URI first. A deleted-language URI only clears
        /// the Deleted flag and saves, ignoring the body. Otherwise the body is copied onto the
        /// entity, the entity is saved, and the labels are merged in.
        /// </summary>
        private object PutHandlerJson(ResRep.LanguageResource data)
        {
            var result = ResRep.LanguageResource.GetActualResourceFromRequestedResource(this.RequestedResource);
            if(result.Errors.Length > 0)
                return result;
            var resource = (result.Resource as ResRep.LanguageResource);
            // Deleted language special case. Undelete language.
            if(ResRep.LanguageResource.IsRequestedResourceUriForDeletedResource(this.RequestedResource))
            {
                resource.RepresentedEntity.Deleted = false;
                return this.DefaultSaveOrUpdateHandler(resource.RepresentedEntity);
            }

            // Normal update to language by each label
            data.CopyTo(resource.RepresentedEntity);
            string[] errors = new string[0];

            // Labels are imported only when DefaultSaveOrUpdateHandler returns null.
            object response = this.DefaultSaveOrUpdateHandler(resource.RepresentedEntity);

            #region Import labels to language
            if(response == null)
            {
                System.Xml.XmlDocument langXml = data.ToXml();
                // The body goes JSON to XML to Language, so labels are parsed the same way as
                // imports; a null conversion gives 400 with FailedToSaveLanguage.
                Language impLang = LanguageService.ConvertXmlToLanguage(langXml);
                if(impLang == null)
                {
                    SetStatusCode(HttpStatusCode.BadRequest);
                    errors = new[] { LanguageValidationLabels.FailedToSaveLanguage.ToString() };
                    Logger.Warn(this, "Failed to import language from xml data (converted from json), language name: [{0}].", data.LanguageName);
                    return new ExtendedResRep(new ResRep.LanguageResource(new LanguageLanguageNameResourceURI(data.LanguageName.Value))) { Errors = errors };
                }
                // A non-null result from ValidateLanguageLabels stops the merge before any label
                // is written.
                ExtendedResRep validationResult = this.ValidateLanguageLabels(impLang);
                if(validationResult != null)
                    return validationResult;
                var uow = IoC.Container.Resolve<IUnitOfWork>();
                // All label writes share one transaction that is committed only after the loop, so
                // an exception inside the loop skips the commit.
                using(var transaction = uow.BeginTransaction())
                {
                    var repo = IoC.Container.Resolve<StoredLanguageLabelRepository>();
                    foreach(var impLabel in impLang.Labels)
                    {
                        // Labels are matched by Guid within this language. A match has its value
                        // overwritten and a miss becomes a new stored label. Stored labels missing
                        // from the body are left as they are.
                        var lblFound = repo.GetLabel(resource.RepresentedEntity, impLabel.Guid);
                        if(lblFound == null)
                        {
                            // The new label instance comes from the container and is linked to the
                            // language before being added.
                            var newLabel = IoC.Container.Resolve<StoredLanguageLabel>();
                            newLabel.Language = resource.RepresentedEntity;
                            newLabel.Guid = impLabel.Guid;
                            newLabel.Value = impLabel.Value;
                            repo.Add(newLabel);
                        }
                        else
                        {
                            lblFound.Value = impLabel.Value;
                        }
                    }
                    transaction.Commit();
                }
            }
            #endregion

            // On the success path Errors is still the empty array, and the resource is addressed
            // by the name from the body.
            return new ExtendedResRep( new ResRep.LanguageResource(new LanguageLanguageNameResourceURI(data.LanguageName.Value))) {Errors = errors};
        }

        private ExtendedResRep ValidateLanguageLabels(Language language)
        {
            return null;
        }
    }
}
