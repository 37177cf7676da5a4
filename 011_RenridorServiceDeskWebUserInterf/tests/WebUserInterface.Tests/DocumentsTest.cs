using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Npgsql;
using NUnit.Framework;

namespace WebUserInterface.Tests
{
    /// <summary>
    /// A11: the knowledge base of a new help desk, as its administrator uses it.
    /// </summary>
    [TestFixture]
    public class DocumentsTest : AdminFixture
    {

        /// <summary>
        /// The /documentedit URIs that create documents have no handler, so the documents are put
        /// into the instance's database; the same goes for the right to PUT a document, which the
        /// resource definition does not offer to the administrators.
        /// </summary>
        private long InsertDocument(long namespaceId, string title)
        {
            using (var connection = Database())
            {
                var grant = new NpgsqlCommand("UPDATE Permission SET CanPut = true WHERE Resource = @resource", connection);
                grant.Parameters.AddWithValue("resource", "/document/{DocumentID}/namespace/{NamespaceID}");
                grant.ExecuteNonQuery();
                var command = new NpgsqlCommand("INSERT INTO Document (Title, DocumentTypeID, DocumentStatusID, ParentDocumentID) VALUES (@title, 1, 1, @parent) RETURNING ID", connection);
                command.Parameters.AddWithValue("title", title);
                command.Parameters.AddWithValue("parent", namespaceId);
                return (long)command.ExecuteScalar();
            }
        }

        [Test]
        public void NamespaceWithTwoDocumentsKeepsTheirHistoryAndIsNotDeletedWhileNotEmpty()
        {
            long ns = (long)Api("POST", "namespace", new { Title = "Printers", Body = "All about printers" }, HttpStatusCode.Created)["ID"];
            long toner = InsertDocument(ns, "Toner");
            InsertDocument(ns, "Paper jam");
            Assert.AreEqual(2, Api("GET", "documents/namespace/" + ns)["Items"].Count());

            string document = "document/" + toner + "/namespace/" + ns;
            Api("PUT", document, new { Title = "Toner", Body = "Shake the cartridge.", StatusID = 1 });
            Api("PUT", document, new { Title = "Toner", Body = "Order a new cartridge.", StatusID = 1 });
            JToken[] versions = Api("GET", "documenthistories/" + document)["Items"].ToArray();
            Assert.AreEqual(2, versions.Length);

            // The older version (the list is newest first) is copied back into the document.
            Api("PUT", "documenthistory/" + (long)versions[1]["ID"] + "/" + document, new { });
            Assert.AreEqual("Shake the cartridge.", (string)Api("GET", document)["Body"]);

            Api("DELETE", "namespace/" + ns);
            Assert.IsEmpty(Api("GET", "namespace/" + ns)["Errors"]);
            Assert.AreEqual("Printers", (string)Api("GET", "namespace/" + ns)["Title"]);
        }

        [Test]
        public void DocumentTemplateIsCreatedReadUpdatedAndDeleted()
        {
            long id = (long)Api("POST", "documenttemplate", new { Name = "FAQ", Title = "Question", Body = "Answer", StatusID = 1 }, HttpStatusCode.Created)["ID"];
            Assert.AreEqual("FAQ", (string)Api("GET", "documenttemplate/" + id)["Name"]);

            Api("PUT", "documenttemplate/" + id, new { Name = "Printer FAQ", Title = "Question", Body = "Answer", StatusID = 1 });
            Assert.AreEqual("Printer FAQ", (string)Api("GET", "documenttemplate/" + id)["Name"]);

            Api("DELETE", "documenttemplate/" + id);
            Assert.IsNotEmpty(Api("GET", "documenttemplate/" + id, null, HttpStatusCode.NotFound)["Errors"]);
            Assert.IsEmpty(Api("GET", "documenttemplate/" + id + "/deleted")["Errors"]);
        }
    }
}
