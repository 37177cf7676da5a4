/*
 * Builds the contact view of a person: each constructor loads or creates a User from its URI's
 * variables and passes it to Initialise, which fills the inherited person fields and then the
 * primary account ID. The lookups differ: the generic data repository by {ID}, the contact
 * repository by {ContactID} or {ID}, or a new entity built from a contact template. CopyTo writes
 * the inherited fields back and turns PrimaryAccountID into a business unit, with 0 meaning none.
 * Because Initialise reports a deleted account as 0, saving an unchanged view clears that account.
 */
using System;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class ContactResourceFragment : PersonResourceFragment
    {
        /// <summary>
        /// Resolved by the field initialiser, so it is set before the base constructor and every
        /// constructor body runs, including the parameterless one that never uses it.
        /// </summary>
        private readonly IDataRepository _dataRepository = IoC.Container.Resolve<IDataRepository>();

        #region Properties

        /// <summary>
        /// Holds 0 when there is no primary account or it is deleted; otherwise the business unit's
        /// ID.
        /// </summary>
        public readonly Property<long> PrimaryAccountID = new Property<long>();

        #endregion

        #region Public methods

        #region Constructor

        /// <summary>
        /// A blank view starts from a new ContactUser made by the entity factory rather than a
        /// plain User.
        /// </summary>
        public ContactResourceFragment()
        {
            var factory = IoC.Container.Resolve<IEntityFactory>();
            Initialise(factory.CreateEntity<ContactUser>());
        }

        public ContactResourceFragment(ContactByIdResourceURI resourceURI) : base(resourceURI)
        {
            // The result of the generic lookup is cast to User with "as".
            var entity = _dataRepository.GetByID(typeof (User), resourceURI.GetLongUriVariableValue("ID")) as User;
            Initialise(entity);
        }

        /// <summary>
        /// Only {ContactID} is read from this URI; the account variable does not affect which
        /// contact is loaded.
        /// </summary>
        public ContactResourceFragment(ContactIDAccountAccountIDResourceURI resourceURI) : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<ContactRepository>();
            var entity = repository.GetByID(resourceURI.GetLongUriVariableValue("ContactID"));

            Initialise(entity);
        }

        /// <summary>
        /// Loads exactly as the live {ID} constructor does; only the URI that addresses the
        /// resource differs.
        /// </summary>
        public ContactResourceFragment(ContactByIdDeletedResourceURI resourceURI) : base(resourceURI)
        {
            var entity = _dataRepository.GetByID(typeof (User), resourceURI.GetLongUriVariableValue("ID")) as User;
            Initialise(entity);
        }

        /// <summary>
        /// Here {ID} names a contact template, and ConstructEntity gives an entity holding the
        /// template's defaults.
        /// </summary>
        public ContactResourceFragment(ContactFromTemplateByIdResourceURI resourceURI) : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<ContactTemplateRepository>();
            ContactTemplate template = repository.GetByID(resourceURI.GetLongUriVariableValue("ID"));
            
            // create a default fragment
            Initialise(template.ConstructEntity());
        }

        public ContactResourceFragment(ContactIDAccountAccountIDDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<ContactRepository>();
            var entity = repository.GetByID(resourceURI.GetLongUriVariableValue("ContactID"));

            Initialise(entity);
        }

        public ContactResourceFragment(ContactByIdViewByIdIPersonMyIDResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<ContactRepository>();
            var entity = repository.GetByID(resourceURI.GetLongUriVariableValue("ID"));

            Initialise(entity);
        }

        #endregion

        public virtual void CopyTo(User entity)
        {
            base.CopyTo(entity);
            var repository = IoC.Container.Resolve<BusinessUnitRepository>();
            // Zero means no live account was shown, so the primary account is cleared.
            entity.Data.PrimaryBusinessUnit = PrimaryAccountID.Value == 0L ? null : repository.GetByID(PrimaryAccountID.Value);
        }

        #endregion

        #region Protected methods

        protected override void Initialise(User entity)
        {
            base.Initialise(entity);

            // For example, a primary account with ID 42 that is marked deleted gives
            // PrimaryAccountID 0, the same as having no account.
            if (entity.Data.PrimaryBusinessUnit != null && !entity.Data.PrimaryBusinessUnit.Deleted)
            {
                PrimaryAccountID.Value = entity.Data.PrimaryBusinessUnit.ID;                
            }
            else
            {
                PrimaryAccountID.Value = 0L;
            }                
        }        

        #endregion
    }
}
