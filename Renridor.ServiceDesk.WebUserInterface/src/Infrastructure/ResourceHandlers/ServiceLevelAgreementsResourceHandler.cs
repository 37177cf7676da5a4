/*
 * Serves GET requests for the service level agreements list, live or deleted. The handler resolves
 * the request's RequestedResource from the container and checks which of the two URI types it
 * carries. It then wraps a ServiceLevelAgreementsResource built from that URI in an
 * ExtendedResRep. GetEmptyResource gives a resource built with no URI.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// One handler serves both the live and the deleted service level agreements list; the URI type
    /// picks which ServiceLevelAgreementsResource constructor runs.
    /// </summary>
    [Component]
    [ResourceHandler(typeof(ServiceLevelAgreementsResourceURI), typeof(ServiceLevelAgreementsDeletedResourceURI))]
    public class ServiceLevelAgreementsResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();

            // The two branches differ only in the URI type passed to the constructor. A URI of any
            // other type passes both checks and reaches the ApplicationException, whose message
            // holds the resource's ToString text.
            if (requestedResource.IsResourceType(typeof(ServiceLevelAgreementsResourceURI)))
            {
                var resource = requestedResource.GetResource<ServiceLevelAgreementsResourceURI>();
                return new ExtendedResRep(new ServiceLevelAgreementsResource(resource));
            }
            else if (requestedResource.IsResourceType(typeof(ServiceLevelAgreementsDeletedResourceURI)))
            {
                var resource = requestedResource.GetResource<ServiceLevelAgreementsDeletedResourceURI>();
                return new ExtendedResRep(new ServiceLevelAgreementsResource(resource));
            }
            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource.ToString());
        }

        public override object GetEmptyResource()
        {
            return new ServiceLevelAgreementsResource();
        }
    }
}
