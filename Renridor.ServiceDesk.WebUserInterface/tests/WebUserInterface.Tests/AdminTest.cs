/*
 * Checks the help desk's admin web API end to end: languages, logs, dev tools, filters,
 * preferences, attachments, service level agreements, missing items, saved text and contact
 * import. Each test sends requests through the `Api`, `File` and `WebApplication.Send` helpers of
 * `AdminFixture`, using the `_shadow` path and `_cookies` it provides. Some tests also read the
 * desk's PostgreSQL database through `Database()` to see what was stored. `SettingsTest` is a
 * fixture of its own because it replaces the desk's URLs, after which the desk can be checked only
 * in its database.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Npgsql;
using NUnit.Framework;

namespace WebUserInterface.Tests
{
    /// <summary>
    /// Contact import, service level agreements, languages, logs, dev tools, filters, preferences,
    /// attachments, and the answer for a missing item.
    /// </summary>
    [TestFixture]
    public class AdminTest : AdminFixture
    {
        [Test]
        public void LanguageImportedFromXmlIsExportedAsCsvWithTheSameLabels()
        {
            // Fetches the built-in language as XML, renames it Pirate and prefixes every value
            // with "Ärr ". It then uploads it as a new language, which must answer Created with an
            // empty Errors list.
            byte[] answer;
            Assert.AreEqual(HttpStatusCode.OK, File("GET", "languageembedded?fileformat=XML", null, null, out answer));
            XElement language = XElement.Parse(Encoding.UTF8.GetString(answer));
            language.SetAttributeValue("name", "Pirate");
            foreach (XElement value in language.Descendants("value")) value.Value = "Ärr " + value.Value;
            Assert.AreEqual(HttpStatusCode.Created, File("POST", "language?fileformat=XML", "Pirate.xml", Encoding.UTF8.GetBytes(language.ToString()), out answer));
            Assert.IsEmpty(JObject.Parse(Encoding.UTF8.GetString(answer))["Errors"], Encoding.UTF8.GetString(answer));

            Assert.AreEqual(HttpStatusCode.OK, File("GET", "language/Pirate?fileformat=CSV", null, null, out answer));
            string csv = Encoding.UTF8.GetString(answer);
            // Builds each CSV row the export must hold, with any quote inside a value doubled, so
            // `Say "hi"` becomes `"Ärr Say ""hi"""`.
            var labels = language.Elements("label").Select(l => "\"Pirate\",\"" + l.Element("guid").Value + "\",\"" + l.Element("value").Value.Replace("\"", "\"\"") + "\"").ToList();
            Assert.IsNotEmpty(labels);
            Assert.IsEmpty(labels.Where(l => !csv.Contains(l)));
            // Splitting on the row prefix gives one more part than there are rows, so 3 labels
            // give 4 parts; this makes every label appear exactly once, with no extra rows.
            Assert.AreEqual(labels.Count, csv.Split(new[] { "\"Pirate\"," }, StringSplitOptions.None).Length - 1);

            // As the desk's default language, Pirate shows in its labels, also after an answer outside any desk.
            JObject settings = Api("GET", "settings");
            // The settings refer to the default language by the ID the API gives for the Pirate
            // language.
            settings["DefaultLanguage"] = new JObject { ["ID"] = Api("GET", "language/Pirate")["ID"] };
            Api("PUT", "settings", settings);
            JObject json;
            // Sends a request with a fresh cookie container to api/instances, outside any desk,
            // before the desk's labels are read again.
            WebApplication.Send("GET", "api/instances", null, new CookieContainer(), out json);
            // The Account label keeps its "Ärr " prefix, so the Pirate language is still in use
            // after that request.
            Assert.AreEqual("Ärr Account", (string)Api("GET", "languages")["LabelsCommon"]["Account"]);
            // A language name that was never imported is answered Not Found.
            Assert.AreEqual(HttpStatusCode.NotFound, File("GET", "language/Klingon?fileformat=JSON", null, null, out answer));
        }

        [Test]
        public void LogIsListedAndDownloaded()
        {
            JObject logs = Api("GET", "logs");
            // Only the first listed log is downloaded, through the URL the listing gives for it.
            string url = (string)logs["Items"][0]["URL"];
            byte[] answer;
            Assert.AreEqual(HttpStatusCode.OK, File("GET", url, null, null, out answer));
            StringAssert.EndsWith("/" + logs["Items"][0]["FileName"], url);
            // The log grows while the application runs, so only its start is compared.
            Assert.GreaterOrEqual(answer.Length, (long)logs["Items"][0]["FileSize"], url);
            // The desk's own lines go to its own logs folder.
            CollectionAssert.Contains(logs["Items"].Select(i => (string)i["FileName"]), _shadow.ToLower() + ".log");
        }

        [Test]
        public void DevToolsAnswersTheConnectionFailure()
        {
            JObject json;
            // Asks the dev tools to run the custom script, and the answer must carry the failure
            // message.
            WebApplication.Send("POST", _shadow + "/api/devtools", new { ExecuteCustomScript = true }, _cookies, out json);
            StringAssert.Contains("Failed to execute custom script from file on server.", json.ToString());
        }

        [Test]
        public void FilterAndPreferenceAreSavedAndRead()
        {
            // Creates a private filter; its ID is then read back under the iperson/2 path.
            long id = (long)Api("POST", "filter", new { Name = "Mine", Value = "/incidents?status=1", Public = false }, HttpStatusCode.Created)["ID"];
            Assert.AreEqual("/incidents?status=1", (string)Api("GET", "filter/" + id + "/iperson/2")["Value"]);

            JObject json;
            // The preference is posted under the iperson/2 path, and the `_doc` field of the
            // answer is the key it is read back by.
            WebApplication.Send("POST", _shadow + "/api/personpreference/iperson/2", new { Data = new { PersonID = "2", Desktop = "incidents" } }, _cookies, out json);
            Assert.AreEqual("incidents", (string)Api("GET", "personpreference/" + json["_doc"] + "/iperson/2")["Data"]["Desktop"]);
            // A preference is stored for the person who is logged in only.
            Api("POST", "personpreference", new { Data = new { PersonID = "3", Desktop = "incidents" } }, HttpStatusCode.Conflict);
        }

        [Test]
        public void FiltersDeletedTogetherAreAllDeleted()
        {
            long first = (long)Api("POST", "filter", new { Name = "Open", Value = "/incidents?status=1", Public = false }, HttpStatusCode.Created)["ID"];
            long second = (long)Api("POST", "filter", new { Name = "Closed", Value = "/incidents?status=2", Public = false }, HttpStatusCode.Created)["ID"];

            // Both IDs are joined with ";" in one path, so a single DELETE request removes both
            // filters.
            Api("DELETE", "filter/" + first + ";" + second + "/iperson/2");
            Assert.IsFalse(Api("GET", "filters/iperson/2")["Items"].Any(f => (long)f["ID"] == first || (long)f["ID"] == second));
        }

        [Test]
        public void AttachmentIsDownloadedByteForByte()
        {
            // 600 bytes of i*7 wrapped to a byte (i=37 gives 259, which becomes 3); since 7 and
            // 256 share no factor, the first 256 cover every byte value, so any change of a byte
            // fails the comparison.
            byte[] data = Enumerable.Range(0, 600).Select(i => (byte)(i * 7)).ToArray();
            byte[] answer;
            Assert.AreEqual(HttpStatusCode.Created, File("POST", "attachment", "data.bin", data, out answer));
            // The upload answers JSON whose GUID names the stored attachment.
            string guid = (string)JObject.Parse(Encoding.UTF8.GetString(answer))["GUID"];
            Assert.AreEqual(HttpStatusCode.OK, File("GET", "attachment/" + guid, null, null, out answer));
            CollectionAssert.AreEqual(data, answer);

            // An uploaded file is served from its FileURL, under the help desk's path.
            Assert.AreEqual(HttpStatusCode.Created, File("POST", "uploadfiles", "data.bin", data, out answer));
            // FileURL is requested as it stands, as the path of a GET.
            Assert.AreEqual(HttpStatusCode.OK, File("GET", (string)JObject.Parse(Encoding.UTF8.GetString(answer))["FileURL"], null, null, out answer));
            CollectionAssert.AreEqual(data, answer);
        }

        [Test]
        public void DeletedServiceLevelAgreementMovesToTheDeletedList()
        {
            // Creates an agreement on service level 1 with no accounts.
            long id = (long)Api("POST", "servicelevelagreement", new { Name = "Gold", ServiceLevel = new { ID = 1 }, Accounts = new object[0] }, HttpStatusCode.Created)["ID"];
            Assert.IsTrue(Api("GET", "servicelevelagreements")["Items"].Any(a => (long)a["ID"] == id));
            Api("DELETE", "servicelevelagreement/" + id);
            // After the delete the agreement must be gone from the main list and found in the
            // deleted list.
            Assert.IsFalse(Api("GET", "servicelevelagreements")["Items"].Any(a => (long)a["ID"] == id));
            Assert.IsTrue(Api("GET", "servicelevelagreements/deleted")["Items"].Any(a => (long)a["ID"] == id));
        }

        [Test]
        public void MissingItemIsAnsweredNotFound()
        {
            // Updating, restoring or deleting an ID that no item has names the missing item.
            var requests = new[] { ("PUT", "origin/999999"), ("PUT", "origin/999999/deleted"), ("PUT", "servicelevel/999999"), ("PUT", "servicelevel/999999/deleted"),
                ("PUT", "usertemplate/999999"), ("PUT", "usertemplate/999999/deleted"), ("PUT", "workordertemplate/999999"), ("PUT", "workordertemplate/999999/deleted"),
                ("PUT", "namespace/999999"), ("DELETE", "namespace/999999"), ("PUT", "category/999999"), ("PUT", "category/999999/deleted"), ("PUT", "role/999999"),
                ("PUT", "role/999999/deleted"), ("PUT", "team/999999"), ("PUT", "team/999999/deleted"), ("PUT", "user/999999"), ("PUT", "user/999999/deleted"),
                ("PUT", "service/999999"), ("PUT", "service/999999/deleted"), ("PUT", "incidenttemplate/999999"), ("PUT", "incidenttemplate/999999/deleted"),
                ("PUT", "filter/999999"), ("PUT", "activedirectoryimportschema/999999") };
            // PUT requests carry a body with a Name and DELETE requests none. Each must answer Bad
            // Request with a first error containing "doesn't exist", and the path is passed as the
            // message so a failure names the request.
            foreach (var (method, path) in requests)
                StringAssert.Contains("doesn't exist", (string)Api(method, path, method == "PUT" ? new { Name = "Missing" } : null, HttpStatusCode.BadRequest)["Errors"][0], path);
        }

        [Test]
        public void CategoriesOriginsServicesAgreementsRolesAndContactTemplatesSavedBackAsReadKeepTheirText()
        {
            // Empty array for the list fields each body needs.
            var none = new object[0];
            // Each name and text holds &, <, > or quotes, so any escaping added on save or on read
            // would change the text.
            var made = new (string Path, object Body)[]
            {
                ("category", new { Name = "Paper & Toner" }),
                ("origin", new { Name = "Phone & Fax" }),
                ("service", new { Name = "Mail & Web", Description = "<b>Mail</b>" }),
                ("servicelevelagreement", new { Name = "Gold & Silver", Description = "24/7 <fast>", ServiceLevel = new { ID = 1 }, Accounts = none }),
                ("role", new { Name = "Sales & Support", Description = "\"Front\" desk", Accounts = none, Teams = none, Resources = none, UserDefinedResources = none }),
                ("contacttemplate", new { Name = "Shops & Co", Street = "1 <Main> St", Accounts = none, Categories = none }),
            };
            foreach (var m in made)
            {
                // The item's path is built from the ID its creation returns.
                string path = m.Path + "/" + (long)Api("POST", m.Path, m.Body, HttpStatusCode.Created)["ID"];
                JObject read = Api("GET", path);
                // The object just read is saved back unchanged, and only what the desk does to it
                // on that round trip can differ.
                Api("PUT", path, read);
                JObject again = Api("GET", path);
                // A field an item lacks, such as Street on a category, reads as null both times,
                // so it compares equal.
                foreach (string text in new[] { "Name", "Description", "Street" })
                    Assert.AreEqual((string)read[text], (string)again[text], path + " " + text);
            }
        }

        [Test]
        public void CsvOfTwoContactsIsImported()
        {
            // Imported contacts are created from this template, referred to by its ID.
            long template = (long)Api("POST", "contacttemplate", new { Name = "Imported", Accounts = new object[0], Categories = new object[0] }, HttpStatusCode.Created)["ID"];
            JObject json;
            // Translation pairs each field name on the left with a column header of the file on
            // the right. The file has CRLF line ends and a quoted field holding a comma.
            HttpStatusCode status = WebApplication.Send("POST", _shadow + "/api/importcontactsfromfile", new
            {
                Translation = "Username=Login\nFirstName=Given\nEmail=Mail",
                File = "Login,Given,Mail\r\nann.i,Ann,ann.i@example.org\r\nbob.i,\"Bob, Jr\",bob.i@example.org\r\n",
                ContactTemplate = new { ID = template }
            }, _cookies, out json);
            // Any status below 300 passes; json may be null, hence the null-conditional message.
            Assert.Less((int)status, 300, json?.ToString());
            using (NpgsqlConnection connection = Database())
            {
                // Ordering by UserName returns ann.i before bob.i, which the two reads below rely
                // on.
                var command = new NpgsqlCommand("SELECT FirstName FROM Users WHERE UserType = 'ContactUser' AND UserName IN ('ann.i', 'bob.i') ORDER BY UserName", connection);
                using (var reader = command.ExecuteReader())
                {
                    // Each `Read() &&` fails the assertion both when a row is missing and when its
                    // name differs.
                    Assert.IsTrue(reader.Read() && reader.GetString(0) == "Ann");
                    // "Bob, Jr" comes back whole, so the quoted comma did not split the field.
                    Assert.IsTrue(reader.Read() && reader.GetString(0) == "Bob, Jr");
                }
            }
        }
    }

    /// <summary>
    /// Settings. Saving settings replaces the help desk's URLs, so it has a help desk of its own.
    /// </summary>
    [TestFixture]
    public class SettingsTest : AdminFixture
    {
        [Test]
        public void SettingsAreSavedAndABadInstanceUrlIsRefused()
        {
            // A title unique to this desk shows later whether the save took effect.
            JObject settings = Api("GET", "settings");
            settings["HelpDeskTitle"] = "Desk " + _shadow;
            settings["Instances"] = new JArray("ftp://127.0.0.1/desk");
            // An ftp URL is refused with Bad Request, and the error quotes the URL.
            StringAssert.Contains("ftp://127.0.0.1/desk", (string)Api("PUT", "settings", settings, HttpStatusCode.BadRequest)["Errors"][0]);
            // The refused save leaves the title unchanged too.
            Assert.AreNotEqual("Desk " + _shadow, (string)Api("GET", "settings")["HelpDeskTitle"]);

            // Afterwards the help desk answers only under the saved URL, so its database is read.
            settings["Instances"] = new JArray("http://settings.invalid/");
            Api("PUT", "settings", settings);
            using (NpgsqlConnection connection = Database())
            {
                // The title is stored in the Options row with OptionID 1.
                Assert.AreEqual("Desk " + _shadow, new NpgsqlCommand("SELECT OptionValue FROM Options WHERE OptionID = 1", connection).ExecuteScalar());
                // The URL was saved with a trailing slash and is stored without it.
                Assert.AreEqual("http://settings.invalid", new NpgsqlCommand("SELECT Url FROM InstanceConfiguration", connection).ExecuteScalar());
                // The instance row keeps the desk's `_shadow` value.
                Assert.AreEqual(_shadow, new NpgsqlCommand("SELECT Shadow FROM InstanceConfiguration", connection).ExecuteScalar());
            }
        }
    }
}
