/*
 * Serves a signed-in user's personal preference records as JSON documents kept in a
 * personpreference subfolder of the instance data folder. GET, PUT and POST each resolve the
 * current request and the authenticated user from the IoC container and build their own
 * PFileSystemStorage over that folder. They refuse, by returning null, when the MyID in the URI,
 * the Data.PersonID inside a document, or the owner of a stored document differs from the user's
 * ID. GetPersonPreferenceFromAllDocuments scans every stored document to find a user's newest one,
 * which GET uses when the requested ID is 0, and IsOwnedBy is the shared ownership test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Web;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.PFileSystemStorage;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Net;
using System.IO;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// Bound to four URI shapes, and each handler below branches on the shape the request matched.
    /// A shape that a handler does not branch on gets null, or for POST an empty Created response.
    /// </summary>
    [Component]
    [ResourceHandler(typeof(PersonpreferenceResourceURI), typeof(PersonpreferenceIDResourceURI), typeof(PersonpreferenceIPersonMyIDResourceURI), typeof(PersonpreferenceIDIPersonMyIDResourceURI))]
    public class PersonpreferenceResourceHandler : ResourceHandlerBase
    {

        /// <summary>
        /// Returns the raw JSON of the user's most recently created preference document and passes
        /// its _doc ID out through resultPersonPreferenceID; both are null when nothing matches or
        /// any step throws. A null storage argument makes it open the same personpreference folder
        /// the handlers use. The scan keeps the document whose Created time, parsed with the
        /// invariant culture and converted to UTC, compares as Later than the best so far. For
        /// example, matches created at 09:00, 11:00 and 10:00 yield the 11:00 one.
        /// </summary>
        public static String GetPersonPreferenceFromAllDocuments(PFileSystemStorage renridorFileSystemStorage, String myID, out String resultPersonPreferenceID)
        {
            try
            {
                if (renridorFileSystemStorage == null)
                {
                    IGatherInstanceInfo GatherInstanceInfo1 = IoC.Container.Resolve<IGatherInstanceInfo>();
                    String DataFolder1 = GatherInstanceInfo1.DataFolder;
                    // DataFolder is concatenated directly, so it must already end with a path
                    // separator for personpreference to land inside it.
                    String DataPreferenceStoragePath1 = DataFolder1 + "personpreference\\";
                    renridorFileSystemStorage = new PFileSystemStorage(DataPreferenceStoragePath1);
                }
                List<String> personpreferenceList = renridorFileSystemStorage.Gets();

                String resultJSON = null;
                DateTime resultDateTime = DateTime.MinValue;
                String resultID = null;
                foreach (String personpreferenceJSONStr in personpreferenceList)
                {
                    // A document that is not a JSON object, lacks Data, or has an unparsable
                    // Created throws here or below, and the catch then makes the whole lookup
                    // return null even if earlier documents matched.
                    JObject personpreferenceObj = (JObject)JsonConvert.DeserializeObject(personpreferenceJSONStr);

                    JObject dataObject = personpreferenceObj.Value<JObject>("Data");
                    String foundPersonID = dataObject.Value<String>("PersonID");
                    // Ordinal string comparison, so the ID must match Data.PersonID exactly,
                    // including case and formatting.
                    if (myID == foundPersonID)
                    {
                        String foundPersonPreferenceID = personpreferenceObj.Value<String>("_doc");

                        DateTime foundCreatedDateTime = new DateTime(DateTime.MinValue.Ticks);
                        String foundCreatedStr = personpreferenceObj.Value<String>("Created");
                        foundCreatedDateTime = DateTime.Parse(foundCreatedStr, CultureInfo.InvariantCulture);
                        // Converting to UTC puts Created strings written with different offsets on
                        // one timeline before they are compared.
                        foundCreatedDateTime = foundCreatedDateTime.ToUniversalTime();

                        // The first match is taken unconditionally, and later matches replace it
                        // only when they are newer.
                        if (resultJSON != null)
                        {
                            DateComparisonResult comparisonResult = (DateComparisonResult)foundCreatedDateTime.CompareTo(resultDateTime);
                            if (comparisonResult == DateComparisonResult.Later)
                            {
                                resultJSON = personpreferenceJSONStr;
                                resultID = foundPersonPreferenceID;
                                resultDateTime = foundCreatedDateTime;
                            }
                        }
                        else
                        {
                            resultJSON = personpreferenceJSONStr;
                            resultID = foundPersonPreferenceID;
                            resultDateTime = foundCreatedDateTime;
                        }
                    }

                }
                resultPersonPreferenceID = resultID;
                return resultJSON;
            }
            catch
            {
            }
            // Reached only from the catch, so a failure reports no ID as well as no JSON.
            resultPersonPreferenceID = null;
            return null;
        }


        /// <summary>
        /// Handles GET. For the ID-plus-MyID shape it first requires the URI's MyID to equal the
        /// authenticated user's ID, and it then treats ID 0 as the user's newest preference. For
        /// example, ID "0" runs the full scan and ID "42" reads document 42 directly. A non-numeric
        /// ID such as "abc" makes Convert.ToInt64 throw, the exception is swallowed, and the direct
        /// read still happens. A direct read is returned only if IsOwnedBy confirms the stored
        /// document belongs to the user, and the plain collection URI returns null.
        /// </summary>
        [ResourceJsonHandler]
        [ResourceGetHandler]
        public new Object GetHandler()
        {
            RequestedResource ResReq = IoC.Container.Resolve<RequestedResource>();
            if (ResReq.IsResourceType(typeof(PersonpreferenceIDIPersonMyIDResourceURI)))
            {
                PersonpreferenceIDIPersonMyIDResourceURI PersonpreferenceIDIPersonMyIDResourceURI1 = ResReq.GetResource<PersonpreferenceIDIPersonMyIDResourceURI>();
                String PersonpreferenceID = PersonpreferenceIDIPersonMyIDResourceURI1.GetUriVariableValue("ID");
                String MyID1 = PersonpreferenceIDIPersonMyIDResourceURI1.GetUriVariableValue("MyID");

                IdentityContext IdentityContext1 = IoC.Container.Resolve<IdentityContext>();
                String myID = IdentityContext1.AuthenticatedUser.ID.ToString();
                if (MyID1 != myID)
                {
                    return null;
                }

                IGatherInstanceInfo GatherInstanceInfo1 = IoC.Container.Resolve<IGatherInstanceInfo>();
                String DataFolder1 = GatherInstanceInfo1.DataFolder;
                String DataPreferenceStoragePath1 = DataFolder1 + "personpreference\\";
                PFileSystemStorage renridorFileSystemStorage = new PFileSystemStorage(DataPreferenceStoragePath1);

                try
                {
                    // If the scan for ID 0 finds nothing, control falls through and document "0"
                    // is read directly like any other ID.
                    Int64 id = Convert.ToInt64(PersonpreferenceID);
                    if(id == 0)
                    {
                        String resultItemSorage;
                        // This result needs no ownership check, because the scan only returns
                        // documents whose Data.PersonID equals MyID1, which was already shown to
                        // equal the user's ID.
                        String resultJSON = GetPersonPreferenceFromAllDocuments(renridorFileSystemStorage, MyID1, out resultItemSorage);
                        if (resultJSON != null)
                        {
                            return resultJSON;
                        }
                    }
                }
                catch
                {
                }
                String storedJSON = renridorFileSystemStorage.Get(PersonpreferenceID);
                // IsOwnedBy also returns false for a missing document, so an unknown ID and
                // another user's document both yield null.
                if (!IsOwnedBy(storedJSON, myID))
                {
                    return null;
                }
                return storedJSON;

            }
            else if (ResReq.IsResourceType(typeof(PersonpreferenceIDResourceURI)))
            {
                PersonpreferenceIDResourceURI PersonpreferenceIDResourceURI1 = ResReq.GetResource<PersonpreferenceIDResourceURI>();
                // This shape carries no MyID, so the stored document's owner is the only check.
                String personpreferenceID = PersonpreferenceIDResourceURI1.GetUriVariableValue("ID");

                    IGatherInstanceInfo GatherInstanceInfo1 = IoC.Container.Resolve<IGatherInstanceInfo>();
                    String DataFolder1 = GatherInstanceInfo1.DataFolder;
                    String DataPreferenceStoragePath1 = DataFolder1 + "personpreference\\";
                    PFileSystemStorage renridorFileSystemStorage = new PFileSystemStorage(DataPreferenceStoragePath1);
                IdentityContext IdentityContext1 = IoC.Container.Resolve<IdentityContext>();
                String myID = IdentityContext1.AuthenticatedUser.ID.ToString();
                var result = renridorFileSystemStorage.Get(personpreferenceID);
                if (!IsOwnedBy(result, myID))
                {
                    return null;
                }
                return result;
            }
            else if (ResReq.IsResourceType(typeof(PersonpreferenceResourceURI)))
            {
            }
            return null;
        }

        /// <summary>
        /// Handles PUT, and only for the ID-plus-MyID shape. Before writing, three values must all
        /// be the authenticated user: the URI's MyID, the body's Data.PersonID and, when the body
        /// names an existing document through _doc, that document's owner. The body is then stored
        /// unchanged and the storage result is returned.
        /// </summary>
        [ResourcePutHandler]
        [ResourceJsonHandler]
        public new Object PutHandler(string data)
        {
            RequestedResource ResReq = IoC.Container.Resolve<RequestedResource>();

            if (ResReq.IsResourceType(typeof(PersonpreferenceIDIPersonMyIDResourceURI)))
            {
                IGatherInstanceInfo GatherInstanceInfo1 = IoC.Container.Resolve<IGatherInstanceInfo>();
                String DataFolder1 = GatherInstanceInfo1.DataFolder;
                String DataPreferenceStoragePath1 = DataFolder1 + "personpreference\\";
                PFileSystemStorage renridorFileSystemStorage = new PFileSystemStorage(DataPreferenceStoragePath1);

                JObject personpreferenceJSONObj = (JObject)JsonConvert.DeserializeObject(data);

                IdentityContext IdentityContext1 = IoC.Container.Resolve<IdentityContext>();
                String myID = IdentityContext1.AuthenticatedUser.ID.ToString();
                PersonpreferenceIDIPersonMyIDResourceURI PersonpreferenceIDIPersonMyIDResourceURI1 = ResReq.GetResource<PersonpreferenceIDIPersonMyIDResourceURI>();
                String MyID1 = PersonpreferenceIDIPersonMyIDResourceURI1.GetUriVariableValue("MyID");
                if (MyID1 != myID)
                {
                    return null;
                }

                JObject dataObject = personpreferenceJSONObj.Value<JObject>("Data");
                String foundPersonID = dataObject.Value<String>("PersonID");
                if (foundPersonID != myID)
                {
                    return null;
                }

                String personpreferenceID = personpreferenceJSONObj.Value<String>("_doc");

                if (personpreferenceID != null)
                {
                    String existingJSON = renridorFileSystemStorage.Get(personpreferenceID);
                    // A null read means a new document, which is allowed; without the null test
                    // IsOwnedBy would reject it, because it returns false for null.
                    if (existingJSON != null && !IsOwnedBy(existingJSON, myID))
                    {
                        return null;
                    }
                }

                // The document ID comes from the body's _doc field, not from the URI's ID
                // variable.
                String result = renridorFileSystemStorage.Put(personpreferenceID, data);
                return result;
            }
            return null;
        }
        /// <summary>
        /// Handles POST. Under the MyID shape, the URI's MyID and the body's Data.PersonID must
        /// both equal the user's ID. Under the plain collection URI, only the body's Data.PersonID
        /// is checked, through IsOwnedBy, which also rejects unparsable bodies. Either branch
        /// returns whatever storage Post returns.
        /// </summary>
        [ResourceJsonHandler]
        [ResourcePostHandler]
        public new Object PostHandler(string data)
        {
            RequestedResource ResReq = IoC.Container.Resolve<RequestedResource>();
            if (ResReq.IsResourceType(typeof(PersonpreferenceIPersonMyIDResourceURI)))
            {
                IGatherInstanceInfo GatherInstanceInfo1 = IoC.Container.Resolve<IGatherInstanceInfo>();
                String DataFolder1 = GatherInstanceInfo1.DataFolder;
                String DataPreferenceStoragePath1 = DataFolder1 + "personpreference\\";
                PFileSystemStorage renridorFileSystemStorage = new PFileSystemStorage(DataPreferenceStoragePath1);

                JObject personpreferenceJSONObj = (JObject)JsonConvert.DeserializeObject(data);

                IdentityContext IdentityContext1 = IoC.Container.Resolve<IdentityContext>();
                String myID = IdentityContext1.AuthenticatedUser.ID.ToString();
                PersonpreferenceIPersonMyIDResourceURI PersonpreferenceIPersonMyIDResourceURI1 = ResReq.GetResource<PersonpreferenceIPersonMyIDResourceURI>();
                String MyID1 = PersonpreferenceIPersonMyIDResourceURI1.GetUriVariableValue("MyID");
                if (MyID1 != myID)
                {
                    return null;
                }

                JObject dataObject = personpreferenceJSONObj.Value<JObject>("Data");
                String foundPersonID = dataObject.Value<String>("PersonID");
                if (foundPersonID != myID)
                {
                    return null;
                }


                return renridorFileSystemStorage.Post(data);
            }
            else if (ResReq.IsResourceType(typeof(PersonpreferenceResourceURI)))
            {
                IGatherInstanceInfo GatherInstanceInfo1 = IoC.Container.Resolve<IGatherInstanceInfo>();
                String DataFolder1 = GatherInstanceInfo1.DataFolder;
                String DataPreferenceStoragePath1 = DataFolder1 + "personpreference\\";
                PFileSystemStorage renridorFileSystemStorage = new PFileSystemStorage(DataPreferenceStoragePath1);

                IdentityContext IdentityContext1 = IoC.Container.Resolve<IdentityContext>();
                String myID = IdentityContext1.AuthenticatedUser.ID.ToString();
                if (!IsOwnedBy(data, myID))
                {
                    return null;
                }

                return renridorFileSystemStorage.Post(data);
            }

            // Only URI shapes that neither branch handled get here, and they answer 201 Created
            // with an empty representation without storing anything.
            SetStatusCode(HttpStatusCode.Created);

            return new ExtendedResRep(null);
        }
        public override Object GetEmptyResource()
        {
            return null;
        }
        private String[] ValidateReport(JObject jsonObject)
        {
            return null;
        }

        /// <summary>
        /// True only when the text parses as a JSON object whose Data.PersonID equals myID exactly.
        /// Null text, parse failures, a non-object root and a missing Data all give false.
        /// </summary>
        private static Boolean IsOwnedBy(String personpreferenceJSONStr, String myID)
        {
            if (personpreferenceJSONStr == null)
            {
                return false;
            }
            try
            {
                JObject personpreferenceObj = (JObject)JsonConvert.DeserializeObject(personpreferenceJSONStr);
                JObject dataObject = personpreferenceObj.Value<JObject>("Data");
                return dataObject != null && dataObject.Value<String>("PersonID") == myID;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Writes the UTF-8 bytes of value at the stream's current position. GetBytes never emits
        /// the byte-order mark, even though the encoding is created with it enabled.
        /// </summary>
        private void AddText(FileStream fs, String value)
        {
            byte[] info = new UTF8Encoding(true).GetBytes(value);
            fs.Write(info, 0, info.Length);
        }

    }
}
