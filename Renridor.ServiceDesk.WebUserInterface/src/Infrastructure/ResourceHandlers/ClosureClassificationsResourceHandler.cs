/*
 * Serves GET requests for closure classifications, with this handler registered for both the
 * normal and the deleted URI type. GetHandler resolves the current RequestedResource from the IoC
 * container and builds a ClosureClassificationsResource wrapped in an ExtendedResRep.
 * GetEmptyResource supplies a blank resource.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    using HelpDesk;
    using ResourceRepresentations;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

    [Component]
    [ResourceHandler(typeof(ClosureClassificationsResourceURI),
                     typeof(ClosureClassificationsDeletedResourceURI))]
    public class ClosureClassificationsResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            var identityContext = IoC.Container.Resolve<IdentityContext>();
            var requestedResource = IoC.Container.Resolve<RequestedResource>();

            // The deleted URI type is tested first, and only that branch passes its URI into the
            // resource. Any resource type outside the two registered ones ends in an
            // ApplicationException.
            if (requestedResource.IsResourceType(typeof(ClosureClassificationsDeletedResourceURI)))
            {
                var uri = requestedResource.GetResource<ClosureClassificationsDeletedResourceURI>();
                return new ExtendedResRep(new ClosureClassificationsResource(uri));
            }

            else if (requestedResource.IsResourceType(typeof(ClosureClassificationsResourceURI)))
            {
                return new ExtendedResRep(new ClosureClassificationsResource());
            }

            else
            {
                throw new System.ApplicationException("Cannot finder proper resource initializer for type: " +
                                                      requestedResource.Resource.ToString());
            }
        }

        public override System.Object GetEmptyResource()
        {
            return new ClosureClassificationsResource();
        }
    }
}
