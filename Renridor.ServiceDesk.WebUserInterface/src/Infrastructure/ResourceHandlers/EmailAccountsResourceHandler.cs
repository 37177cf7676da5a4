/*
 * Serves GET requests for both URI types listed in the ResourceHandler attribute, the email
 * accounts list and its deleted variant. GetHandler resolves the current RequestedResource from
 * the container, picks the representation by the concrete URI type, and wraps it in an
 * ExtendedResRep.
 */
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [ResourceHandler(typeof(EmailAccountsResourceURI), 
                     typeof(EmailAccountsDeletedResourceURI))]
    [Component]
    public class EmailAccountsResourceHandler : ResourceHandlerBase
    {

        [ResourceGetHandler]
        public object GetHandler()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            // The deleted URI is tested first and handed to the representation's constructor,
            // while the plain URI uses the parameterless constructor.
            if (requestedResource.IsResourceType(typeof(EmailAccountsDeletedResourceURI)))
            {
                return new ExtendedResRep(new ResourceRepresentations.EmailAccountsResource(requestedResource.GetResource<EmailAccountsDeletedResourceURI>()));

            }
            else if (requestedResource.IsResourceType(typeof(EmailAccountsResourceURI)))
            {
                return new ExtendedResRep( new ResourceRepresentations.EmailAccountsResource());
            }
            else
            {
                // Reached only when the request matches neither registered URI type.
                throw new System.ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
            }
        }

        public override object GetEmptyResource()
        {

            return new ResourceRepresentations.EmailAccountsResource();
        }
    }
}
