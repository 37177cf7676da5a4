/*
 * Extends the team representation with its members and roles. Initialise lists non-anonymous
 * members and non-deleted roles as by-ID links. CopyTo lets the base class copy the team's other
 * fields first and then rebuilds the member list on the entity. Roles are only read out; CopyTo
 * does not write them back.
 */
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.HelpDesk;
using System.Collections.Generic;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class TeamResource : TeamResourceWithParentFragment
    {
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<UserResourceFragment[]> Members = new Renridor.ServiceDesk.Infrastructure.Core.Property<UserResourceFragment[]>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<RoleResourceFragment[]> Roles = new Renridor.ServiceDesk.Infrastructure.Core.Property<RoleResourceFragment[]>();

        /// <summary>
        /// Each constructor only forwards to the base class, which loads the entity and calls the
        /// virtual Initialise. Field initialisers run before the base constructor, so Members and
        /// Roles already exist when this override runs.
        /// </summary>
        public TeamResource()
        {
        }

        public TeamResource(TeamIDResourceURI resourceURI) : base(resourceURI)
        {
        }

        public TeamResource(TeamByIdDeletedResourceURI resourceURI) : base(resourceURI)
        {
        }

        public TeamResource(TeamTemplateIDResourceURI resourceURI) : base(resourceURI)
        {
        }

        public override void CopyTo(BusinessUnit entity)
        {
            base.CopyTo(entity);

            // Listed members are fully replaced; anonymous users are kept. Members.Value must not be
            // null, or the loop fails after the list is already cleared.
            var anonymousMembers = new List<User>();
            foreach (User item in entity.Data.Members)
            {
                if (item.IsAnonymousUser)
                {
                    anonymousMembers.Add(item);
                }
            }
            entity.Data.Members.Clear();
            foreach (User anonymousMember in anonymousMembers)
            {
                entity.Data.AddMember(anonymousMember);
            }

            var userRepo = IoC.Container.Resolve<UserRepository>();
            // Each listed member is loaded by its ID. For example, with stored members A
            // (anonymous), B and C and a list of C and D, the team ends with A, C and D.
            foreach (UserResourceFragment member in Members.Value)
            {
                entity.Data.AddMember(userRepo.GetByID(member.ID.Value.Value));
            }
        }

        protected override void Initialise(BusinessUnit entity)
        {
            base.Initialise(entity);

            var userResourceFragmentList = new List<UserResourceFragment>();
            foreach (User item in entity.Data.Members)
            {
                // Anonymous users are left out of the list; CopyTo keeps them when it rebuilds
                // members from this list.
                if (!item.IsAnonymousUser)
                {
                    userResourceFragmentList.Add(new UserResourceFragment(new UserByIdResourceURI(item.ID)));
                }
            }
            // Members always ends as an array, empty when the team has no named members.
            Members.Value = userResourceFragmentList.ToArray();

            var roleResourceFragmentList = new List<RoleResourceFragment>();
            foreach (Role role in entity.Data.Roles)
            {
                // Deleted roles are skipped, so the output lists only live roles.
                if (!role.Deleted)
                {
                    roleResourceFragmentList.Add(new RoleResourceFragment(new RoleByIdResourceURI(role.ID)));
                }
            }
            Roles.Value = roleResourceFragmentList.ToArray();
        }
    }
}
