/*
 * Tests work-order templates, work orders and their histories through the JSON API of the running
 * application, as AdminFixture provides it. Templates are driven entirely over HTTP: created,
 * read, updated and deleted, and also refused for a bad deadline. They are also saved back
 * together with an uploaded attachment. Work orders and history entries are inserted straight into
 * the database, then read back through the list, history and entry endpoints. Creating a work
 * order from a template is expected to be refused by the named-licence check.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Npgsql;
using NUnit.Framework;

namespace WebUserInterface.Tests
{
    /// <summary>
    /// Work orders, their templates and histories on a new help desk whose administrator is logged
    /// in; saving a work order stays behind the named-licence check.
    /// </summary>
    [TestFixture]
    public class WorkOrdersTest : AdminFixture
    {

        /// <summary>
        /// Builds the template body that is serialised to JSON, with status ID 1, priority ID 4,
        /// empty attachment and category arrays, and the deadline string exactly as given, which
        /// may be empty.
        /// </summary>
        private static object Template(string name, string deadline)
        {
            var none = new object[0];
            return new { Name = name, Title = "Replace toner", Deadline = deadline, Status = new { ID = 1 }, Priority = new { ID = 4 }, Attachments = none, Categories = none };
        }

        [Test]
        public void TemplateIsCreatedReadUpdatedAndDeleted()
        {
            // The POST must answer Created, and the answer's ID is read as a long for the later
            // calls.
            long id = (long)Api("POST", "workordertemplate", Template("Printers", "2027-01-31 10:00"), HttpStatusCode.Created)["ID"];
            JObject read = Api("GET", "workordertemplate/" + id);
            Assert.AreEqual("Printers", (string)read["Name"]);
            Assert.AreEqual(4, (long)read["Priority"]["ID"]);

            // An update with an empty deadline is accepted.
            Api("PUT", "workordertemplate/" + id, Template("Copiers", ""));
            Assert.AreEqual("Copiers", (string)Api("GET", "workordertemplate/" + id)["Name"]);

            Api("DELETE", "workordertemplate/" + id);
            // After the delete, a read must answer NotFound with errors, and the list must no
            // longer hold the ID.
            Assert.IsNotEmpty(Api("GET", "workordertemplate/" + id, null, HttpStatusCode.NotFound)["Errors"]);
            Assert.IsFalse(Api("GET", "workordertemplates")["Items"].Any(item => (long)item["ID"] == id));
        }

        [Test]
        public void TemplateReadAndSavedBackKeepsItsAttachment()
        {
            byte[] answer;
            // The upload must answer Created; its raw answer bytes are parsed as JSON for the
            // attachment's ID and GUID.
            Assert.AreEqual(HttpStatusCode.Created, File("POST", "attachment", "toner.txt", Encoding.UTF8.GetBytes("toner"), out answer));
            JObject attachment = JObject.Parse(Encoding.UTF8.GetString(answer));
            JObject body = JObject.FromObject(Template("Toner", ""));
            // Replaces the empty array from Template with a link to the uploaded attachment by ID
            // only.
            body["Attachments"] = new JArray(new JObject { ["ID"] = attachment["ID"] });
            long id = (long)Api("POST", "workordertemplate", body, HttpStatusCode.Created)["ID"];

            JObject read = Api("GET", "workordertemplate/" + id);
            Assert.AreEqual("toner.txt", (string)read["Attachments"].Single()["Name"]);
            // The template is sent back exactly as read, attachment list included; the GUID check
            // after it shows the uploaded attachment is still the one linked.
            Api("PUT", "workordertemplate/" + id, read);
            Assert.AreEqual((string)attachment["GUID"], (string)Api("GET", "workordertemplate/" + id)["Attachments"].Single()["GUID"]);
        }

        [Test]
        public void TemplateWithBadDeadlineIsRefused()
        {
            // A deadline that cannot be read as a date must give BadRequest with errors, not a
            // stored template.
            JObject json = Api("POST", "workordertemplate", Template("Printers", "31st of Never"), HttpStatusCode.BadRequest);
            Assert.IsNotEmpty(json["Errors"]);
        }

        [Test]
        public void WorkOrderCreateAnswersTheNamedLicenceRefusal()
        {
            long template = (long)Api("POST", "workordertemplate", Template("Printers", ""), HttpStatusCode.Created)["ID"];
            // The template exists, yet saving a work order from it must be refused with
            // BadRequest, with the licence message as the first error.
            JObject json = Api("POST", "workorder/template/" + template, Template("Printers", ""), HttpStatusCode.BadRequest);
            StringAssert.Contains("Only users named in the licence can save work orders.", json["Errors"][0].ToString());
        }

        [Test]
        public void StoredWorkOrderIsListedWithItsHistory()
        {
            long id, entry;
            using (var connection = Database())
            {
                // Rows are inserted with RETURNING so that the new IDs are known to the API reads
                // below.
                var command = new NpgsqlCommand("INSERT INTO WorkOrder (WorkOrderTitle, WorkOrderStatusID, CreatedBy, ModifiedBy) VALUES (@title, 1, 2, 2) RETURNING WorkOrderID", connection);
                command.Parameters.AddWithValue("title", "Fix the printer");
                id = (long)command.ExecuteScalar();
                command = new NpgsqlCommand("INSERT INTO WorkOrderHistory (WorkOrderID, WorkOrderTitle, WorkOrderStatusID, CreatedBy, ModifiedBy) VALUES (@id, @title, 1, 2, 2) RETURNING WorkOrderHistoryID", connection);
                command.Parameters.AddWithValue("id", id);
                command.Parameters.AddWithValue("title", "Fix the printer");
                entry = (long)command.ExecuteScalar();
            }

            Assert.AreEqual("Fix the printer", (string)Api("GET", "workorders")["Items"].Single(item => (long)item["ID"] == id)["Title"]);
            // The work order's history must hold exactly one entry, the one inserted.
            Assert.AreEqual(entry, (long)Api("GET", "workorder/" + id + "/history")["Items"].Single()["ID"]);
            Assert.AreEqual("Fix the printer", (string)Api("GET", "workorderhistory/" + entry)["Title"]);
        }
    }
}
