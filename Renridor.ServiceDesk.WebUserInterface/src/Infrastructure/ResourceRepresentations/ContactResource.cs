/*
 * Represents a contact user for the web API, adding its primary account and its list of accounts
 * to what PersonResource holds. Each constructor finds the User for its URI shape, from the data
 * repository, the contact repository or a contact template. It passes that User to Initialise,
 * which fills both properties, and CopyTo writes the primary account back onto an entity. A
 * primary account ID of 0 means none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.WebUserInterface.Desktops;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.DataAccess;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class ContactResource : PersonResource
    {
        public readonly Property<AccountResourceFragment[]> Accounts = new Property<AccountResourceFragment[]>();
        public readonly Property<long> PrimaryAccountID = new Property<long>();
         /// <summary>
         /// Field initializers run before the base constructor, so this repository is ready in
         /// every constructor body below.
         /// </summary>
         readonly IDataRepository _dataRepository = IoC.Container.Resolve<IDataRepository>();

        public ContactResource() : base()
        {
            var factory = IoC.Container.Resolve<IEntityFactory>();
            // The parameterless form describes a new, unsaved ContactUser built by the entity
            // factory.
            Initialise(factory.CreateEntity<ContactUser>());
        }

        public ContactResource(ContactByIdResourceURI resourceURI)
            : base(resourceURI)
        {
            // The as cast yields null when the ID belongs to something that is not a User.
            var entity = _dataRepository.GetByID(typeof(User), resourceURI.GetLongUriVariableValue("ID")) as User;
            Initialise(entity);
        }
        
        public ContactResource(ContactIDAccountAccountIDResourceURI resourceURI) 
            : base(resourceURI)
        {
            var contactRepository = IoC.Container.Resolve<ContactRepository>();
            // Account-scoped URIs identify the contact through ContactID rather than ID.
            Initialise(contactRepository.GetByID(resourceURI.GetLongUriVariableValue("ContactID")));
        }

        public ContactResource(ContactByIdDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var entity = _dataRepository.GetByID(typeof(User), resourceURI.GetLongUriVariableValue("ID")) as User;
            Initialise(entity);
        }

        public ContactResource(ContactFromTemplateByIdResourceURI resourceURI)
            : base(resourceURI)
        {
            var contactTemplateRepository = IoC.Container.Resolve<ContactTemplateRepository>();
            var contactTemplate = contactTemplateRepository.GetByID(resourceURI.GetLongUriVariableValue("ID"));
            // A template URI describes the contact the template would construct, not a stored
            // contact.
            Initialise(contactTemplate.ConstructEntity());
        }

        public ContactResource(ContactIDAccountAccountIDDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var contactRepository = IoC.Container.Resolve<ContactRepository>();
            Initialise(contactRepository.GetByID(resourceURI.GetLongUriVariableValue("ContactID")));
        }

        public ContactResource(ContactByIdViewByIdIPersonMyIDResourceURI resourceURI) : base(resourceURI)
        {
            var contactRepository = IoC.Container.Resolve<ContactRepository>();
            Initialise(contactRepository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public virtual void CopyTo(User entity)
        {
            base.CopyTo(entity);
            var businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
            // 0 clears the primary account; any other value is looked up by ID.
            if(PrimaryAccountID.Value != 0)
            {
                entity.Data.PrimaryBusinessUnit = businessUnitRepository.GetByID(PrimaryAccountID.Value);
            }
            else
            {
                entity.Data.PrimaryBusinessUnit = null;
            }
        }

        protected override void Initialise(User entity)
        {
            base.Initialise(entity);
            // A deleted primary account reads as 0, so passing this resource back through CopyTo
            // clears it on the entity.
            if (entity.Data.PrimaryBusinessUnit != null && !entity.Data.PrimaryBusinessUnit.Deleted)
            {
                PrimaryAccountID.Value = entity.Data.PrimaryBusinessUnit.ID;
            }
            else
            {
                PrimaryAccountID.Value = 0;
            }
            var accounts = new List<AccountResourceFragment>();
            // Only non-deleted units of type Account are listed; other business unit types are
            // skipped.
            foreach (var account in entity.Data.BusinessUnits)
            {
                if (!account.Deleted && account.BusinessUnitType == BusinessUnitType.Account)
                {
                    accounts.Add(AccountResourceFragment.ResolveAccountResourceFragment(account.ID));
                }
            }
            Accounts.Value = accounts.ToArray();
        }
    }
}
