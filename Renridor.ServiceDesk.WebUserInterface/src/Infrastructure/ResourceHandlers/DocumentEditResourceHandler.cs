/*
 * REST handler for editing knowledge-base documents, registered for three URI shapes: namespace
 * with template (create), namespace with document (edit or delete), and namespace with deleted
 * document (restore). Each verb resolves the requested URI, the repositories and the unit of work
 * from the IoC container. GET only checks that the target exists and answers an edit resource
 * built from the URI. POST and PUT copy the posted resource onto an entity, validate it and commit
 * it in one transaction. Errors come back as an ExtendedResRep whose Errors hold a label or
 * validation message. FindDocument holds the shared rule for which documents may be edited or
 * deleted.
 */
using System;
using System.Net;
using Renridor.ServiceDesk.HelpDesk.Documents;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// Creates knowledge-base documents from a template within a namespace, and edits, deletes and
    /// restores them.
    /// </summary>
    [ResourceHandler(typeof(DocumentEditNamespaceNameResourceURI),
        typeof(DocumentEditNamespaceNameDocumentNameResourceURI),
        typeof(DocumentEditNamespaceNameDocumentNameDeletedResourceURI))]
    [Component]
    public class DocumentEditResourceHandler : ResourceHandlerBase
    {
        /// <summary>
        /// The empty resource that posted data is read into.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new DocumentEditResource();
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            var queryRepository = IoC.Container.Resolve<DocumentRepository>();

            // GET picks its check by the type of the requested URI; each failure answers an empty
            // resource carrying one error label.
            if (requestedResource.IsResourceType(typeof(DocumentEditNamespaceNameResourceURI)))
            {
                var uri = requestedResource.GetResource<DocumentEditNamespaceNameResourceURI>();
                // Create is allowed only into an existing namespace.
                if (queryRepository.FindNamespaceByID(uri.GetLongUriVariableValue("NamespaceID")) == null)
                {
                    return new ExtendedResRep(new DocumentEditResource()) { Errors = new[] { ResourceNotFoundLabels.NamespaceNotFoundOrDeleted.ToString() } };
                }
                var template = IoC.Container.Resolve<DocumentTemplateRepository>().GetByID(uri.GetLongUriVariableValue("TemplateID"));
                // A template that is missing or soft-deleted cannot be used to create a document.
                if (template == null || template.Deleted)
                {
                    return new ExtendedResRep(new DocumentEditResource()) { Errors = new[] { ResourceNotFoundLabels.DocumentTemplateNotFoundOrDeleted.ToString() } };
                }
                return new ExtendedResRep(new DocumentEditResource(uri));
            }
            if (requestedResource.IsResourceType(typeof(DocumentEditNamespaceNameDocumentNameResourceURI)))
            {
                var uri = requestedResource.GetResource<DocumentEditNamespaceNameDocumentNameResourceURI>();
                if (FindDocument(uri) == null)
                {
                    return new ExtendedResRep(new DocumentEditResource()) { Errors = new[] { ResourceNotFoundLabels.DocumentEditNotFoundOrDeleted.ToString() } };
                }
                return new ExtendedResRep(new DocumentEditResource(uri));
            }
            if (requestedResource.IsResourceType(typeof(DocumentEditNamespaceNameDocumentNameDeletedResourceURI)))
            {
                var uri = requestedResource.GetResource<DocumentEditNamespaceNameDocumentNameDeletedResourceURI>();
                // Restore must find a document that is really marked deleted; a live document is
                // refused with its own label.
                var document = queryRepository.FindDeletedByNamespaceAndDocument(uri.GetLongUriVariableValue("NamespaceID"), uri.GetLongUriVariableValue("DocumentID"));
                if (document == null || !document.Deleted)
                {
                    return new ExtendedResRep(new DocumentEditResource()) { Errors = new[] { ResourceNotFoundLabels.DocumentEditNotFoundOrUnDeleted.ToString() } };
                }
                return new ExtendedResRep(new DocumentEditResource(uri));
            }
            // Any other URI type reaching this handler throws rather than answering.
            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource.ToString());
        }

        /// <summary>
        /// Builds the document from the template of the URI and the posted values, with 201.
        /// </summary>
        [ResourcePostHandler]
        public object PostHandler(DocumentEditResource data)
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            Document document;

            var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            using (var transaction = unitOfWork.BeginTransaction())
            {
                // The template comes from the TemplateID of the create URI, so POST is meant only
                // for the namespace-with-template shape.
                var template = IoC.Container.Resolve<DocumentTemplateRepository>().GetByID(requestedResource
                    .GetResource<DocumentEditNamespaceNameResourceURI>().GetLongUriVariableValue("TemplateID"));
                // The template builds the entity first, and the posted values are copied over it
                // before validation.
                document = template.ConstructEntity();
                data.CopyTo(document);

                ValidationResult result = document.ValidateForCheckin();
                if (!result.IsValid)
                {
                    // Returning here disposes the transaction without Commit, so nothing is saved;
                    // the posted data is sent back along with the message.
                    return new ExtendedResRep(data) { Errors = new[] { new ValidationStringifier(result).Message } };
                }
                IoC.Container.Resolve<IDataRepository>().Add(document);
                transaction.Commit();
            }
            // Set only after the commit succeeds.
            SetStatusCode(HttpStatusCode.Created);
            // The new document's URI is built from document.Data.Parent.ID and the id that Add
            // gave the document.
            return new ExtendedResRep(new DocumentEditResource(
                new DocumentEditNamespaceNameDocumentNameResourceURI(document.Data.Parent.ID, document.ID)));
        }

        /// <summary>
        /// Restores a deleted document, or updates the document the lookup of /document finds.
        /// </summary>
        [ResourcePutHandler]
        public object PutHandler(DocumentEditResource data)
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            var repository = IoC.Container.Resolve<IDataRepository>();
            var queryRepository = IoC.Container.Resolve<DocumentRepository>();
            var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();

            // A PUT on the deleted-document URI restores; any other URI is treated as an edit.
            if (requestedResource.IsResourceType(typeof(DocumentEditNamespaceNameDocumentNameDeletedResourceURI)))
            {
                var uri = requestedResource.GetResource<DocumentEditNamespaceNameDocumentNameDeletedResourceURI>();
                var document = queryRepository.FindDeletedByNamespaceAndDocument(uri.GetLongUriVariableValue("NamespaceID"), uri.GetLongUriVariableValue("DocumentID"));
                if (document == null || !document.Deleted)
                {
                    return new ExtendedResRep { Errors = new[] { ResourceNotFoundLabels.DocumentEditNotFoundOrUnDeleted.ToString() } };
                }
                using (var transaction = unitOfWork.BeginTransaction())
                {
                    // Restoring only clears the flag and saves; the posted data is neither copied
                    // nor validated.
                    document.Deleted = false;
                    repository.Add(document);
                    transaction.Commit();
                }
            }
            else
            {
                var uri = requestedResource.GetResource<DocumentEditNamespaceNameDocumentNameResourceURI>();
                using (var transaction = unitOfWork.BeginTransaction())
                {
                    // The lookup runs inside the transaction, so the same transaction covers the
                    // check, the copy and the save.
                    var document = FindDocument(uri);
                    if (document == null)
                    {
                        return new ExtendedResRep { Errors = new[] { ResourceNotFoundLabels.DocumentEditNotFoundOrDeleted.ToString() } };
                    }
                    data.CopyTo(document);

                    ValidationResult result = document.ValidateForCheckin();
                    if (!result.IsValid)
                    {
                        // As in POST, leaving the using block without Commit drops the copied
                        // changes.
                        return new ExtendedResRep { Errors = new[] { new ValidationStringifier(result).Message } };
                    }
                    repository.Add(document);
                    transaction.Commit();
                }
            }
            // A null body means the restore or update succeeded.
            return null;
        }

        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            // FindDocument refuses documents that are already deleted or mismatched before the
            // delete runs.
            var document = FindDocument(IoC.Container.Resolve<RequestedResource>().GetResource<DocumentEditNamespaceNameDocumentNameResourceURI>());
            if (document == null)
            {
                return new ExtendedResRep { Errors = new[] { ResourceNotFoundLabels.DocumentEditNotFoundOrDeleted.ToString() } };
            }
            // The delete itself is left to the base handler's default, given the document id.
            return DefaultDeleteHandler<Document>(document.ID);
        }

        /// <summary>
        /// The undeleted document of the URI in its undeleted namespace, or null: as for /document, the
        /// namespace that the lookup returns for an unknown document is refused.
        /// </summary>
        private static Document FindDocument(DocumentEditNamespaceNameDocumentNameResourceURI uri)
        {
            var queryRepository = IoC.Container.Resolve<DocumentRepository>();
            var documentId = uri.GetLongUriVariableValue("DocumentID");
            var namespaceEntity = queryRepository.FindNamespaceByID(uri.GetLongUriVariableValue("NamespaceID"));
            // This lookup can return a document other than the one asked for, so its id is
            // compared below.
            var document = queryRepository.FindByNamespaceAndDocumentOrReturnDefault(uri.GetLongUriVariableValue("NamespaceID"), documentId);
            // Null when the document is missing or deleted, when its id differs from the URI's
            // (for example, the URI asks for 42 and the lookup returns 7), or when the namespace
            // is deleted.
            return document == null || document.Deleted || documentId != document.ID || namespaceEntity.Deleted ? null : document;
        }
    }
}
