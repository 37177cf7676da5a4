/*
 * Answers GET for a namespace-history URI that carries a NamespaceID and an ID. The ID is looked
 * up as a document history entry, and the response is either a NamespaceHistoryResource bound to
 * the same URI or an empty one carrying a not-found error.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.HelpDesk.Documents;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
	[Component]
	[ResourceHandler(typeof(NamespaceHistoryNamespaceNameIDResourceURI))]
	public class NamespaceHistoryResourceHandler : ResourceHandlerBase
	{
		public override object GetEmptyResource()
		{
			return new NamespaceHistoryResource();
		}
		#region NamespaceHistory

		/// <summary>
		/// GETs a specific document.
		/// </summary>
		[ResourceGetHandler]
		public object GetHandler()
		{
			return GetResourceBase();
		}

		private static ExtendedResRep GetResourceBase()
		{
			var resource = IoC.Container.Resolve<RequestedResource>();
			if (resource.IsResourceType(typeof(NamespaceHistoryNamespaceNameIDResourceURI)))
			{
				var document = resource.GetResource<NamespaceHistoryNamespaceNameIDResourceURI>();
				document.GetLongUriVariableValue("NamespaceID");
				// The lookup goes through DocumentHistoryEntryRepository using this ID alone.
				var documentId1 = document.GetLongUriVariableValue("ID");

				var documentRepo = IoC.Container.Resolve<DocumentHistoryEntryRepository>();
				var docVersion = documentRepo.GetByID(documentId1);
				// A missing entry produces an error in the body instead of an exception, so the
				// caller still receives a representation.
				if (docVersion == null)
					return new ExtendedResRep(new NamespaceHistoryResource())
					{
						Errors = new[] { ResourceNotFoundLabels.NamespaceHistoryNotFoundOrDeletedForID.ToString() }
					};

				return new ExtendedResRep(new NamespaceHistoryResource(resource.GetResource<NamespaceHistoryNamespaceNameIDResourceURI>()));
			}
			// Reachable only for a URI of another exact type, since IsResourceType does not match
			// subclasses.
			throw new ApplicationException("Cannot find proper initializer for resource: "+resource.Resource);
		}

		#endregion
	}
}
