using System;
using System.Web;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
	/// <summary>
	/// Provides methods for manipulating EmailNotifications resource.
	/// </summary>
    [ResourceHandler(new Type[] { typeof(EmailNotificationsResourceURI), typeof(EmailNotificationsDeletedResourceURI) })]
    [Component]
    public class EmailNotificationsResourceHandler : ResourceHandlerBase
	{
		/// <summary>
		/// Processes whole EmailNotifications resource with sub-entries and collections (level-of-detail=3) and catches exceptions when already deleted with level-of-detail=1
		/// provides for data-model media-format-negotiation binding.
		/// </summary>
		[ResourceGetHandler]
		public object GetHandler()
		{
			// Both the live and the deleted URI types build the same EmailNotificationsResource,
			// only from different URI classes.
			var requestedResource = IoC.Container.Resolve<RequestedResource>();
			if (requestedResource.IsResourceType(typeof(EmailNotificationsResourceURI)))
			{
				return new ExtendedResRep(new EmailNotificationsResource(requestedResource.GetResource<EmailNotificationsResourceURI>()));
			}
			else if (requestedResource.IsResourceType(typeof(EmailNotificationsDeletedResourceURI)))
			{
				return new ExtendedResRep(new EmailNotificationsResource(requestedResource.GetResource<EmailNotificationsDeletedResourceURI>()));
			}
			
		    // Reached when the URI is neither of the two types registered in ResourceHandler; this
		    // throws instead of returning an empty resource.
		    throw new ApplicationException("Cannot finder proper resource initializer for type: " + requestedResource.Resource.ToString());
		}

        /// <summary>
        /// Provides empty resource for model-binding and media-format-negotiation.
        /// </summary>
        public override object GetEmptyResource()
        {
            // Empty instance with no URI attached, used for binding and negotiation.
            return new EmailNotificationsResource();
        }
    }
}
