/*
 * Serves one history entry of a document, addressed by the namespace, document and entry IDs in
 * the URI. GET returns the entry as a representation, or an empty one carrying a not-found error
 * when the entry is missing or belongs elsewhere. PUT copies the entry's data back into the
 * current document inside a unit-of-work transaction. Both paths resolve RequestedResource and the
 * repositories from IoC on each call instead of holding state.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.HelpDesk.Documents;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
	/// <summary>
	/// Combined get/put/delete handler for Document Entity. Required by automatic media-type negotiation and data binding to domain objects.
	/// </summary>
	[ResourceHandler(new Type[] {typeof(DocumentHistoryNamespaceNameDocumentNameIDResourceURI) })]
	[Component]
	public class DocumentHistoryResourceHandler : ResourceHandlerBase
	{
		/// <summary>
		/// Provide empty entity. Required by automatic media-type negotiation and data binding
		/// <see cref="ResourceHandlerBase.GetEmptyResource"/>
		/// </summary>
		public override object GetEmptyResource()
		{
			return new DocumentHistoryResource();
		}

		/// <summary>
		/// Define GET handler for resource. Required by automatic media-type negotiation and data binding
		/// </summary>
		[ResourceGetHandler]
		public object GetHandler()
		{
			// The GET logic lives in GetResourceBase, and this handler only forwards its result,
			// which may be null.
			return GetResourceBase();
		}

		/// <summary>
		/// Process PUT method. Copies historical version into current.
		/// Required by automatic media-type negotiation and data binding
		/// </summary>		
		[ResourcePutHandler]
		public object PutHandler(DocumentResource data)
		{
			var requestedResource = IoC.Container.Resolve<RequestedResource>();
			var repository = IoC.Container.Resolve<IDataRepository>();
			var historyEntryRepository = IoC.Container.Resolve<DocumentHistoryEntryRepository>();
			var documentRepository = IoC.Container.Resolve<DocumentRepository>();

			// For any other URI type, nothing is read or written, and the method falls through to
			// return null.
			if (requestedResource.IsResourceType(typeof(DocumentHistoryNamespaceNameDocumentNameIDResourceURI)))
			{
				long namespaceID = requestedResource.GetResource<DocumentHistoryNamespaceNameDocumentNameIDResourceURI>().GetLongUriVariableValue("NamespaceID");
				long previousVersionDocumentHistoryEntryID = requestedResource.GetResource<DocumentHistoryNamespaceNameDocumentNameIDResourceURI>().GetLongUriVariableValue("ID");

				var previousVersionDocumentHistoryEntry = historyEntryRepository.GetByID(previousVersionDocumentHistoryEntryID);
				if (previousVersionDocumentHistoryEntry != null)
				{
					// The restore goes ahead only when the entry's document lies in the namespace
					// named by the URI.
					if (previousVersionDocumentHistoryEntry.Document.Data.Parent.ID == namespaceID)
					{
						var document = documentRepository.GetByID(previousVersionDocumentHistoryEntry.Document.ID);

						// commit transaction to save all changes.
						var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
						// CopyFrom and Add both run before Commit, so the change is committed only
						// if both complete.
						using (var tx = unitOfWork.BeginTransaction())
						{
							document.Data.CopyFrom(previousVersionDocumentHistoryEntry.Data);
							repository.Add(document);
							tx.Commit();
						}
					}
				}
			}

			// Null is returned on every path, so the response does not show whether a restore took
			// place.
			return null;
		}

		private static ExtendedResRep GetResourceBase()
		{
			var requestedResource = IoC.Container.Resolve<RequestedResource>();

			if (requestedResource.IsResourceType(typeof(DocumentHistoryNamespaceNameDocumentNameIDResourceURI)))
			{
				DocumentHistoryNamespaceNameDocumentNameIDResourceURI uri = requestedResource.GetResource<DocumentHistoryNamespaceNameDocumentNameIDResourceURI>();
				long namespaceID = uri.GetLongUriVariableValue("NamespaceID");
				long documentID = uri.GetLongUriVariableValue("DocumentID");
				long documentHistoryEntryID = uri.GetLongUriVariableValue("ID");

				var documentHistoryEntryRepository = IoC.Container.Resolve<DocumentHistoryEntryRepository>();
				var documentHistoryEntry = documentHistoryEntryRepository.GetByID(documentHistoryEntryID);

				// The null check comes first so the && chain stops before dereferencing a missing
				// entry. Example: for a URI with NamespaceID 3, DocumentID 10 and ID 42, the
				// request succeeds only if entry 42 belongs to document 10 in namespace 3. If
				// entry 42 belongs to document 11, the error representation is returned.
				if ((documentHistoryEntry != null)
				    && (documentHistoryEntry.Document.Data.Parent.ID == namespaceID)
				    && (documentHistoryEntry.Document.ID == documentID))
				{
					return new ExtendedResRep(new DocumentHistoryResource(requestedResource.GetResource<DocumentHistoryNamespaceNameDocumentNameIDResourceURI>()));
				}
				else
				{
					return new ExtendedResRep(new DocumentHistoryResource())
					       	{
								Errors = new[] { ResourceNotFoundLabels.DocumentHistoryNotFoundOrDeleted.ToString() }
					       	};
				}
			}

			return null;
		}
	}
}
