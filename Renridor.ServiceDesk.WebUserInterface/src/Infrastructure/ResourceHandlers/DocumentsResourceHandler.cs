/*
 * Handles GET requests for document listings, across all documents or within one namespace, each
 * in a live and a deleted variant. The handler resolves the current RequestedResource and the
 * DocumentRepository, checks which of the four URI types was requested, and hands the typed URI to
 * the matching DocumentsResource constructor, which does the filtering. The two namespace variants
 * first look up the namespace. They return an ExtendedResRep carrying only an error label when the
 * namespace is missing or its deleted state does not match the variant.
 */
using System;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.HelpDesk.Documents;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [ResourceHandler(typeof(DocumentsNamespaceNameResourceURI),
                     typeof(DocumentsResourceURI),
                     typeof(DocumentsDeletedResourceURI),
                     typeof(DocumentsNamespaceNameDeletedResourceURI))]
    [Component]
    public class DocumentsResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            DocumentRepository repository = IoC.Container.Resolve<DocumentRepository>();

            if (requestedResource.IsResourceType(typeof(DocumentsNamespaceNameResourceURI)))
            {
                // NamespaceID comes from the URI template variables; the lookup result decides
                // between an error and a listing.
                long nsId = requestedResource.GetResource<DocumentsNamespaceNameResourceURI>().GetLongUriVariableValue("NamespaceID");
                Document namespaceDocument = repository.FindNamespaceByID(nsId);

                // A namespace that exists but is deleted is reported the same way as one that does
                // not exist, since this URI lists live namespaces only.
                if (namespaceDocument == null || namespaceDocument.Deleted)
                {
                    return new ExtendedResRep() {
                        Errors = new string[]
                        { ResourceNotFoundLabels.NamespaceNotFoundOrDeleted.ToString() }
                    };
                }

                return new ExtendedResRep(new DocumentsResource(requestedResource.GetResource<DocumentsNamespaceNameResourceURI>()));
            }

            if (requestedResource.IsResourceType(typeof (DocumentsNamespaceNameDeletedResourceURI)))
            {
                long nsId = requestedResource.GetResource<DocumentsNamespaceNameDeletedResourceURI>().GetLongUriVariableValue("NamespaceID");
                Document namespaceDocument = repository.FindNamespaceByID(nsId);

                // Inverse check: the deleted-namespace URI only lists namespaces marked deleted,
                // so a live namespace yields the NamespaceNotFoundOrUnDeleted error.
                if (namespaceDocument == null || !namespaceDocument.Deleted)
                {
                    return new ExtendedResRep() {
                        Errors = new string[]
                        { ResourceNotFoundLabels.NamespaceNotFoundOrUnDeleted.ToString() }
                    };
                }

                return new ExtendedResRep(new DocumentsResource(requestedResource.GetResource<DocumentsNamespaceNameDeletedResourceURI>()));
            }

            // The unscoped variants need no namespace lookup and go straight to the constructor.
            if (requestedResource.IsResourceType(typeof(DocumentsResourceURI)))
            {
                return new ExtendedResRep(new DocumentsResource(requestedResource.GetResource<DocumentsResourceURI>()));
            }

            if (requestedResource.IsResourceType(typeof(DocumentsDeletedResourceURI)))
            {
                return new ExtendedResRep(new DocumentsResource(requestedResource.GetResource<DocumentsDeletedResourceURI>()));
            }

            // Reached when the requested resource matches none of the four registered URI types.
            throw new ApplicationException("Cannot finder proper resource initializer for type: " + this.RequestedResource.Resource);
        }

        public override object GetEmptyResource()
        {
            return new DocumentsResource();
        }
    }
}
