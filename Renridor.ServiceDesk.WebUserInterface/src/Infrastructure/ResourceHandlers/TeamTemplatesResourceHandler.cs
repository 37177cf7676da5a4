/*
 * Returns the team templates collection for whichever registered URI shape was requested,
 * TeamTemplatesResourceURI or TeamTemplatesDeletedResourceURI. The matched URI is passed to the
 * TeamTemplatesResource constructor.
 */
using System;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [ResourceHandler(typeof(TeamTemplatesResourceURI),
        typeof(TeamTemplatesDeletedResourceURI))]
    [Component]
    public class TeamTemplatesResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            RequestedResource resource = IoC.Container.Resolve<RequestedResource>();
            if (resource.IsResourceType(typeof(TeamTemplatesResourceURI)))
            {
				return new ExtendedResRep(new TeamTemplatesResource(resource.GetResource<TeamTemplatesResourceURI>()));
            }
            if (resource.IsResourceType(typeof (TeamTemplatesDeletedResourceURI)))
            {
                return new ExtendedResRep(new TeamTemplatesResource(resource.GetResource<TeamTemplatesDeletedResourceURI>()));
            }
            // A URI matching neither shape raises an ApplicationException that names the requested
            // resource.
            throw new ApplicationException("Cannot find proper initializer for resource: " + resource.Resource);
        }

        /// <summary>
        /// Uses the parameterless constructor, unlike GetHandler.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new TeamTemplatesResource();
        }
    }
}
