/*
 * Checks the incident endpoints: categories and incident templates through the API, and incidents
 * through rows inserted in the database once, before any test runs. The template tests send back
 * what they read, to show that HTML-encoded text is not encoded again and that categories are
 * replaced rather than merged. Refusals are checked three ways: by status, by their single error
 * message, and by a list read showing nothing was saved. The seeded incident's ID is kept in a
 * field shared by the tests that read it.
 */
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Npgsql;
using NUnit.Framework;

namespace WebUserInterface.Tests
{
    /// <summary>
    /// Incidents, their catalogues and templates, and the licence of a new help desk
    /// whose administrator is logged in. No licence key can be made, so incidents are read from rows
    /// the test puts into the instance database.
    /// </summary>
    [TestFixture]
    public class IncidentsTest : AdminFixture
    {
        /// <summary>
        /// ID of the incident inserted in the one-time setup; the last test uses it to find that
        /// row in lists and to build its addresses.
        /// </summary>
        private long _incident;

        [OneTimeSetUp]
        public void PutInAnIncident()
        {
            // An incident with one history entry, put in before any list is read (the API keeps its answers until it saves).
            using (var connection = Database())
            {
                // CreatedBy and ModifiedBy 2 are the administrator's ID. ExecuteScalar boxes the
                // RETURNING value, so the column must come back as bigint for the cast to long to
                // succeed.
                var command = new NpgsqlCommand("INSERT INTO Incident (Title, Description, CreatedBy, ModifiedBy, ContactID, ServiceLevelID) VALUES (@title, @description, 2, 2, 2, 1) RETURNING IncidentID", connection);
                command.Parameters.AddWithValue("title", "Screen flickers");
                command.Parameters.AddWithValue("description", "Since Monday");
                _incident = (long)command.ExecuteScalar();
                // The history row gets a title that differs from the incident's, so the history
                // read can tell the two apart.
                command = new NpgsqlCommand("INSERT INTO IncidentHistory (IncidentID, Title, Description, CreatedBy, ModifiedBy) VALUES (@id, @title, @description, 2, 2)", connection);
                command.Parameters.AddWithValue("id", _incident);
                command.Parameters.AddWithValue("title", "Screen");
                command.Parameters.AddWithValue("description", "Since Monday");
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Single throws unless there is exactly one error, so every refusal checked through this
        /// helper must answer one message only.
        /// </summary>
        private static string Error(JObject json)
        {
            return (string)json["Errors"].Single();
        }

        [Test]
        public void CategoryIsCreatedReadUpdatedDeletedAndRestored()
        {
            long id = (long)Api("POST", "category", new { Name = "Printers" }, HttpStatusCode.Created)["ID"];
            Api("PUT", "category/" + id, new { Name = "Laser printers" });
            Assert.AreEqual("Laser printers", (string)Api("GET", "category/" + id)["Name"]);

            Api("DELETE", "category/" + id);
            // The delete hides the category from the live list and moves it to the deleted list;
            // restoring is a PUT with the body on the /deleted address.
            Assert.IsFalse(Api("GET", "categories")["Items"].Any(c => (long)c["ID"] == id));
            Assert.IsTrue(Api("GET", "categories/deleted")["Items"].Any(c => (long)c["ID"] == id));

            Api("PUT", "category/" + id + "/deleted", new { Name = "Laser printers" });
            Assert.AreEqual("Laser printers", (string)Api("GET", "categories")["Items"].Single(c => (long)c["ID"] == id)["Name"]);
        }

        [Test]
        public void IncidentTemplateIsSavedAndRead()
        {
            long id = (long)Api("POST", "incidenttemplate", new { Name = "Printer jam", Title = "Printer jammed" }, HttpStatusCode.Created)["ID"];

            JObject template = Api("GET", "incidenttemplate/" + id);
            Assert.AreEqual("Printer jam", (string)template["Name"]);
            Assert.AreEqual("Printer jammed", (string)template["Title"]);
            Api("DELETE", "incidenttemplate/" + id);
        }

        [Test]
        public void IncidentTemplateSavedBackKeepsItsTextAndTakesTheNewCategories()
        {
            long paper = (long)Api("POST", "category", new { Name = "Paper" }, HttpStatusCode.Created)["ID"];
            long toner = (long)Api("POST", "category", new { Name = "Toner" }, HttpStatusCode.Created)["ID"];
            long id = (long)Api("POST", "incidenttemplate", new { Name = "Jam & smear", Title = "Paper <jam>", Resolution = "Open & clean", Categories = new[] { new { ID = paper } } }, HttpStatusCode.Created)["ID"];
            string path = "incidenttemplate/" + id;
            // The template read is first put back unchanged. Its name, title and resolution come
            // back HTML-encoded, and this save must not encode them a second time.
            Api("PUT", path, Api("GET", path));
            JObject template = Api("GET", path);
            // The category list is replaced outright, so the later check expects only the toner
            // category, with the paper one gone.
            template["Categories"] = new JArray(new JObject { ["ID"] = toner });
            Api("PUT", path, template);

            template = Api("GET", path);
            // Example: "Jam & smear" still reads "Jam &amp; smear" after two saves; encoding it
            // twice would give "Jam &amp;amp; smear".
            Assert.AreEqual("Jam &amp; smear", (string)template["Name"]);
            Assert.AreEqual("Paper &lt;jam&gt;", (string)template["Title"]);
            Assert.AreEqual("Open &amp; clean", (string)template["Resolution"]);
            CollectionAssert.AreEqual(new[] { toner }, template["Categories"].Select(c => (long)c["ID"]));
        }

        [Test]
        public void IncidentIsMadeFromAnEmailByTheTemplateOfItsAccount()
        {
            long email;
            using (var connection = Database())
            {
                var command = new NpgsqlCommand("INSERT INTO Email (EmailAccountID, FromEmail, Subject, RawEmail) VALUES (1, @from, @subject, @raw) RETURNING EmailID", connection);
                command.Parameters.AddWithValue("from", "ann@example.org");
                command.Parameters.AddWithValue("subject", "Scanner jams");
                command.Parameters.AddWithValue("raw", "Subject: Scanner jams\r\n\r\nAgain.");
                email = (long)command.ExecuteScalar();
            }
            // The e-mail's answer names the incident template of its account, and the next call
            // uses that template to make the incident.
            long template = (long)Api("GET", "email/" + email)["IncidentTemplateID"];
            Assert.IsFalse(Api("GET", "incidents")["Items"].Any(i => (string)i["Title"] == "Scanner jams"));

            // Reading this address makes an incident from the e-mail, titled by its subject. The
            // list reads before and after show that this call saved it.
            Assert.AreEqual("Scanner jams", (string)Api("GET", "incident/template/" + template + "/email/" + email)["Title"]);
            Assert.IsTrue(Api("GET", "incidents")["Items"].Any(i => (string)i["Title"] == "Scanner jams"));
        }

        [Test]
        public void IncidentCreateIsRefusedToAUserNamedInNoLicence()
        {
            long template = (long)Api("POST", "incidenttemplate", new { Name = "Blank" }, HttpStatusCode.Created)["ID"];

            // The administrator is not a named user of the licence, so the create is refused and
            // the title never reaches the list.
            JObject json = Api("POST", "incident/template/" + template, new { Title = "Printer on fire" }, HttpStatusCode.BadRequest);

            StringAssert.Contains("Only users named in the licence can save incidents.", Error(json));
            Assert.IsEmpty(Api("GET", "incidents")["Items"].Where(i => (string)i["Title"] == "Printer on fire"));
        }

        [Test]
        public void LicenceKeyIsRefusedAsInvalid()
        {
            // The key is made up, so the licence is refused and its key list stays empty.
            JObject json = Api("PUT", "license", new { LicenseKeys = new[] { new { Key = "ABCD-EFGH-IJKL" } }, NamedUsers = new object[0] }, HttpStatusCode.BadRequest);

            StringAssert.Contains("The licence key is not valid.", Error(json));
            Assert.IsEmpty(Api("GET", "license")["LicenseKeys"]);
        }

        [Test]
        public void ServiceLevelWithAWorkingHourOutOfTheDayIsRejected()
        {
            // Monday's hours of 25 to 26 lie outside 0 to 23, so the service level is refused and
            // no level of that name is listed.
            JObject json = Api("POST", "servicelevel", new { Name = "Night", MondayWorkingHours = new { StartTimeHours = 25, EndTimeHours = 26, Active = true } }, HttpStatusCode.BadRequest);

            StringAssert.Contains("Working hours must be from 0 to 23", Error(json));
            Assert.IsFalse(Api("GET", "servicelevels")["Items"].Any(s => (string)s["Name"] == "Night"));
        }

        [Test]
        public void IncidentOfTheDatabaseIsListedReadWithItsHistoryAndShownToItsContact()
        {
            Assert.AreEqual("Screen flickers", (string)Api("GET", "incidents")["Items"].Single(i => (long)i["ID"] == _incident)["Title"]);
            // A saved incident tells its description through the conversation built from its history.
            Assert.AreEqual("Since Monday", (string)Api("GET", "incident/" + _incident)["Conversation"]["Items"].Single()["Description"]);
            // The history list is filtered by incident ID through the query string; the title
            // "Screen" comes from the history row, not from the incident.
            Assert.AreEqual("Screen", (string)Api("GET", "incidenthistories?incident.id=" + _incident)["Items"].Single()["Title"]);
            // No history entry is expected at ID 0, so the read answers 404 with one error.
            StringAssert.Contains("Incident history entry with that ID doesn't exist", Error(Api("GET", "incidenthistory/0", null, HttpStatusCode.NotFound)));
            Assert.AreEqual("Screen flickers", (string)Api("GET", "incidentcontact/" + _incident)["Title"]);
        }
    }
}
