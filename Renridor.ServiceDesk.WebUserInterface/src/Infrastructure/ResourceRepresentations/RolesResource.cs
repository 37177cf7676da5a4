/*
 * Builds the list form of roles: the parameterless constructor lists live roles and the other
 * constructor lists deleted ones. Each queries the role repository with URI query values and adds
 * one nested RoleResource per role, addressed by its by-ID or deleted by-ID URI.
 */
using System.Collections;
using System.Collections.Generic;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class RolesResource : ResourceRepresentation<RolesResource>
    {
        public readonly Property<RoleResource[]> Items = new Property<RoleResource[]>();

        /// <summary>
        /// The base is given a fresh RolesResourceURI, while the query values come from the current
        /// request's RolesResourceURI, resolved through RequestedResource from the container.
        /// </summary>
        public RolesResource() : base(new RolesResourceURI())
        {
            var repository = IoC.Container.Resolve<RoleRepository>();
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            var ri = requestedResource.GetResource<RolesResourceURI>();
            IList entities = repository.GetByFilter(ri.GetQueryValueVariables());

            Initialise(entities);
        }

        public RolesResource(RolesDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<RoleRepository>();

            IList<Role> deletedRoles = repository.GetDeletedByFilter(resourceURI.GetQueryValueVariables());

            var roleFragments = new List<RoleResource>();
            foreach (Role role in deletedRoles)
            {
                roleFragments.Add(new RoleResource(new RoleByIdDeletedResourceURI(role.ID)));
            }
            Items.Value = roleFragments.ToArray();
        }

        /// <summary>
        /// Each element of the untyped list is cast to Role; any other type throws
        /// InvalidCastException.
        /// </summary>
        private void Initialise(IList entities)
        {
            var roleFragments = new List<RoleResource>();

            foreach (Role role in entities)
            {
                roleFragments.Add(new RoleResource(new RoleByIdResourceURI(role.ID)));
            }

            Items.Value = roleFragments.ToArray();
        }
    }
}
