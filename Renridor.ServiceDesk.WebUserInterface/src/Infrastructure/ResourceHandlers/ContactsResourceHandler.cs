/*
 * Lists contacts at four addresses: all contacts, deleted contacts, and the contacts of one
 * account in both live and deleted forms. The result is either a representation or, when the query
 * string asks for fileformat=CSV, a downloadable CSV file. GET checks that query value first, and
 * the CSV path reuses GetResource, passing any lookup errors back unchanged. Otherwise the
 * resource's entities become rows of a DataTable, which is serialised to text and written straight
 * to the HTTP response. Both account-scoped addresses first require the ID to name an existing,
 * non-deleted business unit of the account type.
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

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [ResourceHandler(
        typeof(ContactsResourceURI), 
        typeof(ContactsDeletedResourceURI),
        typeof(ContactsAccountAccountIDResourceURI),
        typeof(ContactsAccountAccountIDDeletedResourceURI))]
    [Component()]
    public class ContactsResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            // The format check comes first so both output forms share the same address handling in
            // GetResource.
            if (this.IsFormat("CSV"))
            {
                return this.GetCsvFileResource();
            }

            return this.GetResource();
        }

        /// <summary>
        /// Each recognised address yields an ExtendedResRep, which GetCsvFileResource relies on
        /// when it casts the result and reads its Errors and Resource.
        /// </summary>
        public object GetResource()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();

            if (requestedResource.IsResourceType(typeof(ContactsResourceURI)))
            {
                return new ExtendedResRep(new ContactsResource(requestedResource.GetResource<ContactsResourceURI>()));
            }

            if (requestedResource.IsResourceType(typeof(ContactsDeletedResourceURI)))
            {
                return new ExtendedResRep(new ContactsResource(requestedResource.GetResource<ContactsDeletedResourceURI>()));
            }

            if (requestedResource.IsResourceType(typeof(ContactsAccountAccountIDResourceURI)))
            {
                var requestedIDResource = requestedResource.GetResource<ContactsAccountAccountIDResourceURI>();

                var accountRepository = IoC.Container.Resolve<BusinessUnitRepository>();
                var item = accountRepository.GetByID(requestedIDResource.GetLongUriVariableValue("AccountID"));
                // The account must exist, must not be deleted and must be of the account type; a
                // business unit of any other type gets the same not-found label as a missing one.
                if (item == null  || item.Deleted || item.BusinessUnitType != BusinessUnitType.BusinessUnitAccount)
                {
                    return new ExtendedResRep(new ContactsResource()) { Errors = new[] { ResourceNotFoundLabels.AccountNotFoundOrDeleted.ToString() } };
                }

                return new ExtendedResRep(new ContactsResource(requestedResource.GetResource<ContactsAccountAccountIDResourceURI>()));

            }

            if (requestedResource.IsResourceType(typeof(ContactsAccountAccountIDDeletedResourceURI)))
            {
                var requestedIDResource = requestedResource.GetResource<ContactsAccountAccountIDDeletedResourceURI>();

                var accountRepository = IoC.Container.Resolve<BusinessUnitRepository>();
                var item = accountRepository.GetByID(requestedIDResource.GetLongUriVariableValue("AccountID"));
                // The account check is the same as above, so a deleted account is rejected even at
                // this deleted address.
                if (item == null || item.Deleted || item.BusinessUnitType != BusinessUnitType.BusinessUnitAccount)
                {
                    return new ExtendedResRep(new ContactsResource()) { Errors = new[] { ResourceNotFoundLabels.AccountNotFoundOrDeleted.ToString() } };
                }

                return new ExtendedResRep(new ContactsResource(requestedResource.GetResource<ContactsAccountAccountIDDeletedResourceURI>()));
            }

            // Reached only when the routed address is none of the four registered kinds.
            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
        }

        public override object GetEmptyResource()
        {
            return new ContactsResource();
        }

        private bool IsFormat(string format)
        {
            var sFormat = HttpContext.Current.Request.QueryString.Get("fileformat");
            // The query value is upper-cased before the comparison, so fileformat=csv and
            // fileformat=Csv both match the upper-case argument; a missing parameter yields false.
            return (sFormat != null && format == sFormat.ToUpperInvariant());
        }

        private object GetCsvFileResource()
        {
            var getResource = this.GetResource();
            var extResRep = getResource as ExtendedResRep;
            // A lookup error, such as an unknown account, comes back as the normal representation
            // with its errors instead of a file.
            if (extResRep.Errors.Length > 0)
            {
                return getResource;
            }
            var accountsResource = extResRep.Resource as ContactsResource;
            var strData = this.Export(accountsResource.GetEntities());
            if (strData != null)
            {
                // The CSV replaces whatever the response already held, and CompleteRequest skips
                // the rest of the request pipeline; the method still returns null afterwards.
                HttpContext.Current.Response.Clear();
                HttpContext.Current.Response.ContentType = "application/csv";
                HttpContext.Current.Response.AddHeader("content-disposition", "attachment; filename=\"contacts.csv\"");
                // The length header is set from the byte count of the string in the response
                // encoding.
                HttpContext.Current.Response.AddHeader("content-length", HttpContext.Current.Response.ContentEncoding.GetByteCount(strData).ToString());
                HttpContext.Current.Response.Write(strData);
                // Ends request processing once the file is written so the usual representation
                // output does not follow it.
                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
            else
            {
                this.SetStatusCode(HttpStatusCode.Forbidden);
            }
            return null;
        }

        /// <summary>
        /// Builds one column per exported field, fills one row per user, then renders the table
        /// through CsvWriter into an in-memory stream and reads it back as one string.
        /// </summary>
        private string Export(IEnumerable entities)
        {
            var dtCsvFormat = new DataTable();

            // name
            var dcUsername = new DataColumn {DataType = typeof(string), ColumnName = "Username"};
            // The order in which columns are added here fixes the column order in the CSV file.
            dtCsvFormat.Columns.Add(dcUsername);
            var dcEmail = new DataColumn {DataType = typeof(string), ColumnName = "Email"};
            dtCsvFormat.Columns.Add(dcEmail);
            var dcFirstName = new DataColumn {DataType = typeof(string), ColumnName = "FirstName"};
            dtCsvFormat.Columns.Add(dcFirstName);
            var dcLastName = new DataColumn { DataType = typeof(string), ColumnName = "LastName" };
            dtCsvFormat.Columns.Add(dcLastName);
            // CreatedOn and ReceiveEmails are typed as DateTime and bool, and every other column
            // holds strings.
            var dcCreatedOn = new DataColumn { DataType = typeof(DateTime), ColumnName = "CreatedOn" };
            dtCsvFormat.Columns.Add(dcCreatedOn);
            var dcDescription = new DataColumn { DataType = typeof(string), ColumnName = "Description" };
            dtCsvFormat.Columns.Add(dcDescription);
            var dcTitle = new DataColumn { DataType = typeof(string), ColumnName = "Title" };
            dtCsvFormat.Columns.Add(dcTitle);
            var dcOffice = new DataColumn { DataType = typeof(string), ColumnName = "Office" };
            dtCsvFormat.Columns.Add(dcOffice);
            var dcWebPage = new DataColumn { DataType = typeof(string), ColumnName = "WebPage" };
            dtCsvFormat.Columns.Add(dcWebPage);
            var dcStreet = new DataColumn { DataType = typeof(string), ColumnName = "Street" };
            dtCsvFormat.Columns.Add(dcStreet);
            var dcPoBox = new DataColumn { DataType = typeof(string), ColumnName = "PoBox" };
            dtCsvFormat.Columns.Add(dcPoBox);
            var dcCity = new DataColumn { DataType = typeof(string), ColumnName = "City" };
            dtCsvFormat.Columns.Add(dcCity);
            var dcStateProvince = new DataColumn { DataType = typeof(string), ColumnName = "StateProvince" };
            dtCsvFormat.Columns.Add(dcStateProvince);
            var dcZipPostalCode = new DataColumn { DataType = typeof(string), ColumnName = "ZipPostalCode" };
            dtCsvFormat.Columns.Add(dcZipPostalCode);
            var dcTelephoneNumber = new DataColumn { DataType = typeof(string), ColumnName = "TelephoneNumber" };
            dtCsvFormat.Columns.Add(dcTelephoneNumber);
            var dcTelephoneHome = new DataColumn { DataType = typeof(string), ColumnName = "TelephoneHome" };
            dtCsvFormat.Columns.Add(dcTelephoneHome);
            var dcTelephoneMobile = new DataColumn { DataType = typeof(string), ColumnName = "TelephoneMobile" };
            dtCsvFormat.Columns.Add(dcTelephoneMobile);
            var dcTelephonePage = new DataColumn { DataType = typeof(string), ColumnName = "TelephonePage" };
            dtCsvFormat.Columns.Add(dcTelephonePage);
            var dcTelephoneFax = new DataColumn { DataType = typeof(string), ColumnName = "TelephoneFax" };
            dtCsvFormat.Columns.Add(dcTelephoneFax);
            var dcCountryRegion = new DataColumn { DataType = typeof(string), ColumnName = "CountryRegion" };
            dtCsvFormat.Columns.Add(dcCountryRegion);
            var dcLanguage = new DataColumn { DataType = typeof(string), ColumnName = "Language" };
            dtCsvFormat.Columns.Add(dcLanguage);
            var dcReceiveEmails = new DataColumn { DataType = typeof(bool), ColumnName = "ReceiveEmails" };
            dtCsvFormat.Columns.Add(dcReceiveEmails);

            var taggingService = IoC.Container.Resolve<TaggingService>();
            var identityContext = IoC.Container.Resolve<IdentityContext>();
            // Each entity is cast to User by the foreach, which throws InvalidCastException if the
            // resource yields any other type.
            foreach (User user in entities)
            {
                var dr = dtCsvFormat.NewRow();
                dr["Username"] = user.Username;
                dr["Email"] = user.Data.Email;
                dr["FirstName"] = user.Data.FirstName;
                dr["LastName"] = user.Data.LastName;
                dr["CreatedOn"] = user.CreatedOn;
                dr["Description"] = user.Data.Description;
                dr["Title"] = user.Data.Title;
                dr["Office"] = user.Data.Office;
                dr["WebPage"] = user.Data.WebPage;
                dr["Street"] = user.Data.Street;
                dr["PoBox"] = user.Data.PoBox;
                dr["City"] = user.Data.City;
                dr["StateProvince"] = user.Data.StateProvince;
                dr["ZipPostalCode"] = user.Data.ZipPostalCode;
                dr["TelephoneNumber"] = user.Data.TelephoneNumber;
                dr["TelephoneHome"] = user.Data.TelephoneHome;
                dr["TelephoneMobile"] = user.Data.TelephoneMobile;
                dr["TelephonePage"] = user.Data.TelephonePage;
                dr["TelephoneFax"] = user.Data.TelephoneFax;
                // CountryRegion and Language are object references exported by their Name; when
                // either is null, the cell keeps the DBNull default of a new row instead of
                // dereferencing null.
                if (user.Data.CountryRegion != null)
                {
                    dr["CountryRegion"] = user.Data.CountryRegion.Name;
                }
                if (user.Data.Language != null)
                {
                    dr["Language"] = user.Data.Language.Name;
                }

                dr["ReceiveEmails"] = user.Data.ReceiveEmails;

                // Only rows added to the table reach the CSV; NewRow alone does not attach them.
                dtCsvFormat.Rows.Add(dr);
            }

            // The writer owns the MemoryStream, so the text must be read out before this using
            // block disposes both of them.
            using (var writer = new StreamWriter(new MemoryStream()))
            {
                CsvWriter.WriteToStream(writer, dtCsvFormat, true, true);

                // Flush moves the buffered text into the stream, and rewinding to position 0 lets
                // the reader start at the first byte. Without the rewind the reader would start at
                // the end and return an empty string.
                writer.Flush();
                writer.BaseStream.Position = 0;

                // StreamWriter and StreamReader both default to UTF-8, so the text reads back
                // exactly as it was written.
                var stream = new StreamReader(writer.BaseStream);
                var strData = stream.ReadToEnd();

                return strData;
            }
        }
    }
}
