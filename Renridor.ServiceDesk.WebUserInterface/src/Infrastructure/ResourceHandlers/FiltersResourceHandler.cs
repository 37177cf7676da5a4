/*
 * Serves GET requests for the two filter URI types by wrapping a FiltersResource, built from
 * whichever URI was requested, in an ExtendedResRep.
 */
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{

    [Component]
    [ResourceHandler(typeof (FiltersResourceURI), typeof(FiltersIUserMyIDResourceURI))]
    public class FiltersResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            var resource = IoC.Container.Resolve<RequestedResource>();

            // The user-specific URI type is tried first; a request matching neither type ends in
            // an ApplicationException naming the resource.
            if (resource.IsResourceType(typeof(FiltersIUserMyIDResourceURI)))
            {
                return new ExtendedResRep(new FiltersResource(resource.GetResource<FiltersIUserMyIDResourceURI>()));
            }
            if (resource.IsResourceType(typeof(FiltersResourceURI)))
            {
                return new ExtendedResRep(new FiltersResource(resource.GetResource<FiltersResourceURI>()));
            }

            throw new System.ApplicationException("Cannot find proper initializer for resource: " + resource.Resource);
        }

        /// <summary>
        /// Returns a FiltersResource from its parameterless constructor.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new FiltersResource();
        }
    }
}
