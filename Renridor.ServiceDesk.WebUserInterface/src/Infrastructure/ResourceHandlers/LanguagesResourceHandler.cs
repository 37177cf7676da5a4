/*
 * Serves the list of languages, live or deleted. GET checks which of the two registered URI types
 * was requested and wraps a LanguagesResource built from that URI. Any other type throws
 * ApplicationException, and GetEmptyResource supplies a blank list.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(typeof(LanguagesResourceURI),
    typeof(LanguagesDeletedResourceURI))]
    public class LanguagesResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            // The requested URI is read from the container rather than from a base-class member.
            var resource = IoC.Container.Resolve<RequestedResource>();
            if(resource.IsResourceType(typeof(LanguagesResourceURI)))
            {
                return new ExtendedResRep(new LanguagesResource(resource.GetResource<LanguagesResourceURI>()));
            }
            if(resource.IsResourceType(typeof(LanguagesDeletedResourceURI)))
            {
                return new ExtendedResRep(new LanguagesResource(resource.GetResource<LanguagesDeletedResourceURI>()));
            }
            throw new ApplicationException("Cannot find proper initializer for resource: " + resource.Resource);
        }

        public override object GetEmptyResource()
        {
            return new LanguagesResource();
        }
    }
}
