/*
 * Serves GET requests for a document's version history, addressed by namespace and document IDs.
 * GetHandler reads both IDs from the requested URI and looks the document up through
 * DocumentRepository. If the document matches, it returns a DocumentHistoriesResource built from
 * the URI. Otherwise it returns an empty history carrying a not-found error. GetEmptyResource
 * supplies a bare DocumentHistoriesResource for the blank URI.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
	using System;

	using Renridor.ServiceDesk.HelpDesk;
	using Renridor.ServiceDesk.HelpDesk.Documents;
	using Renridor.ServiceDesk.Infrastructure.DataAccess;
	using Renridor.ServiceDesk.Infrastructure.Domain;
	using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
	using Renridor.ServiceDesk.Infrastructure.Localization;
	using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

	/// <summary>
	/// DocumentHistoriesResource HTTP method hander
	/// </summary>
	[Component()]
	[ResourceHandler(typeof(DocumentHistoriesNamespaceNameDocumentNameResourceURI))]
	public class DocumentHistoriesResourceHandler : ResourceHandlerBase
	{
		/// <summary>
		/// Return the collection of versions of the Document
		/// </summary>
		[ResourceGetHandler]
		public object GetHandler()
		{
			// The requested resource holds the URI that routed this request here, so it is
			// resolved on every call.
			RequestedResource res = IoC.Container.Resolve<RequestedResource>();

			//if it is retriving /Namespaces/DocSpaces/{NamespaceID}/Doc/{DocumentID}/History, return the collection of history of documentId and namespaceId
			if (res.IsResourceType(typeof(DocumentHistoriesNamespaceNameDocumentNameResourceURI)))
			{
				DocumentHistoriesNamespaceNameDocumentNameResourceURI resource = 
					res.GetResource<DocumentHistoriesNamespaceNameDocumentNameResourceURI>();

				long namespaceId = resource.GetLongUriVariableValue("NamespaceID");
				long docId = resource.GetLongUriVariableValue("DocumentID");

				DocumentRepository docRepository = IoC.Container.Resolve<DocumentRepository>();
				Document doc = docRepository.FindByNamespaceAndDocumentOrReturnDefault(namespaceId, docId);

				// A null result falls into the not-found branch. So does a document whose ID
				// differs from the requested docId.
				if (doc != null && doc.ID == docId)
				{
					// The history is built from the URI resource read again from res, not from the
					// IDs parsed above.
					return new ExtendedResRep(
						new DocumentHistoriesResource(
							res.GetResource<DocumentHistoriesNamespaceNameDocumentNameResourceURI>()));
				}
				else
				{
					// A missing or deleted document is reported in the body's Errors alongside an
					// empty history, not by an exception.
					return new ExtendedResRep(new DocumentHistoriesResource())
					{
						Errors = new string[] { ResourceNotFoundLabels.DocumentHistoriesNotFoundOrDeleted.ToString() },
					};
				}
			}
			else
			{
				// Reached only when the request resolved to a URI type other than the one this
				// handler checks.
				throw new ApplicationException(
					"Cannot find proper initializer for resource: " + res.Resource);
			}
		}

		/// <summary>
		/// Empty resource is retrieved via ’blank’ resource URI.
		/// </summary>
		/// <returns></returns>
		public override object GetEmptyResource()
		{
			return new DocumentHistoriesResource() { };
		}
	}
}
