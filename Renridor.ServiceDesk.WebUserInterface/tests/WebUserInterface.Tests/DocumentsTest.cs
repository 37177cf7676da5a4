/*
 * Exercises the knowledge base of a new desk through the API, as its logged-in administrator. The
 * tests build namespaces, templates and documents with POST, edit them with PUT and read them back
 * with GET, and AdminFixture's Api checks each status. They cover document history and restoring
 * an old version, deleting a namespace, deleting a document that is not there, and a template's
 * create, read, update and delete.
 */
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace WebUserInterface.Tests
{
    /// <summary>
    /// The knowledge base of a new help desk, as its administrator uses it.
    /// </summary>
    [TestFixture]
    public class DocumentsTest : AdminFixture
    {

        /// <summary>
        /// As a client creates a document: the form the template gives within the namespace, posted back with a title.
        /// </summary>
        private long CreateDocument(long namespaceId, long templateId, string title)
        {
            // A GET on the form path gives a new document prefilled from the template, and a POST
            // to the same path creates it, answering 201 with the new ID.
            string form = "documentedit/namespace/" + namespaceId + "/template/" + templateId;
            JObject document = Api("GET", form);
            document["Title"] = title;
            return (long)Api("POST", form, document, HttpStatusCode.Created)["ID"];
        }

        [Test]
        public void NamespaceWithTwoDocumentsKeepsTheirHistoryAndIsNotDeletedWhileNotEmpty()
        {
            long ns = (long)Api("POST", "namespace", new { Title = "Printers", Body = "All about printers" }, HttpStatusCode.Created)["ID"];
            long template = (long)Api("POST", "documenttemplate", new { Name = "Article", Title = "", Body = "", StatusID = 1 }, HttpStatusCode.Created)["ID"];
            long toner = CreateDocument(ns, template, "Toner");
            CreateDocument(ns, template, "Paper jam");
            Assert.AreEqual(2, Api("GET", "documents/namespace/" + ns)["Items"].Count());

            string document = "document/" + toner + "/namespace/" + ns;
            Api("PUT", "documentedit/" + toner + "/namespace/" + ns, new { Title = "Toner", Body = "Shake the cartridge.", Type = new { ID = 1 }, NamespaceID = ns });
            Api("PUT", "documentedit/" + toner + "/namespace/" + ns, new { Title = "Toner", Body = "Order a new cartridge.", Type = new { ID = 1 }, NamespaceID = ns });
            JToken[] versions = Api("GET", "documenthistories/" + document)["Items"].ToArray();
            // Three versions are expected: the document as created, plus one for each of the two
            // edits.
            Assert.AreEqual(3, versions.Length);

            // The older version (the list is newest first) is copied back into the document.
            Api("PUT", "documenthistory/" + (long)versions[1]["ID"] + "/" + document, new { });
            Assert.AreEqual("Shake the cartridge.", (string)Api("GET", document)["Body"]);

            Api("DELETE", "namespace/" + ns);
            // The namespace still holds two documents, so the delete leaves it in place: a later
            // GET returns it with no errors and with its title.
            Assert.IsEmpty(Api("GET", "namespace/" + ns)["Errors"]);
            Assert.AreEqual("Printers", (string)Api("GET", "namespace/" + ns)["Title"]);
        }

        [Test]
        public void DeletingADocumentThatIsNotThereLeavesItsNamespace()
        {
            long ns = (long)Api("POST", "namespace", new { Title = "Scanners", Body = "All about scanners" }, HttpStatusCode.Created)["ID"];

            // The document ID is 1000 above the namespace ID, and this test never created such a
            // document. The delete is expected to answer 400 with errors, and the namespace stays
            // readable.
            Assert.IsNotEmpty(Api("DELETE", "document/" + (ns + 1000) + "/namespace/" + ns, null, HttpStatusCode.BadRequest)["Errors"]);
            Assert.AreEqual("Scanners", (string)Api("GET", "namespace/" + ns)["Title"]);
        }

        [Test]
        public void DocumentTemplateIsCreatedReadUpdatedAndDeleted()
        {
            long id = (long)Api("POST", "documenttemplate", new { Name = "FAQ", Title = "Question", Body = "Answer", StatusID = 1 }, HttpStatusCode.Created)["ID"];
            Assert.AreEqual("FAQ", (string)Api("GET", "documenttemplate/" + id)["Name"]);

            Api("PUT", "documenttemplate/" + id, new { Name = "Printer FAQ", Title = "Question", Body = "Answer", StatusID = 1 });
            Assert.AreEqual("Printer FAQ", (string)Api("GET", "documenttemplate/" + id)["Name"]);

            Api("DELETE", "documenttemplate/" + id);
            // After deletion, the plain address answers 404 with errors, while the /deleted
            // address still reads the template without errors.
            Assert.IsNotEmpty(Api("GET", "documenttemplate/" + id, null, HttpStatusCode.NotFound)["Errors"]);
            Assert.IsEmpty(Api("GET", "documenttemplate/" + id + "/deleted")["Errors"]);
        }
    }
}
