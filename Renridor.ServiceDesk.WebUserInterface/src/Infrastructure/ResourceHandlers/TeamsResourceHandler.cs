/*
 * Serves GET requests for the teams collection and its deleted counterpart, wrapping a
 * TeamsResource in an ExtendedResRep. The URI type decides which TeamsResource constructor
 * overload runs, so live and deleted listings come from separate constructors.
 */
using System;
using System.Web;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.Infrastructure.Csv;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(
        typeof(TeamsResourceURI),
        typeof(TeamsDeletedResourceURI)
        )]
    public class TeamsResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public Object GetHandler()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            if (requestedResource.IsResourceType(typeof(TeamsResourceURI)))
            {
                return new ExtendedResRep(new TeamsResource(requestedResource.GetResource<TeamsResourceURI>()));
            }

            else if (requestedResource.IsResourceType(typeof(TeamsDeletedResourceURI)))
            {
                return new ExtendedResRep(new TeamsResource(requestedResource.GetResource<TeamsDeletedResourceURI>()));
            }
            else
            {
                // A resource type outside the two registered URIs throws here, unlike a lookup
                // miss, which returns an error response.
                throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
            }
        }

        public override object GetEmptyResource()
        {
            // Returns a TeamsResource built by its parameterless constructor, with no URI.
            return new TeamsResource();
        }
    }
}
