/*
 * Answers GET requests for user templates, active or deleted. It resolves the current
 * RequestedResource from the IoC container and builds a UserTemplatesResource from whichever of
 * the two registered URI types the request holds. The result is wrapped in an ExtendedResRep, and
 * GetEmptyResource supplies a blank representation.
 */
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(typeof (UserTemplatesResourceURI), typeof (UserTemplatesDeletedResourceURI))]
    public class UserTemplatesResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            // Both branches build the same representation type; only the URI class passed in
            // differs, and that class picks the constructor overload.
            if (requestedResource.IsResourceType(typeof(UserTemplatesResourceURI)))
            {
                UserTemplatesResource resRep = new UserTemplatesResource(requestedResource.GetResource<UserTemplatesResourceURI>());
                return new ExtendedResRep(resRep);
            }
            else if (requestedResource.IsResourceType(typeof(UserTemplatesDeletedResourceURI)))
            {
                UserTemplatesResource resRep = new UserTemplatesResource(requestedResource.GetResource<UserTemplatesDeletedResourceURI>());
                return new ExtendedResRep(resRep);
            }
            // Reached when the request holds neither registered URI type, and the caller gets null
            // rather than an error.
            return null;
        }
        public override object GetEmptyResource()
        {
            return new UserTemplatesResource();
        }
    }
}
