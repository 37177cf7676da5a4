/*
 * Returns the user list for either of two URIs, as the normal resource representation or, when the
 * query string asks for fileformat=csv in any letter case, as a downloadable users.csv. The CSV
 * path reuses GetResource, so both outputs come from the same UsersResource. Export flattens each
 * User into a DataTable row and serializes the table through CsvWriter into an in-memory stream.
 * GetCsvFileResource then writes that text straight to the HTTP response and ends the request.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Net;
using System.Web;

using Renridor.ServiceDesk.Automation.Tagging;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Csv;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(typeof(UsersResourceURI), typeof(UsersDeletedResourceURI))]
    public class UsersResourceHandler : ResourceHandlerBase
    {
        /// <summary>
        /// The CSV check comes first; any other or missing fileformat value falls through to the
        /// ordinary representation.
        /// </summary>
        [ResourceGetHandler]
        public new Object GetHandler()
        {
            if (IsFormat("CSV"))
            {
                return GetCsvFileResource();
            }
            return GetResource();
        }

        public override object GetEmptyResource()
        {
            return new UsersResource();
        }

        /// <summary>
        /// Chooses the UsersResource constructor by URI type and wraps the result in
        /// ExtendedResRep. A request matching neither type throws ApplicationException rather than
        /// returning an empty result.
        /// </summary>
        private Object GetResource()
        {
            RequestedResource ResReq = IoC.Container.Resolve<RequestedResource>();

            if (ResReq.IsResourceType(typeof(UsersResourceURI)))
                return new ExtendedResRep(new UsersResource(ResReq.GetResource<UsersResourceURI>()));
            else if (ResReq.IsResourceType(typeof(UsersDeletedResourceURI)))
                return new ExtendedResRep(new UsersResource(ResReq.GetResource<UsersDeletedResourceURI>()));

            throw new ApplicationException("Cannot find proper initializer for resource: " + ResReq.Resource);
        }

        /// <summary>
        /// Only the query value is upper-cased, so format must be passed in upper case. With "CSV",
        /// the values csv, Csv and CSV all match, while an absent parameter does not.
        /// </summary>
        private bool IsFormat(String format)
        {
            String fileFormat = HttpContext.Current.Request.QueryString.Get("fileformat");
            return fileFormat != null && format == fileFormat.ToUpperInvariant();
        }

        /// <summary>
        /// Builds the resource first, and if it carries errors they are returned in the usual form
        /// instead of a file. Otherwise the CSV text is written directly to the response and null
        /// is returned, because the body has already been sent.
        /// </summary>
        private Object GetCsvFileResource()
        {
            ExtendedResRep resource = GetResource() as ExtendedResRep;

            if (resource.Errors.Length > 0)
                return resource;

            // The cast holds because GetResource either returns an ExtendedResRep wrapping a
            // UsersResource or throws.
            String fileData = Export((resource.Resource as UsersResource).GetEntities());
            if (fileData != null)
            {
                // Clear drops anything already buffered so that the file is the whole body.
                HttpContext.Current.Response.Clear();
                HttpContext.Current.Response.ContentType = "application/csv";
                HttpContext.Current.Response.AddHeader("content-disposition", "attachment; filename=\"users.csv\"");
                // The length is counted in the response's own content encoding, the one
                // Response.Write uses, so it matches the bytes sent. For example, a name
                // containing é is one character but two bytes under UTF-8.
                HttpContext.Current.Response.AddHeader("content-length", HttpContext.Current.Response.ContentEncoding.GetByteCount(fileData).ToString());
                HttpContext.Current.Response.Write(fileData);
                // CompleteRequest skips the remaining pipeline stages, so the framework does not
                // append its own serialized output after the file.
                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
            else
            {
                SetStatusCode(HttpStatusCode.Forbidden);
            }

            return null;
        }

        /// <summary>
        /// Columns are added in the order they appear in the CSV, 22 in all. CreatedOn is typed
        /// DateTime, ReceiveEmails is bool, and the rest are strings.
        /// </summary>
        private String Export(IEnumerable entities)
        {
            DataTable table = new DataTable();
            DataColumn column;

            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "Username";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "Email";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "FirstName";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "LastName";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(DateTime);
            column.ColumnName = "CreatedOn";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "Description";
            table.Columns.Add(column);

            // Contact information
            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "Title";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "Office";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "WebPage";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "Street";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "PoBox";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "City";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "StateProvince";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "ZipPostalCode";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "TelephoneNumber";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "TelephoneHome";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "TelephoneMobile";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "TelephonePage";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "TelephoneFax";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "CountryRegion";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(string);
            column.ColumnName = "Language";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = typeof(bool);
            column.ColumnName = "ReceiveEmails";
            table.Columns.Add(column);

            TaggingService taggingService1 = IoC.Container.Resolve<TaggingService>();
            IdentityContext identityContext1 = IoC.Container.Resolve<IdentityContext>();

            // The foreach casts each element to User, so an element of any other type throws
            // InvalidCastException.
            foreach (User entity in entities)
            {
                DataRow row = table.NewRow();
                row["Username"] = entity.Username;
                row["Email"] = entity.Data.Email;
                row["FirstName"] = entity.Data.FirstName;
                row["LastName"] = entity.Data.LastName;
                row["CreatedOn"] = entity.CreatedOn;
                row["Description"] = entity.Data.Description;

                // Contact information
                row["Title"] = entity.Data.Title;
                row["Office"] = entity.Data.Office;
                row["WebPage"] = entity.Data.WebPage;
                row["Street"] = entity.Data.Street;
                row["PoBox"] = entity.Data.PoBox;
                row["City"] = entity.Data.City;
                row["StateProvince"] = entity.Data.StateProvince;
                row["ZipPostalCode"] = entity.Data.ZipPostalCode;
                row["TelephoneNumber"] = entity.Data.TelephoneNumber;
                row["TelephoneHome"] = entity.Data.TelephoneHome;
                row["TelephoneMobile"] = entity.Data.TelephoneMobile;
                row["TelephonePage"] = entity.Data.TelephonePage;
                row["TelephoneFax"] = entity.Data.TelephoneFax;

                // CountryRegion and Language are objects, and only their Name is exported. A null
                // one leaves the cell unset, which DataTable stores as DBNull.
                if (entity.Data.CountryRegion != null)
                    row["CountryRegion"] = entity.Data.CountryRegion.Name;

                if (entity.Data.Language != null)
                    row["Language"] = entity.Data.Language.Name;

                row["ReceiveEmails"] = entity.Data.ReceiveEmails;

                table.Rows.Add(row);
            }

            // The MemoryStream is owned first by the writer and then by the reader, and disposing
            // the reader closes it.
            using (StreamWriter writer = new StreamWriter(new MemoryStream()))
            {
                CsvWriter.WriteToStream(writer, table, true, true);
                // Flush pushes the writer's buffered text into the MemoryStream, and rewinding to
                // 0 lets the reader see it from the start. Without either step, ReadToEnd would
                // return an empty or partial string.
                writer.Flush();
                writer.BaseStream.Position = 0;
                using (StreamReader reader = new StreamReader(writer.BaseStream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
