using System;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
	/// <summary>
	/// Provides methods for manipulating Account templates resource.
	/// </summary>
	[Component]
    [ResourceHandler(new[] { typeof(AccountTemplatesResourceURI), typeof(AccountTemplatesDeletedResourceURI) })]
	public class AccountTemplatesResourceHandler : ResourceHandlerBase
	{
		/// <summary>
		/// Processes whole AccountTemplates resource with sub-entries and collections (level-of-detail=3) and catches exceptions when already deleted with level-of-detail=1
		/// provides for data-model media-format-negotiation binding.
		/// </summary>
		[ResourceGetHandler]
		public object GetHandler()
		{
			// Which URI type the request holds decides which constructor builds the resource
			// below.
			var requestedResource = IoC.Container.Resolve<RequestedResource>();
			if (requestedResource.IsResourceType(typeof(AccountTemplatesResourceURI)))
			{
				return new ExtendedResRep(new AccountTemplatesResource(requestedResource.GetResource<AccountTemplatesResourceURI>()));
			}
			else if (requestedResource.IsResourceType(typeof(AccountTemplatesDeletedResourceURI)))
			{
				// The deleted-templates URI builds the same AccountTemplatesResource type, only
				// from a different URI class.
				return new ExtendedResRep(new AccountTemplatesResource(requestedResource.GetResource<AccountTemplatesDeletedResourceURI>()));
			}
			// Any URI type other than the two registered for this handler is an error, not an
			// empty result.
			throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
		}

		/// <summary>
		/// Provides empty resource for model-binding and media-format-negotiation.
		/// </summary>
		public override object GetEmptyResource()
		{
			return new AccountTemplatesResource();
		}
	}
}
