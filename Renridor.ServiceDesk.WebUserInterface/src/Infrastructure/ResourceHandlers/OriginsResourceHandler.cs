/*
 * Serves GET requests for the two origins URI types. It picks a representation based on which type
 * the current request matches, and wraps that representation in ExtendedResRep.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(
        typeof(OriginsResourceURI),
        typeof(OriginsDeletedResourceURI)
        )]
    public class OriginsResourceHandler : ResourceHandlerBase
    {

        [ResourceGetHandler]
		public object GetHandler()
		{
            var resource = IoC.Container.Resolve<RequestedResource>();
            // The deleted type is tested first, so a request matching both types takes the deleted
            // branch.
            if (resource.IsResourceType(typeof(OriginsDeletedResourceURI)))
            {
                return new ExtendedResRep(new OriginsResource(resource.GetResource<OriginsDeletedResourceURI>()));
            }
            if (resource.IsResourceType(typeof(OriginsResourceURI)))
            {
                return new ExtendedResRep(new OriginsResource());
            }
            // Any other resource type reaching this handler raises an exception that names the
            // resource.
            throw new ApplicationException("Cannot find proper initializer for resource: " + resource.Resource);
		}

        /// <summary>
        /// Returns the plain origins resource, built without any URI.
        /// </summary>
        public override object GetEmptyResource() 
        {
            return new OriginsResource();
        }
    }
}
