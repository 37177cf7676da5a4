/*
 * Extends the account-template representation with member contacts and roles, carried as arrays of
 * ID-based fragments. Initialise fills them from a BusinessUnitTemplate after the base fields, and
 * CopyTo writes them back after the base copy by looking each ID up in its repository.
 */
using System;
using System.Collections.Generic;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class AccountTemplateResource : AccountTemplateResourceWithParentFragment {
        public AccountTemplateResource() : base() { }

        public AccountTemplateResource(AccountTemplateByIdResourceURI resourceURI) : base(resourceURI) { }
        public AccountTemplateResource(AccountTemplateByIdDeletedResourceURI resourceURI) : base(resourceURI) { }

        public override void CopyTo(BusinessUnitTemplate entity) {
            base.CopyTo(entity);

            // Members and roles are cleared and rebuilt from the submitted arrays, so the entity
            // ends up with exactly the listed IDs; Members.Value and Roles.Value must not be null,
            // because foreach over a null array throws.
            entity.Members.Clear();
            ContactRepository contactRepository = IoC.Container.Resolve<ContactRepository>();
            foreach (ContactResourceFragment contact in this.Members.Value) {
                entity.AddMember(contactRepository.GetByID((long)contact.ID.Value));
            }

            entity.Roles.Clear();
            RoleRepository roleRepository = IoC.Container.Resolve<RoleRepository>();
            foreach (RoleResourceFragment role in this.Roles.Value) {
                entity.AddRole(roleRepository.GetByID((long)role.ID.Value));
            }
        }

        protected override void Initialise(BusinessUnitTemplate entity) {
            base.Initialise(entity);

            List<ContactResourceFragment> members = new List<ContactResourceFragment>();
            foreach (User user in entity.Members) {
                // Anonymous users and deleted roles are left out of the arrays, so a later CopyTo
                // from this representation removes them from the entity.
                if (!user.IsAnonymousUser) {
                    members.Add(new ContactResourceFragment(new ContactByIdResourceURI(user.ID)));
                }
            }
            this.Members.Value = members.ToArray();

            List<RoleResourceFragment> roles = new List<RoleResourceFragment>();
            foreach (Role role in entity.Roles) {
                if (!role.Deleted) {
                    roles.Add(new RoleResourceFragment(new RoleByIdResourceURI(role.ID)));
                }
            }
            this.Roles.Value = roles.ToArray();
        }

        public readonly Property<ContactResourceFragment[]> Members = new Property<ContactResourceFragment[]>();
        public readonly Property<RoleResourceFragment[]> Roles = new Property<RoleResourceFragment[]>();
    }
}
