/*
 * Serves GET requests for the document templates resource, whether it is addressed by the regular
 * URI or the deleted-templates URI. In both cases it builds a DocumentTemplatesResource from the
 * parsed URI and wraps it in an ExtendedResRep.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
    using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

    [ResourceHandler(typeof(DocumentTemplatesResourceURI), typeof(DocumentTemplatesDeletedResourceURI))]
    [Component]
    public class DocumentTemplatesResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            // The current request's resource is taken from the container rather than passed in, so
            // this handler only works inside a request where RequestedResource can be resolved.
            RequestedResource res = IoC.Container.Resolve<RequestedResource>();

            if (res.IsResourceType(typeof(DocumentTemplatesResourceURI)))
            {
                object docTemplatesResource = new DocumentTemplatesResource(res.GetResource<DocumentTemplatesResourceURI>());

                return new ExtendedResRep(docTemplatesResource);
            }

            if (res.IsResourceType(typeof(DocumentTemplatesDeletedResourceURI)))
            {
                object docTemplatesResource = new DocumentTemplatesResource(res.GetResource<DocumentTemplatesDeletedResourceURI>());

                return new ExtendedResRep(docTemplatesResource);
            }

            // Reached only when the requested URI matches neither of the two registered URI types.
            throw new System.ApplicationException(
                    "Cannot find proper initializer for resource: " + res.Resource);
        }

        public override object GetEmptyResource()
        {
            return new DocumentTemplatesResource();
        }
    }
}
