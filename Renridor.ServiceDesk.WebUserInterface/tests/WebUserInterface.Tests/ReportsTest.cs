/*
 * Runs and edits reports of the fixture's help desk through the API. Run and Create wrap the
 * report endpoints, whose payload travels as a JSON string inside the Data field, so each side
 * parses or serializes that inner document. The tests check a shipped report against a count read
 * from the database, the history kept per save, the deleted address, and the error answered for a
 * broken script.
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
    /// Reports of a new help desk, run and edited by its administrator.
    /// </summary>
    [TestFixture]
    public class ReportsTest : AdminFixture
    {

        /// <summary>
        /// Runs a report and gives its data with the result of its server-side JavaScript.
        /// </summary>
        private JObject Run(string report, HttpStatusCode expected = HttpStatusCode.OK)
        {
            JObject json = Api("GET", "report/" + report, null, expected);
            // Only an OK answer has a Data string to parse; any other status gives the outer JSON
            // with its errors.
            return expected == HttpStatusCode.OK ? JObject.Parse((string)json["Data"]) : json;
        }

        /// <summary>
        /// Creates a report edit and gives its guid (also its name).
        /// </summary>
        private string Create(string serverSideJavaScript)
        {
            // The report is serialized to text and sent as the Data string. The guid in the
            // answer's inner document is the name used by Run and by the edit addresses.
            var report = new JObject { ["Deleted"] = false, ["ServerSideJavaScriptCode"] = serverSideJavaScript, ["ClientSideJavaScriptCode"] = "" };
            JObject json = Api("POST", "reportedit", new { Data = report.ToString() }, HttpStatusCode.Created);
            return (string)JObject.Parse((string)json["Data"])["Guid"];
        }

        [Test]
        public void ShippedReportCountsTheIncidentsInTheDatabase()
        {
            Assert.That(Api("GET", "reports")["Items"].Select(i => (string)i["URL"]), Has.Some.EndsWith("report/incidentcount"));
            long count;
            using (var connection = Database())
            {
                // Both rows go in before the count in the same command, so the count includes them
                // and leaves out deleted incidents.
                var command = new NpgsqlCommand("INSERT INTO Incident (Title) VALUES (@title), (@title); SELECT count(*) FROM Incident WHERE NOT Deleted", connection);
                command.Parameters.AddWithValue("title", "Printer out of toner");
                count = (long)command.ExecuteScalar();
            }
            // Run once only: the application keeps a GET's answer until a change comes through its API (UriCacheDependency).
            Assert.AreEqual(count, (long)Run("incidentcount")["JsonResult"]);
        }

        [Test]
        public void ReportEditSavedTwiceHasTwoHistoryEntries()
        {
            string guid = Create("1 + 1;");
            JObject report = JObject.Parse((string)Api("GET", "reportedit/" + guid)["Data"]);
            report["ServerSideJavaScriptCode"] = "2 + 2;";
            Api("PUT", "reportedit/" + guid, new { Data = report.ToString() });

            // The create and the edit each leave one entry, so two are expected. Running the guid
            // then gives 4, from the newest code.
            Assert.AreEqual(2, Api("GET", "reportedithistories?report.id=" + guid)["Items"].Count());
            Assert.AreEqual(4, (long)Run(guid)["JsonResult"]);
        }

        [Test]
        public void DeletedReportEditIsFoundOnlyAtItsDeletedAddress()
        {
            string guid = Create("1 + 1;");
            Api("DELETE", "reportedit/" + guid);
            // After the delete, the normal address answers 404, while the /deleted address still
            // gives the saved code.
            Api("GET", "reportedit/" + guid, null, HttpStatusCode.NotFound);
            Assert.AreEqual("1 + 1;", (string)JObject.Parse((string)Api("GET", "reportedit/" + guid + "/deleted")["Data"])["ServerSideJavaScriptCode"]);
        }

        [Test]
        public void ScriptWithSyntaxErrorAnswersTheProductsError()
        {
            string guid = Create("var n = ;");
            JObject json = Run(guid, HttpStatusCode.InternalServerError);
            StringAssert.StartsWith("Error occured during request.", (string)json["Errors"][0]);
        }
    }
}
