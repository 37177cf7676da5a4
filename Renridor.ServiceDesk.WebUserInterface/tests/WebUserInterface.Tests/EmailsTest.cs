/*
 * Drives the e-mail endpoints over HTTP as the fixture's logged-in administrator, and puts rows
 * straight into the database where the API has no way to make them. Templates go through create,
 * read, update, delete and the deleted list, and received e-mails go through read, delete and
 * restore. Each test finds its rows by the ID it got back, so the order in which tests run does
 * not matter.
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
    /// E-mail catalogues and received e-mails, on a new help desk whose administrator is logged in.
    /// </summary>
    [TestFixture]
    public class EmailsTest : AdminFixture
    {

        private object Sql(string sql, params object[] namesAndValues)
        {
            using (var connection = Database())
            {
                var command = new NpgsqlCommand(sql, connection);
                for (int i = 0; i < namesAndValues.Length; i += 2)
                    command.Parameters.AddWithValue((string)namesAndValues[i], namesAndValues[i + 1]);
                return command.ExecuteScalar();
            }
        }

        private long CreateTemplate(string name, string subject, string body)
        {
            return (long)Api("POST", "emailtemplate", new { Name = name, Subject = subject, To = "", Cc = "", Bcc = "", Body = body }, HttpStatusCode.Created)["ID"];
        }

        [Test]
        public void EmailTemplateIsCreatedReadUpdatedAndDeleted()
        {
            long id = CreateTemplate("Welcome", "Hello", "Welcome aboard");
            Assert.AreEqual("Welcome aboard", (string)Api("GET", "emailtemplate/" + id)["Body"]);

            Api("PUT", "emailtemplate/" + id, new { Name = "Greeting", Subject = "Hi", To = "", Cc = "", Bcc = "", Body = "Glad you came" });
            Assert.AreEqual("Greeting", (string)Api("GET", "emailtemplates")["Items"].Single(item => (long)item["ID"] == id)["Name"]);

            Api("DELETE", "emailtemplate/" + id);
            // After the delete, the single read answers 404 with errors, yet the row is still
            // reachable through the deleted list with its last saved body.
            Assert.IsNotEmpty(Api("GET", "emailtemplate/" + id, null, HttpStatusCode.NotFound)["Errors"]);
            Assert.AreEqual("Glad you came", (string)Api("GET", "emailtemplates/deleted")["Items"].Single(item => (long)item["ID"] == id)["Body"]);
        }

        [Test]
        public void DefaultEmailAccountCannotBeDeleted()
        {
            JObject json = Api("DELETE", "emailaccount/1", null, HttpStatusCode.BadRequest);
            StringAssert.Contains("The default e-mail account cannot be deleted.", json["Errors"][0].ToString());
            Assert.AreEqual("Help desk", (string)Api("GET", "emailaccount/1")["Name"]);
        }

        [Test]
        public void ReceivedEmailIsReadDeletedAndRestored()
        {
            // No API call makes a received e-mail, so the row is inserted under account 1, and
            // RETURNING hands back its new ID.
            long id = (long)Sql("INSERT INTO Email (EmailAccountID, FromEmail, FromName, Subject, RawEmail) VALUES (1, @from, @name, @subject, @raw) RETURNING EmailID",
                "from", "ann@example.org", "name", "Ann", "subject", "Printer <jam>", "raw", "Subject: Printer <jam>\r\n\r\nIt jams.");

            // The stored subject holds raw angle brackets, and the list is expected to answer it
            // HTML-encoded.
            Assert.AreEqual("Printer &lt;jam&gt;", (string)Api("GET", "emails")["Items"].Single(item => (long)item["ID"] == id)["Subject"]);
            JObject email = Api("GET", "email/" + id);
            Assert.AreEqual("ann@example.org", (string)email["FromEmail"]);
            Assert.AreEqual(1, (long)email["EmailAccountID"]);

            Api("DELETE", "email/" + id);
            Assert.IsNotEmpty(Api("GET", "email/" + id, null, HttpStatusCode.NotFound)["Errors"]);
            Assert.IsFalse(Api("GET", "emails")["Items"].Any(item => (long)item["ID"] == id));

            // Restoring is a PUT with an empty body on the /deleted address; the read afterwards
            // shows the sender name came back.
            Api("PUT", "email/" + id + "/deleted", new { });
            Assert.AreEqual("Ann", (string)Api("GET", "email/" + id)["FromName"]);
        }
    }
}
