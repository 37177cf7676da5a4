/*
 * Serves GET requests for the email list and its deleted variant. GetHandler resolves the current
 * RequestedResource, matches it against the two URI types named in the ResourceHandler attribute,
 * and returns an EmailsResource wrapped in ExtendedResRep.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers {
	[Component]
	[ResourceHandler(
		typeof(EmailsResourceURI),
		typeof(EmailsDeletedResourceURI)
	)]
	public class EmailsResourceHandler : ResourceHandlerBase {

		[ResourceGetHandler]
		public Object GetHandler() {
			RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
			if (requestedResource.IsResourceType(typeof(EmailsResourceURI))){
				return new ExtendedResRep(new WebUserInterface.Infrastructure.ResourceRepresentations.EmailsResource());			
			} else if (requestedResource.IsResourceType(typeof(EmailsDeletedResourceURI))) {
				// Only the deleted form passes its URI to the constructor; a resource of neither
				// type throws ApplicationException naming the resource.
				EmailsDeletedResourceURI resourceURI = requestedResource.GetResource<EmailsDeletedResourceURI>();
				
				return new ExtendedResRep(new WebUserInterface.Infrastructure.ResourceRepresentations.EmailsResource(resourceURI));
			
			
			} else {
				throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
			}			
		}

		public override Object GetEmptyResource() {
			return new WebUserInterface.Infrastructure.ResourceRepresentations.EmailsResource();
		}
	}
}
