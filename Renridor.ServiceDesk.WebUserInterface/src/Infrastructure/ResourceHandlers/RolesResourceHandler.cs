/*
 * Answers GET requests for the role list in its live and deleted forms by wrapping a RolesResource
 * in an ExtendedResRep. The deleted URI is passed into the RolesResource constructor, while the
 * live list uses the parameterless constructor. Any other URI type ends in an
 * ApplicationException.
 */
using System;
using System.Web;
using System.Web.SessionState;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;
using UrlRewritingNet.Web;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using HttpRequest = System.Web.HttpRequest;
using HttpSessionState = System.Web.SessionState.HttpSessionState;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [ResourceHandler(typeof(RolesResourceURI),
                    typeof(RolesDeletedResourceURI))]
    [Component]
    public class RolesResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            RolesResource rolesResource = null;
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            // The deleted URI is tested first and returns at once, so the live branch below only
            // sees requests that are not for deleted roles.
            if (requestedResource.IsResourceType(typeof (RolesDeletedResourceURI)))
            {
                RolesDeletedResourceURI rolesResourceURI = requestedResource.GetResource<RolesDeletedResourceURI>();
                rolesResource = new RolesResource(rolesResourceURI);

                return new ExtendedResRep(rolesResource);
            }

            if (requestedResource.IsResourceType(typeof(RolesResourceURI)))
            {
                rolesResource = new RolesResource();
                return new ExtendedResRep(rolesResource);
            }
            
            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
        }

        /// <summary>
        /// Uses the same parameterless constructor as the live-list branch above.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new RolesResource();
        }
    }
}
