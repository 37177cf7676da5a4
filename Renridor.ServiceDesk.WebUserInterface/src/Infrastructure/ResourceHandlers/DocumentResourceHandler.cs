/*
 * Serves GET, PUT and DELETE for documents addressed three ways: by namespace and document ID, by
 * namespace alone, or by namespace and document ID in a deleted view. Each handler resolves the
 * RequestedResource from the IoC container, picks its branch from the URI type and reads the long
 * NamespaceID and DocumentID variables. Writes run inside a unit-of-work transaction: request data
 * is copied onto the loaded Document, validated for check-in, added to the IDataRepository and
 * committed, while the deleted view only restores a soft-deleted document. Lookup and validation
 * failures come back as an ExtendedResRep carrying error text, and successful PUTs return null.
 */
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.HelpDesk.Documents;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// Binds this handler to the three document URI shapes; the branches below test for these same
    /// types, and any other type reaching GetResourceBase throws.
    /// </summary>
    [ResourceHandler(new[] { typeof(DocumentNamespaceNameDocumentNameResourceURI),typeof(DocumentNamespaceNameResourceURI),typeof(DocumentNamespaceNameDocumentNameDeletedResourceURI) }), Component]
    public class DocumentResourceHandler : ResourceHandlerBase
    {
        // Returns a new, empty DocumentResource on every call, so no instance is shared between
        // calls.
        public override object GetEmptyResource()
        {
            return new DocumentResource();
        }

        // GET delegates to GetResourceBase, which does the lookups and builds the representation
        // from the URI.
        [ResourceGetHandler]
        public object GetHandler()
        {
            return GetResourceBase();
        }

        // PUT branches on the URI type: the deleted view restores a document, the named URI
        // updates that document, and the namespace-only URI updates whatever the lookup returns
        // for document ID 0. Every success path falls through to return null; every failure
        // returns early with an ExtendedResRep holding one error message.
        [ResourcePutHandler]
        public object PutHandler(DocumentResource data)
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            var repository = IoC.Container.Resolve<IDataRepository>();
            var queryRepository = IoC.Container.Resolve<DocumentRepository>();
            // Restore path: the body in data is ignored, only the Deleted flag changes, and no
            // check-in validation runs.
            if (requestedResource.IsResourceType(typeof(DocumentNamespaceNameDocumentNameDeletedResourceURI)))
            {
                var namespaceId = requestedResource.GetResource<DocumentNamespaceNameDocumentNameDeletedResourceURI>().GetLongUriVariableValue("NamespaceID");
                var documentId = requestedResource.GetResource<DocumentNamespaceNameDocumentNameDeletedResourceURI>().GetLongUriVariableValue("DocumentID");

                // This lookup runs before the transaction opens, so a missing document is reported
                // without starting one.
                var document = queryRepository.FindDeletedByNamespaceAndDocument(namespaceId, documentId);
                if (document == null)
                {
                    return new ExtendedResRep { Errors = new[] { ResourceNotFoundLabels.DocumentNotFoundOrUnDeleted.ToString() } };
                }


                var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                using (var tx = unitOfWork.BeginTransaction())
                {
                    // Clearing the flag and passing the same entity to Add is how the restore is
                    // saved; Add is used here for existing entities as well as for new ones.
                    document.Deleted = false;

                    repository.Add(document);
                    tx.Commit();
                }
            }
            else
            {
                if (requestedResource.IsResourceType(typeof (DocumentNamespaceNameDocumentNameResourceURI)))
                {
                    var namespaceId =requestedResource
                    .GetResource<DocumentNamespaceNameDocumentNameResourceURI>().GetLongUriVariableValue("NamespaceID");
                    var documentId = requestedResource
                        .GetResource<DocumentNamespaceNameDocumentNameResourceURI>().GetLongUriVariableValue("DocumentID");

                    var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                    // Here the lookup runs inside the transaction, so the read and the write of
                    // the document share it.
                    using (var tx = unitOfWork.BeginTransaction())
                    {
                        // The lookup may return a default document rather than the one asked for,
                        // so a document other than the one named is reported as not found.
                        var document = queryRepository.FindByNamespaceAndDocumentOrReturnDefault(namespaceId, documentId);
                        if (document == null || documentId != document.ID)
                        {
                            return new ExtendedResRep { Errors = new[] { ResourceNotFoundLabels.DocumentNotFoundOrDeleted.ToString() } };
                        }

                        // Request fields are copied onto the loaded entity before validation, so
                        // ValidateForCheckin judges the merged state, not the request alone.
                        data.CopyTo(document);

                        ValidationResult result = document.ValidateForCheckin();
                        // Returning inside the using block leaves without calling Commit; the
                        // transaction is disposed as the block exits.
                        if (!result.IsValid)
                        {
                            return new ExtendedResRep { Errors = new[] { new ValidationStringifier(result).Message } };
                        }
                        repository.Add(document);
                        tx.Commit();
                    }
                }
                else
                {
                    var namespaceId = requestedResource
                        .GetResource<DocumentNamespaceNameResourceURI>().GetLongUriVariableValue("NamespaceID");
                    var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                    using (var tx = unitOfWork.BeginTransaction())
                    {
                        // With no document named, 0 is passed as the document ID and the entity
                        // updated is whatever the lookup returns for the namespace; there is no ID
                        // comparison, since no ID was asked for.
                        var document = queryRepository.FindByNamespaceAndDocumentOrReturnDefault(namespaceId, 0);
                        
                        data.CopyTo(document);

                        ValidationResult result = document.ValidateForCheckin();
                        if (!result.IsValid)
                        {
                            return new ExtendedResRep { Errors = new[] { new ValidationStringifier(result).Message } };
                        }
                        repository.Add(document);
                        tx.Commit();
                    }
                }
            }
            // Null is the success result for all three PUT branches; only failures carry a body.
            return null;
        }

        // DELETE resolves the target document first, then hands its ID to the base
        // DefaultDeleteHandler. This handler has no branch for the deleted-view URI; any URI other
        // than the named one is read as namespace-only.
        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            Document document;
            if (requestedResource.IsResourceType(typeof(DocumentNamespaceNameDocumentNameResourceURI)))
            {
                var namespaceId = requestedResource
                .GetResource<DocumentNamespaceNameDocumentNameResourceURI>().GetLongUriVariableValue("NamespaceID");
                var documentId = requestedResource
                    .GetResource<DocumentNamespaceNameDocumentNameResourceURI>().GetLongUriVariableValue("DocumentID");
                var repository = IoC.Container.Resolve<DocumentRepository>();
                document = repository.FindByNamespaceAndDocumentOrReturnDefault(namespaceId, documentId);
                if (document == null || documentId != document.ID)
                {
                    return new ExtendedResRep { Errors = new[] { ResourceNotFoundLabels.DocumentNotFoundOrDeleted.ToString() } };
                }
            }
            else
            {
                var namespaceId = requestedResource
                .GetResource<DocumentNamespaceNameResourceURI>().GetLongUriVariableValue("NamespaceID");
                var repository = IoC.Container.Resolve<DocumentRepository>();
                document = repository.FindByNamespaceAndDocumentOrReturnDefault(namespaceId, 0);

            }

            // The namespace-only lookup may return a default document, so the ID deleted is the one
            // found; a named document that is not found is rejected above.
            return DefaultDeleteHandler<Document>(document.ID);
        }

        // Builds the GET result for the three URI types. On success the representation is
        // constructed from the URI object itself, and the loaded entities only decide whether the
        // resource exists. On failure an empty DocumentResource is wrapped with the error, so the
        // response keeps the representation's shape.
        private static ExtendedResRep GetResourceBase()
        {
            var queryRepository = IoC.Container.Resolve<DocumentRepository>();
            var documentResource = new DocumentResource();

            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            if (requestedResource.IsResourceType(typeof(DocumentNamespaceNameDocumentNameResourceURI)))
            {
                var namespaceIDVariableValue = requestedResource.GetResource<DocumentNamespaceNameDocumentNameResourceURI>().GetLongUriVariableValue("NamespaceID");
                var documentIDVariableValue = requestedResource.GetResource<DocumentNamespaceNameDocumentNameResourceURI>().GetLongUriVariableValue("DocumentID");
                var namespaceEntity = queryRepository.FindNamespaceByID(namespaceIDVariableValue);
                var document = queryRepository.FindByNamespaceAndDocumentOrReturnDefault(namespaceIDVariableValue, documentIDVariableValue);
                // A named document counts as missing if the lookup returned nothing, returned it
                // deleted, returned a different ID, or its namespace is deleted; e.g. asking for
                // document 7 and getting back document 3 fails the ID test.
                if (document == null || document.Deleted  || documentIDVariableValue != document.ID || namespaceEntity.Deleted)
                {
                    return new ExtendedResRep(documentResource) { Errors = new[] { ResourceNotFoundLabels.DocumentNotFoundOrDeleted.ToString() } };
                }
                return new ExtendedResRep(new DocumentResource(requestedResource.GetResource<DocumentNamespaceNameDocumentNameResourceURI>()));
            }
            else if (requestedResource.IsResourceType(typeof(DocumentNamespaceNameResourceURI)))
            {
                var namespaceIDVariableValue = requestedResource.GetResource<DocumentNamespaceNameResourceURI>().GetLongUriVariableValue("NamespaceID");
                var namespaceEntity = queryRepository.FindNamespaceByID(namespaceIDVariableValue);
                // The namespace-only URI checks only that the namespace exists; no document is
                // loaded.
                if (namespaceEntity == null)
                {
                    return new ExtendedResRep(documentResource) { Errors = new[] { ResourceNotFoundLabels.NamespaceNotFoundOrDeleted.ToString() } };
                }
                return new ExtendedResRep(new DocumentResource(requestedResource.GetResource<DocumentNamespaceNameResourceURI>()));
            }
            else if (requestedResource.IsResourceType(typeof(DocumentNamespaceNameDocumentNameDeletedResourceURI)))
            {
                var namespaceIDVariableValue = requestedResource.GetResource<DocumentNamespaceNameDocumentNameDeletedResourceURI>().GetLongUriVariableValue("NamespaceID");
                var documentIDVariableValue = requestedResource.GetResource<DocumentNamespaceNameDocumentNameDeletedResourceURI>().GetLongUriVariableValue("DocumentID");

                var document = queryRepository.FindDeletedByNamespaceAndDocument(namespaceIDVariableValue, documentIDVariableValue);
                // The Deleted flag is checked again on the result, so only a document still marked
                // deleted is served through this view.
                if (document == null || !document.Deleted)
                {
                    return new ExtendedResRep(documentResource) { Errors = new[] { ResourceNotFoundLabels.DocumentNotFoundOrUnDeleted.ToString() } };
                }
                return new ExtendedResRep(new DocumentResource(requestedResource.GetResource<DocumentNamespaceNameDocumentNameDeletedResourceURI>()));
            }
            else
                throw new System.ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
        }
    }
}
