using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.HelpDesk.Documents
{
    /// <summary>
    /// A knowledge-base document, or a namespace (folder) when it has no parent. Each save adds an
    /// entry with the saved data to the document's history.
    /// </summary>
    [Component]
    public class Document : EntityWithHistory
    {
        public Document()
        {
            Data = new DocumentData();
        }

        public virtual DocumentData Data { get; protected set; }

        public virtual string Name
        {
            get { return Data.Title; }
        }

        public override void AboutToBePersisted()
        {
            base.AboutToBePersisted();
            DocumentHistoryEntry entry = IoC.Container.Resolve<DocumentHistoryEntry>();
            entry.Record(this);
            IoC.Container.Resolve<IDataRepository>().Add(entry);
        }
    }

    /// <summary>
    /// What a document says; a document template and each document history entry hold one too.
    /// </summary>
    public class DocumentData : CategorisedData
    {

        /// <summary>
        /// New data has an unsaved status with ID 0, which the forms show as "none chosen".
        /// </summary>
        public DocumentData()
        {
            Status = new DocumentStatus();
        }

        public virtual string Title { get; set; }
        public virtual string Body { get; set; }
        public virtual DocumentType DocumentType { get; set; }
        public virtual DocumentStatus Status { get; set; }
        public virtual Document Parent { get; set; }

        /// <summary>
        /// Takes every value of the other data, with lists of its own.
        /// </summary>
        public virtual void CopyFrom(DocumentData source)
        {
            Title = source.Title;
            Body = source.Body;
            DocumentType = source.DocumentType;
            Status = source.Status;
            Parent = source.Parent;
            CopyListsFrom(source);
        }
    }

    /// <summary>
    /// The kind of a document; the numbers are the IDs the clients see. A folder is a namespace.
    /// </summary>
    public enum DocumentType
    {
        Document = 1,
        Namespace = 2,
        WYSIWYG = 3,
        Folder = Namespace
    }

    public class DocumentTypeLabels : LanguageLabelsContainer
    {
        public static readonly ILabel Document = Label("Document").WithGuid("{2C7A4E10-5B3D-4F7A-9E21-0D8B6C3A4F01}");
        public static readonly ILabel Namespace = Label("Namespace").WithGuid("{2C7A4E10-5B3D-4F7A-9E21-0D8B6C3A4F02}");
        public static readonly ILabel WYSIWYG = Label("WYSIWYG").WithGuid("{2C7A4E10-5B3D-4F7A-9E21-0D8B6C3A4F03}");

        public static ILabel GetLabel(DocumentType documentType)
        {
            switch (documentType)
            {
                case DocumentType.Namespace: return Namespace;
                case DocumentType.WYSIWYG: return WYSIWYG;
                default: return Document;
            }
        }
    }

    /// <summary>
    /// A state a document can be in (rows of the DocumentStatus table); status 1 is the default.
    /// </summary>
    [Component]
    public class DocumentStatus : EntityBase
    {
        public virtual string Name { get; set; }
    }

    [Component]
    public class DocumentStatusRepository : RepositoryBase<DocumentStatus>
    {
        public DocumentStatusRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }
    }

    /// <summary>
    /// Documents and namespaces. A namespace is a document without a parent; the documents of a
    /// namespace have it as parent.
    /// </summary>
    [Component]
    public class DocumentRepository : FilteredRepository<Document>
    {
        public DocumentRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        /// <summary>
        /// The namespace with the ID, deleted or not; null when there is none.
        /// </summary>
        public virtual Document FindNamespaceByID(long namespaceId)
        {
            return Find(new HqlQuery("from Document d where d.ID = :id and d.Data.Parent is null", "id", namespaceId)).FirstOrDefault();
        }

        public virtual Document FindDeletedNamespaceByID(long namespaceId)
        {
            return Find(new HqlQuery("from Document d where d.ID = :id and d.Data.Parent is null and d.Deleted = true", "id", namespaceId)).FirstOrDefault();
        }

        /// <summary>
        /// The document of the namespace, deleted or not; when the namespace holds no such document
        /// (document ID 0 among them), the namespace itself.
        /// </summary>
        public virtual Document FindByNamespaceAndDocumentOrReturnDefault(long namespaceId, long documentId)
        {
            Document document = Find(new HqlQuery("from Document d where d.ID = :id and d.Data.Parent.ID = :ns", "id", documentId, "ns", namespaceId)).FirstOrDefault();
            return document ?? FindNamespaceByID(namespaceId);
        }

        public virtual Document FindDeletedByNamespaceAndDocument(long namespaceId, long documentId)
        {
            return Find(new HqlQuery("from Document d where d.ID = :id and d.Data.Parent.ID = :ns and d.Deleted = true", "id", documentId, "ns", namespaceId)).FirstOrDefault();
        }

        /// <summary>
        /// The live documents of the namespace.
        /// </summary>
        public virtual IQueryResult FindByParent(long namespaceId)
        {
            return FindDocuments(false, namespaceId, null);
        }

        public virtual IEnumerable<Document> GetFilteredNamespaces(NameValueCollection filter)
        {
            return FindNamespaces(false, filter);
        }

        public virtual IEnumerable<Document> GetAllDeletedNamespaces()
        {
            return FindNamespaces(true, null);
        }

        public virtual IQueryResult GetDocumentsByFilter(NameValueCollection filter)
        {
            return FindDocuments(false, 0, filter);
        }

        public virtual IQueryResult GetDocumentsByFilter(long namespaceId, NameValueCollection filter)
        {
            return FindDocuments(false, namespaceId, filter);
        }

        public virtual IEnumerable GetDeletedDocumentsByFilter(NameValueCollection filter)
        {
            return FindDocuments(true, 0, filter);
        }

        public virtual IEnumerable GetDeletedDocumentsByFilter(long namespaceId, NameValueCollection filter)
        {
            return FindDocuments(true, namespaceId, filter);
        }

        private IEnumerable<Document> Find(HqlQuery query)
        {
            return DataRepository.Find(query).Cast<Document>();
        }

        private IEnumerable<Document> FindNamespaces(bool deleted, NameValueCollection filter)
        {
            return Find(deleted, filter, new string[] { "e.Data.Parent is null" }, new object[0]).Cast<Document>().ToList();
        }

        // Namespace ID 0 takes the documents of every namespace.
        private IQueryResult FindDocuments(bool deleted, long namespaceId, NameValueCollection filter)
        {
            List<string> conditions = new List<string> { "e.Data.Parent is not null" };
            List<object> parameters = new List<object>();
            if (namespaceId != 0)
            {
                AddIdsCondition("e.Data.Parent.ID", new long[] { namespaceId }, conditions, parameters);
            }
            return Find(deleted, filter, conditions, parameters);
        }
    }
}
