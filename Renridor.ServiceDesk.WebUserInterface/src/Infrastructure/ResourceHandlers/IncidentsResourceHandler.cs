/*
 * Answers GET for incident lists under six URI kinds: all incidents, incidents by account and
 * incidents by team, each with a deleted variant. Normally it returns an ExtendedResRep wrapping
 * an IncidentsResource built from the matched URI. When the query string asks for fileformat CSV,
 * the same resource's entities are flattened into a DataTable and written out as CSV text. That
 * text is sent directly on the HTTP response as an incidents.csv download, the request is
 * completed, and null is returned.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Net;
using Renridor.ServiceDesk.Automation.Tagging;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Csv;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using HttpContext = System.Web.HttpContext;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// The incidents resource handler.
    /// </summary>
    [ResourceHandler(typeof(IncidentsResourceURI), typeof(IncidentsDeletedResourceURI), typeof(IncidentsAccountAccountIDResourceURI), typeof(IncidentsAccountAccountIDDeletedResourceURI), typeof(IncidentsTeamTeamIDResourceURI), typeof(IncidentsTeamTeamIDDeletedResourceURI))]
    [Component]
    public class IncidentsResourceHandler : ResourceHandlerBase
    {
        #region Response methods

        /// <summary>
        /// The response methods.
        /// </summary>
        [ResourceGetHandler]
        public object GetHandler()
        {
            // Checked first, so any of the six URI kinds can be exported by adding the query
            // value.
            if (IsFormat("CSV"))
            {
                return GetCsvFileResource();
            }
            else
            {
                return GetResource();
            }
        }

        #endregion

        #region Abstract overrides

        /// <summary>
        /// The get empty resource.
        /// </summary>
        /// <returns>
        /// The empty resource.
        /// </returns>
        public override object GetEmptyResource()
        {
            return new IncidentsResource();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Tests the six URI types one by one and wraps the first match. The typed GetResource call
        /// selects the IncidentsResource constructor overload for that URI kind. A request that
        /// matches none of them throws ApplicationException.
        /// </summary>
        private object GetResource()
        {
            if (RequestedResource.IsResourceType(typeof(IncidentsResourceURI)))
                return new ExtendedResRep(new IncidentsResource(RequestedResource.GetResource<IncidentsResourceURI>()));

            if (RequestedResource.IsResourceType(typeof(IncidentsDeletedResourceURI)))
                return new ExtendedResRep(new IncidentsResource(RequestedResource.GetResource<IncidentsDeletedResourceURI>()));

            if (RequestedResource.IsResourceType(typeof(IncidentsTeamTeamIDResourceURI)))
                return new ExtendedResRep(new IncidentsResource(RequestedResource.GetResource<IncidentsTeamTeamIDResourceURI>()));

            if (RequestedResource.IsResourceType(typeof(IncidentsTeamTeamIDDeletedResourceURI)))
                return new ExtendedResRep(new IncidentsResource(RequestedResource.GetResource<IncidentsTeamTeamIDDeletedResourceURI>()));


            if (RequestedResource.IsResourceType(typeof(IncidentsAccountAccountIDResourceURI)))
                return new ExtendedResRep(new IncidentsResource(RequestedResource.GetResource<IncidentsAccountAccountIDResourceURI>()));

            if (RequestedResource.IsResourceType(typeof(IncidentsAccountAccountIDDeletedResourceURI)))
                return new ExtendedResRep(new IncidentsResource(RequestedResource.GetResource<IncidentsAccountAccountIDDeletedResourceURI>()));

            throw new ApplicationException("Cannot finder proper resource initializer for type: " + RequestedResource.Resource);
        }


        /// <summary>
        /// The query value is upper-cased before the comparison, so fileformat=csv and
        /// fileformat=Csv both match "CSV". A missing value gives null, and the method returns
        /// false.
        /// </summary>
        private bool IsFormat(string format)
        {
            var fileFormat = HttpContext.Current.Request.QueryString.Get("fileformat");
            return fileFormat != null && format == fileFormat.ToUpperInvariant();
        }

        private object GetCsvFileResource()
        {
            // Reuses the normal GET path, so the CSV holds the same incidents the list resource
            // would show. If that path produced errors, they are returned as usual instead of a
            // file.
            var result = GetResource() as ExtendedResRep;
            if (result.Errors.Length > 0)
                return result;

            // The IncidentsResource inside the wrapper supplies the entities, so the export covers
            // exactly the incidents that resource selected for the URI.
            var csv = Export((result.Resource as IncidentsResource).GetEntities());
            if (csv != null)
            {
                HttpContext.Current.Response.Clear();
                HttpContext.Current.Response.ContentType = "application/csv";
                HttpContext.Current.Response.AddHeader("content-disposition", "attachment; filename=\"incidents.csv\"");
                // The length is counted in the response's content encoding, the same encoding
                // Write uses for the text.
                HttpContext.Current.Response.AddHeader("content-length", HttpContext.Current.Response.ContentEncoding.GetByteCount(csv).ToString());
                HttpContext.Current.Response.Write(csv);
                // CompleteRequest skips the remaining pipeline events, so the file just written
                // stands as the whole response.
                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
            else
            {
                SetStatusCode(HttpStatusCode.Forbidden);
            }

            return null;
        }


        /// <summary>
        /// Builds one string, long or DateTime column per exported field, in the order they appear
        /// in the CSV, then adds one row per incident. Reference fields such as Contact, User,
        /// Account or Service hold the related object's Name and stay empty when the reference is
        /// null. Each item is cast to Incident, so the sequence must contain only incidents.
        /// </summary>
        private string Export(IEnumerable entities)
        {
            DataTable csvTable = new DataTable();
            DataColumn column;
            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "Title";
            csvTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "Contact";
            csvTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "User";
            csvTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "Status";
            csvTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = typeof(long);
            column.ColumnName = "Priority";
            csvTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = typeof(DateTime);
            column.ColumnName = "CreatedOn";
            csvTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = typeof(DateTime);
            column.ColumnName = "ModifiedOn";
            csvTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "Account";
            csvTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "Service";
            csvTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "ServiceLevel";
            csvTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "ServiceLevelAgreement";
            csvTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "Origin";
            csvTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "ClosureClassification";
            csvTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "Conversation";
            csvTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "Category";
            csvTable.Columns.Add(column);


            var taggingService = IoC.Container.Resolve<TaggingService>();
            var identityContext = IoC.Container.Resolve<IdentityContext>();

            foreach (Incident incident in entities)
            {
                DataRow row = csvTable.NewRow();
                row["Title"] = incident.Data.Title;
                if (incident.Data.Contact != null)
                    row["Contact"] = incident.Data.Contact.Name;
                if (incident.Data.User != null)
                    row["User"] = incident.Data.User.Name;
                // Status and Priority are stored as their numeric values, not as names.
                row["Status"] = (long)incident.Data.Status;
                row["Priority"] = (long) incident.Data.Priority;

                if (incident.Data.Account != null)
                    row["Account"] = incident.Data.Account.Name;
                if (incident.Data.Service != null)
                    row["Service"] = incident.Data.Service.Name;                
                if (incident.Data.ServiceLevel != null)
                    row["ServiceLevel"] = incident.Data.ServiceLevel.Name;
                if (incident.Data.ServiceLevelAgreement != null)
                    row["ServiceLevelAgreement"] = incident.Data.ServiceLevelAgreement.Name;
                if (incident.Data.Origin != null)
                    row["Origin"] = incident.Data.Origin.Name;
                if (incident.Data.ClosureClassification != null)
                    row["ClosureClassification"] = incident.Data.ClosureClassification.Name;
                
                // The two timestamps come from the incident itself, not from its Data.
                row["ModifiedOn"] = incident.ModifiedOn;
                row["CreatedOn"] = incident.CreatedOn;
                row["Conversation"] = incident.Data.Conversation;
                csvTable.Rows.Add(row);                
            }

            // The CSV is written into an in-memory stream. The stream is flushed so every buffered
            // character reaches it, rewound to the start and read back as one string.
            using (StreamWriter writer = new StreamWriter(new MemoryStream()))
            {
                CsvWriter.WriteToStream(writer, csvTable, true, true);                
                writer.Flush();
                writer.BaseStream.Position = 0;
                return new StreamReader(writer.BaseStream).ReadToEnd();
            }
        }

        #endregion
    }
}
