/*
 * Serves GET requests for contact templates in their live and deleted forms. The current
 * RequestedResource is taken from the IoC container and tested against the two URI types in the
 * ResourceHandler attribute. The typed URI then goes to the matching ContactTemplatesResource
 * constructor, and the result is wrapped in an ExtendedResRep.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(typeof(ContactTemplatesResourceURI), typeof(ContactTemplatesDeletedResourceURI))]
    public class ContactTemplatesResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            var resource = IoC.Container.Resolve<RequestedResource>();
            if (resource.IsResourceType(typeof(ContactTemplatesResourceURI)))
            {
                // The typed URI is extracted only after IsResourceType confirms the match, so
                // GetResource is never asked for a type the request does not carry.
                ContactTemplatesResourceURI resourceURI = resource.GetResource<ContactTemplatesResourceURI>();
                return new ExtendedResRep(new ContactTemplatesResource(resourceURI));
            }
            else if (resource.IsResourceType(typeof(ContactTemplatesDeletedResourceURI)))
            {
                ContactTemplatesDeletedResourceURI resourceURI = resource.GetResource<ContactTemplatesDeletedResourceURI>();
                return new ExtendedResRep(new ContactTemplatesResource(resourceURI));
            }
            else
            {
                // Thrown only when the request matches neither the live nor the deleted contact
                // templates URI.
                throw new ApplicationException("Cannot find proper initializer for resource: " + resource.Resource);
            }

        }

        /// <summary>
        /// Returns a ContactTemplatesResource built without a URI, the same type the GET branches
        /// return.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new ContactTemplatesResource();
        }
    }
}
