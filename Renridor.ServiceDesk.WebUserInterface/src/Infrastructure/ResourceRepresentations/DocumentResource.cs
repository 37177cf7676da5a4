/*
 * Represents a help desk document as a web resource. Fields are filled from a Document entity in
 * Initialise and written back onto an entity in CopyTo. Each constructor picks the entity by URI
 * type and passes it to Initialise: a fresh one from IEntityFactory, a lookup by namespace and
 * document ID, or a lookup among deleted documents. On the way out, the title is HTML-encoded, the
 * body gets a plain-text preview and has its schema prefixes swapped for site URLs, and people,
 * categories and attachments become nested resources with URIs. CopyTo reads IDs back from those
 * nested resources and resolves each one through its repository.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations {
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Text.RegularExpressions;
    using HelpDesk;
    using HelpDesk.Documents;
    using Renridor.ServiceDesk.Infrastructure.Core;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
    using Renridor.ServiceDesk.Infrastructure.Domain;

    public class DocumentResource : ResourceRepresentation<DocumentResource> {
        /// <summary>
        /// These are prefixes held inside stored document bodies. Initialise replaces each
        /// occurrence in the exposed Body with the site URL for /document or /document/namespace
        /// respectively.
        /// </summary>
        public static readonly string RenridorHelpDeskDocumentSchema = "RenridorHelpDeskDocumentSchema:";
        public static readonly string RenridorHelpDeskNamespaceSchema = "RenridorHelpDeskNamespaceSchema:";
        public readonly Property<string> Title = new Property<string>();
        public readonly Property<string> Namespace = new Property<string>();
        public readonly Property<long> NamespaceID = new Property<long>();
        public readonly Property<string> NamespaceURL = new Property<string>();
        public readonly Property<long> StatusID = new Property<long>();
        public readonly Property<string> Body = new Property<string>();
        public readonly Property<string> Preview = new Property<string>();
        public readonly Property<string> HistoryURL = new Property<string>();
        public readonly Property<string> HistoryAPI = new Property<string>();
        public readonly Property<CategoryResource[]> Categories = new Property<CategoryResource[]>();
        public readonly Property<AttachmentResource[]> Attachments = new Property<AttachmentResource[]>();
        public readonly Property<PersonResourceFragment> CreatedBy = new Property<PersonResourceFragment>();
        public readonly Property<PersonResourceFragment> ModifiedBy = new Property<PersonResourceFragment>();
        public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();
        public readonly Property<DateTime> CreatedOn = new Property<DateTime>();

        public DocumentResource() {
            // This wraps a fresh entity from the factory rather than one read from a repository.
            IEntityFactory entityFactory = IoC.Container.Resolve<IEntityFactory>();
            Initialise(entityFactory.CreateEntity<Document>());
        }

        public DocumentResource(DocumentNamespaceNameResourceURI resourceURI) : base(resourceURI) {
            var repository = IoC.Container.Resolve<DocumentRepository>();
            long namespaceID = resourceURI.GetLongUriVariableValue("NamespaceID");
            // The namespace-only URI passes 0 as the document ID to the repository's
            // lookup-or-default call.
            Initialise(repository.FindByNamespaceAndDocumentOrReturnDefault(namespaceID, 0));
        }

        public DocumentResource(DocumentNamespaceNameDocumentNameResourceURI resourceURI) : base(resourceURI) {
            var repository = IoC.Container.Resolve<DocumentRepository>();
            long namespaceID = resourceURI.GetLongUriVariableValue("NamespaceID");
            long documentID = resourceURI.GetLongUriVariableValue("DocumentID");
            Initialise(repository.FindByNamespaceAndDocumentOrReturnDefault(namespaceID, documentID));
        }

        public DocumentResource(DocumentNamespaceNameDocumentNameDeletedResourceURI resourceURI) : base(resourceURI) {
            var repository = IoC.Container.Resolve<DocumentRepository>();
            long namespaceID = resourceURI.GetLongUriVariableValue("NamespaceID");
            long documentID = resourceURI.GetLongUriVariableValue("DocumentID");
            // Deleted documents come from a separate repository query, and Initialise then runs on
            // the result just as it does for live documents.
            Initialise(repository.FindDeletedByNamespaceAndDocument(namespaceID, documentID));
        }

        public void CopyTo(Document entity) {
            // Title must be non-null because Trim is called on it. The trimmed text is then
            // HTML-decoded, so "  A &amp; B " is stored as "A & B".
            entity.Data.Title = WebUtility.HtmlDecode(Title.Value.Trim());

            // Every document written through this resource is typed as DocumentType.Document,
            // whatever type the entity held before.
            entity.Data.DocumentType = DocumentType.Document;

            {
                #region Status

                var statusRepository = IoC.Container.Resolve<DocumentStatusRepository>();

                // A StatusID of 0 falls back to the status with ID 1, and any other value is
                // looked up as given.
                if (0 != StatusID.Value) {
                    entity.Data.Status = statusRepository.GetByID(StatusID.Value);
                }
                else {
                    entity.Data.Status = statusRepository.GetByID(1);
                }
                #endregion
            }

            entity.Data.Body = Body.Value;

            {
                #region Attachments
                // The attachment list is replaced, not merged: it is cleared first, then each
                // non-null entry is reloaded from AttachmentRepository by its ID.
                entity.Data.Attachments.Clear();

                var repository = IoC.Container.Resolve<AttachmentRepository>();
                if (Attachments.Value != null) {
                    foreach (AttachmentResource ct in Attachments.Value) {
                        if (ct != null) {
                            entity.Data.AddAttachment(repository.GetByID(ct.ID.Value.Value));
                        }
                    }
                }
                #endregion
            }

            {
                var repository = IoC.Container.Resolve<CategoryRepository>();
                if (Categories.Value != null) {
                    // Categories are cleared in both branches, so a null array removes all
                    // categories and a given array replaces them.
                    entity.Data.ClearCategories();
                    foreach (var res in Categories.Value) {
                        entity.Data.AddCategory(repository.GetByID(res.ID.Value.Value));
                    }
                } else
                    { entity.Data.ClearCategories();}
            }
        }

        protected void Initialise(Document entity) {
            // entity.Data.Status must be set, because its ID is read without a null check.
            ID.Value = entity.ID;

            StatusID.Value = entity.Data.Status.ID;

            // URLS:
            if (!entity.IsNew) {
                // If this is the top node, then use the NamespaceHistory Uri path
                if (entity.Data.Parent == null) {
                    var namespaceNameUri = new NamespaceHistoriesNamespaceNameResourceURI(entity.ID);
                    HistoryURL.Value = UrlHelper.GetUrl(namespaceNameUri.Uri);
                    HistoryAPI.Value = UrlHelper.GetUrl("/api" + namespaceNameUri.Uri);
                }
                else {
                    // A child document's history URI takes the parent ID and then its own, so
                    // parent 5 and document 12 give the URI for (5, 12). The API form is the same
                    // path with /api in front.
                    var uri = new DocumentHistoriesNamespaceNameDocumentNameResourceURI(entity.Data.Parent.ID, entity.ID);
                    HistoryURL.Value = UrlHelper.GetUrl(uri.Uri);
                    HistoryAPI.Value = UrlHelper.GetUrl("/api" + uri.Uri);
                }
            }

            {
                // Attachments
                var attachmentsList = new List<AttachmentResource>();

                // Attachments are exposed by their GUID URI, while CopyTo reads them back by
                // numeric ID.
                foreach (Attachment att in entity.Data.Attachments) {
                    attachmentsList.Add(new AttachmentResource(new AttachmentGUIDResourceURI(att.GUID.ToString())));
                }

                // The Attachments and Categories arrays are always assigned, and they are empty
                // rather than null when the entity has none.
                Attachments.Value = attachmentsList.ToArray();

            }

            Title.Value = HtmlTagConverter.HtmlEncode(entity.Data.Title);

            // Namespace, NamespaceID and NamespaceURL are set only for a document with a parent. A
            // top-level document leaves them untouched.
            if (entity.Data.Parent != null) {
                Namespace.Value = HtmlTagConverter.HtmlEncode(entity.Data.Parent.Data.Title);
                NamespaceID.Value = entity.Data.Parent.ID;
                {
                    var namespaceNameURI = new DocumentNamespaceNameResourceURI(entity.Data.Parent.ID);
                    NamespaceURL.Value = UrlHelper.GetUrl(namespaceNameURI.Uri);
                }
            }

            Body.Value = entity.Data.Body;
            {
                if (entity.Data.Body != null) {
                    // The non-greedy pattern turns each tag into a space, so "<p>Hi</p>" becomes "
                    // Hi ". The preview is built from the stored body before any schema prefix is
                    // replaced.
                    string body = Regex.Replace(entity.Data.Body, "<(.|\\n)*?>", " ");
                    // The preview is cut to 400 characters plus "...", so at most 403 characters.
                    // The cut can fall inside an entity such as "&amp;".
                    if (body.Length > 400) body = body.Substring(0, 400) + "...";

                    Preview.Value = body;
                }

                if (entity.Data.Body != null) { // replace the RenridorHelpDeskDocument schema tags with the full sites url
                    // Replace returns new strings, so only the exposed Body changes. The entity's
                    // own body keeps the schema prefixes.
                    Body.Value = Body.Value.Replace(RenridorHelpDeskDocumentSchema, UrlHelper.GetUrl("/document"));
                    Body.Value = Body.Value.Replace(RenridorHelpDeskNamespaceSchema, UrlHelper.GetUrl("/document/namespace"));
                }
            }

            {
                var categoryRes = new System.Collections.Generic.List<CategoryResource>();

                foreach (var category in entity.Data.Categories) {
                    // Deleted categories are still listed, but under the deleted-category URI
                    // instead of the by-ID one.
                    if (category.Deleted)
                        categoryRes.Add(new CategoryResource(new CategoryByIdDeletedResourceURI(category.ID)));
                    else
                        categoryRes.Add(new CategoryResource(new CategoryByIdResourceURI(category.ID)));
                }

                Categories.Value = categoryRes.ToArray();
            }

            {
                #region Created/Modifed On/By
                ModifiedOn.Value = entity.ModifiedOn;
                CreatedOn.Value = entity.CreatedOn;
                // CreatedBy
                if (entity.CreatedBy == null)
                    CreatedBy.Value = new PersonResourceFragment();
                else if (entity.CreatedBy.Deleted) {
                    // Account users map to contact fragments and all other people to user
                    // fragments, and a deleted person gets the deleted variant of that URI. A null
                    // CreatedBy yields an empty PersonResourceFragment.
                    if(entity.CreatedBy.IsAccountUser)
                        CreatedBy.Value = new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.CreatedBy.ID));
                    else
                        CreatedBy.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(entity.CreatedBy.ID));                    
                }
                else
                    if (entity.CreatedBy.IsAccountUser)
                        CreatedBy.Value = new ContactResourceFragment(new ContactByIdResourceURI(entity.CreatedBy.ID));
                    else
                        CreatedBy.Value = new UserResourceFragment(new UserByIdResourceURI(entity.CreatedBy.ID));
               

               
                // ModifiedBy
                if (entity.ModifiedBy == null)
                    ModifiedBy.Value = new PersonResourceFragment();
                else if (entity.ModifiedBy.Deleted) {
                    // ModifiedBy follows the same four-way mapping as CreatedBy, with the same
                    // empty fragment when it is null.
                    if (entity.ModifiedBy.IsAccountUser)
                        ModifiedBy.Value = new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.ModifiedBy.ID));
                    else
                        ModifiedBy.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(entity.ModifiedBy.ID));                  
                }
                else
                    if(entity.ModifiedBy.IsAccountUser)
                        ModifiedBy.Value = new ContactResourceFragment(new ContactByIdResourceURI(entity.ModifiedBy.ID));
                    else
                        ModifiedBy.Value = new UserResourceFragment(new UserByIdResourceURI(entity.ModifiedBy.ID));
                #endregion
            }
        }
    }
}
