/*
 * Record snapshots a document's data, together with the time and user of the save it belongs to.
 * The repository finds entries either for one document within its namespace or for one namespace,
 * each narrowed by a filter. Whether an entry counts as deleted is judged by its owning document's
 * flag, not by the entry itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk.Documents
{
    /// <summary>
    /// The data of a document or namespace as one save left it; it counts as deleted with its
    /// document.
    /// </summary>
    [Component]
    public class DocumentHistoryEntry : EntityBase
    {
        /// <summary>
        /// The data starts out empty so that Record can copy into it. The protected setter keeps
        /// outside code from replacing it with a shared instance.
        /// </summary>
        public DocumentHistoryEntry()
        {
            Data = new DocumentData();
        }

        public virtual Document Document { get; set; }
        public virtual DocumentData Data { get; protected set; }
        public virtual DateTime CreatedOn { get; set; }
        public virtual User CreatedBy { get; set; }
        public virtual DateTime ModifiedOn { get; set; }
        public virtual User ModifiedBy { get; set; }

        /// <summary>
        /// Takes the document's data as it is saved now.
        /// </summary>
        public virtual void Record(Document document)
        {
            Document = document;
            // The values are copied into this entry's own data instead of pointing at the
            // document's data. Later edits to the document therefore leave the recorded entry
            // unchanged.
            Data.CopyFrom(document.Data);
            // Both times take the document's last modification, so the entry marks when the
            // document was saved, not when Record ran.
            CreatedOn = ModifiedOn = document.ModifiedOn;
            CreatedBy = ModifiedBy = document.ModifiedBy;
        }
    }

    /// <summary>
    /// The history entries of one document, or of one namespace, newest first.
    /// </summary>
    [Component]
    public class DocumentHistoryEntryRepository : FilteredRepository<DocumentHistoryEntry>
    {
        public DocumentHistoryEntryRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        protected override string DeletedProperty
        {
            // The deleted test uses the owning document's flag, so hiding a document also hides
            // its history.
            get { return "e.Document.Deleted"; }
        }

        public virtual IEnumerable FindFilteredDocumentHistory(long namespaceId, long documentId, NameValueCollection filter)
        {
            List<string> conditions = new List<string>();
            List<object> parameters = new List<object>();
            // The entries are narrowed to the given document and to documents whose parent has the
            // given namespace ID. A document ID paired with the wrong namespace therefore matches
            // nothing.
            AddIdsCondition("e.Document.ID", new long[] { documentId }, conditions, parameters);
            AddIdsCondition("e.Document.Data.Parent.ID", new long[] { namespaceId }, conditions, parameters);
            return Find(false, filter, conditions, parameters);
        }

        public virtual IEnumerable FindFilteredNamespaceHistory(long namespaceId, NameValueCollection filter)
        {
            List<string> conditions = new List<string>();
            List<object> parameters = new List<object>();
            // A namespace is itself a document, so its own ID is matched as the entry's document
            // and no parent condition is added.
            AddIdsCondition("e.Document.ID", new long[] { namespaceId }, conditions, parameters);
            return Find(false, filter, conditions, parameters);
        }
    }
}
