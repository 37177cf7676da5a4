/*
 * Serves GET requests for the category list and its deleted variant. GetHandler resolves the
 * current RequestedResource from the container, checks which of the two URI types registered in
 * the attribute it matches, and wraps a matching CategoriesResource in an ExtendedResRep;
 * GetEmptyResource supplies an unpopulated representation.
 */
using System;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers {
	[Component]
	[ResourceHandler(
		typeof(CategoriesResourceURI), 
		typeof(CategoriesDeletedResourceURI)
	)]
	public class CategoriesResourceHandler : ResourceHandlerBase {
		[ResourceGetHandler]
		public Object GetHandler() {
			RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

			// The deleted URI is checked first and passed to the constructor so the representation
			// can read it, while the plain list needs no URI; any other resource type throws.
			if (requestedResource.IsResourceType(typeof(CategoriesDeletedResourceURI))) {
				CategoriesDeletedResourceURI resourceURI = requestedResource.GetResource<CategoriesDeletedResourceURI>();
				
				return new ExtendedResRep(new WebUserInterface.Infrastructure.ResourceRepresentations.CategoriesResource(resourceURI));
			
			} else if (requestedResource.IsResourceType(typeof(CategoriesResourceURI))){
				return new ExtendedResRep(new WebUserInterface.Infrastructure.ResourceRepresentations.CategoriesResource());
			
			} else {

				throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
			}			
		}

		public override Object GetEmptyResource() {
			return new WebUserInterface.Infrastructure.ResourceRepresentations.CategoriesResource();
		}
	}
}
