/*
 * Maps an account, stored as a BusinessUnit of type Account, to and from a web resource
 * representation. Each constructor gets a BusinessUnit from the entity factory, a repository or a
 * template, and hands it to Initialise, which fills the Property fields. CopyTo runs the other way
 * and writes posted values back onto an entity. Text goes out HTML-encoded and comes back decoded.
 * ResolveAccountResourceFragment picks the constructor that matches whether the account exists and
 * whether it is deleted.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using System.Collections.Generic;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	public class AccountResourceFragment : ResourceRepresentation<AccountResource>
	{
		public readonly Property<string> Name = new Property<string>();
        public readonly Property<string> Division = new Property<string>();
        public readonly Property<string> PostalCode = new Property<string>();
        public readonly Property<CountryRegionFragment> CountryRegion = new Property<CountryRegionFragment>();
        public readonly Property<string> StateProvince = new Property<string>();
		public readonly Property<string> Note = new Property<string>();
        public readonly Property<string> Email = new Property<string>();
        /// <summary>
        /// Categories are sent as resources identified by their ID, and CopyTo reloads each one
        /// from the repository by that ID rather than reading other fields.
        /// </summary>
        public readonly Property<CategoryResource[]> Categories = new Property<CategoryResource[]>();
        /// <summary>
        /// Creator, modifier and the two timestamps are filled only by Initialise; CopyTo writes
        /// none of them back to the entity.
        /// </summary>
        public readonly Property<PersonResourceFragment> CreatedBy = new Property<PersonResourceFragment>();
        public readonly Property<PersonResourceFragment> ModifiedBy = new Property<PersonResourceFragment>();
        public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();
		public readonly Property<DateTime> CreatedOn = new Property<DateTime>();

        /// <summary>
        /// Describes a blank account built by the entity factory, so the representation carries the
        /// factory's default values.
        /// </summary>
        public AccountResourceFragment() 
        {
            IEntityFactory factory = IoC.Container.Resolve<IEntityFactory>();
            BusinessUnit businessUnit = factory.CreateEntity<BusinessUnit>(); 

            Initialise(businessUnit);
        }

        /// <summary>
        /// Loads by the URI's "ID" variable, passing BusinessUnitType.Account to the repository
        /// lookup along with the ID.
        /// </summary>
        public AccountResourceFragment(AccountIDResourceURI resourceURI) : base(resourceURI)
        {
            BusinessUnitRepository entityRepository = IoC.Container.Resolve<BusinessUnitRepository>();
            BusinessUnit businessUnit = entityRepository.GetByID(resourceURI.GetLongUriVariableValue("ID"), BusinessUnitType.Account);

            Initialise(businessUnit);
        }

        /// <summary>
        /// Deleted accounts are reached through their own URI type and loaded with GetDeletedByID.
        /// </summary>
        public AccountResourceFragment(AccountByIdDeletedResourceURI resourceURI) : base(resourceURI)
        {
            BusinessUnitRepository entityRepository = IoC.Container.Resolve<BusinessUnitRepository>();
            BusinessUnit businessUnit = entityRepository.GetDeletedByID(resourceURI.GetLongUriVariableValue("ID"));

            Initialise(businessUnit);
        }

        /// <summary>
        /// Serves deleted accounts that are addressed by the ordinary ID URI; the lookup bypasses
        /// the deleted filter, so such an account still loads.
        /// </summary>
        public AccountResourceFragment(AccountIDResourceURI resourceURI, bool skipDeletedFilter)
            : base(resourceURI)
        {
            BusinessUnitRepository entityRepository = IoC.Container.Resolve<BusinessUnitRepository>();
            BusinessUnit businessUnit = entityRepository.GetByIDWithoutDeletedFilter
                (resourceURI.GetLongUriVariableValue("ID"), BusinessUnitType.Account);

            Initialise(businessUnit);
        }

        /// <summary>
        /// Builds the representation from a template rather than a stored account; ConstructEntity
        /// yields the BusinessUnit that Initialise reads.
        /// </summary>
        public AccountResourceFragment(AccountTemplateIDResourceURI resourceURI) : base(resourceURI)
        {
            BusinessUnitTemplateRepository entityRepository = IoC.Container.Resolve<BusinessUnitTemplateRepository>();
            BusinessUnitTemplate businessUnitTemplate = entityRepository.GetByID(resourceURI.GetLongUriVariableValue("ID"));

            // A missing template and a template for a non-Account business unit type are both
            // rejected with ArgumentException.
            if (businessUnitTemplate != null
                && businessUnitTemplate.BusinessUnitType == BusinessUnitType.Account)
            {
                Initialise(businessUnitTemplate.ConstructEntity());
            }
            else
            {
                throw new ArgumentException("Account Template with given ID does not exist");
            }
        }

        /// <summary>
        /// Resolves an ID to a fragment whatever the account's state. The first lookup ignores the
        /// deleted filter only to learn whether the account exists and whether it is deleted, and
        /// the chosen constructor then loads it again. Example: for ID 42 with Deleted true the
        /// skip-filter constructor is used, and with Deleted false the plain ID constructor is
        /// used.
        /// </summary>
        public static AccountResourceFragment ResolveAccountResourceFragment(long id)
        {
            BusinessUnitRepository businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
            BusinessUnit businessUnit = businessUnitRepository.GetByIDWithoutDeletedFilter(id, BusinessUnitType.Account);

            // An unknown ID does not throw; it yields a blank fragment from the parameterless
            // constructor.
            if (businessUnit == null)
            {
                return new AccountResourceFragment();
            }

            return businessUnit.Deleted
                ? new AccountResourceFragment(new AccountIDResourceURI(id), true)
                : new AccountResourceFragment(new AccountIDResourceURI(id));
        }

        /// <summary>
        /// Text values are HTML-decoded, matching the encoding in Initialise, with no trimming.
        /// </summary>
        public virtual void CopyTo(BusinessUnit entity)
        {
            entity.Name = WebUtility.HtmlDecode(Name.Value);
            entity.Data.Division = WebUtility.HtmlDecode(Division.Value);
            entity.Data.StateProvince = WebUtility.HtmlDecode(StateProvince.Value);
            entity.Data.PostalCode = WebUtility.HtmlDecode(PostalCode.Value);
            entity.Data.Note = WebUtility.HtmlDecode(Note.Value);
            entity.Data.Email = WebUtility.HtmlDecode(Email.Value);

            // The type is forced to Account, whatever the entity held before.
            entity.BusinessUnitType = BusinessUnitType.Account;

            // A null country resource, a null ID or an ID of 0 all clear the country; only a
            // non-zero ID is looked up.
            CountryRegionRepository countryRegionRepository = IoC.Container.Resolve<CountryRegionRepository>();
            if (CountryRegion.Value != null && CountryRegion.Value.ID.Value != null && CountryRegion.Value.ID.Value != 0)
            {
                entity.Data.CountryRegion = countryRegionRepository.GetByID((long)CountryRegion.Value.ID.Value);
            }
            else
            {
                entity.Data.CountryRegion = null;
            }

            // Categories are replaced, not merged: the list is cleared and rebuilt in the order of
            // the posted array, and a null array leaves it empty. Example: posting IDs 3 and 7
            // onto an entity that holds 5 leaves exactly 3 and 7.
            CategoryRepository categoryRepository = IoC.Container.Resolve<CategoryRepository>();
            if (Categories.Value != null)
            {
                entity.Data.ClearCategories();
                foreach (CategoryResource category in Categories.Value)
                {
                    entity.Data.AddCategory(categoryRepository.GetByID((long)category.ID.Value));
                }
            }
            else
            {
                entity.Data.ClearCategories();
            }
        }

		/// <summary>
		/// Fills the properties from the entity. Afterwards CountryRegion, CreatedBy and ModifiedBy
		/// are never null, because absent values become empty fragments.
		/// </summary>
		protected virtual void Initialise(BusinessUnit entity)
		{
            this.ID.Value = entity.ID;

            // Stored text is HTML-encoded here; CopyTo decodes it again before saving.
            this.Name.Value = entity.Name.HtmlEncode();
            this.Division.Value = entity.Data.Division.HtmlEncode();
            this.StateProvince.Value = entity.Data.StateProvince.HtmlEncode();
            this.PostalCode.Value = entity.Data.PostalCode.HtmlEncode();
            this.Note.Value = entity.Data.Note.HtmlEncode();
            this.Email.Value = entity.Data.Email.HtmlEncode();

            if (entity.Data.CountryRegion != null)
            {
                this.CountryRegion.Value = new CountryRegionFragment(entity.Data.CountryRegion.ID, entity.Data.CountryRegion.Name);
            }
            else
            {
                this.CountryRegion.Value = new CountryRegionFragment();
            }

            // Each category becomes a URI-only resource; deleted categories use the deleted-by-ID
            // URI so they still resolve.
            List<CategoryResource> categories = new List<CategoryResource>();
            foreach (Category category in entity.Data.Categories)
            {
                if (category.Deleted)
                {
                    categories.Add(new CategoryResource(new CategoryByIdDeletedResourceURI(category.ID)));
                }
                else
                {
                    categories.Add(new CategoryResource(new CategoryByIdResourceURI(category.ID)));
                }
            }
            this.Categories.Value = categories.ToArray();

            this.ModifiedOn.Value = entity.ModifiedOn;
            this.CreatedOn.Value = entity.CreatedOn;

            // Null gives an empty PersonResourceFragment. Otherwise IsAccountUser chooses a
            // contact fragment over a user fragment, and Deleted chooses the deleted-by-ID URI.
            // Example: a deleted person who is not an account user becomes a UserResourceFragment
            // with UserByIdDeletedResourceURI.
            if (entity.CreatedBy == null)
            {
                this.CreatedBy.Value = new PersonResourceFragment();
            }
            else
            {
                if (entity.CreatedBy.Deleted)
                {
                    if (entity.CreatedBy.IsAccountUser)
                    {
                        this.CreatedBy.Value = new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.CreatedBy.ID));
                    }
                    else
                    {
                        this.CreatedBy.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(entity.CreatedBy.ID));
                    }
                }
                else
                {
                    if (entity.CreatedBy.IsAccountUser)
                    {
                        this.CreatedBy.Value = new ContactResourceFragment(new ContactByIdResourceURI(entity.CreatedBy.ID));
                    }
                    else
                    {
                        this.CreatedBy.Value = new UserResourceFragment(new UserByIdResourceURI(entity.CreatedBy.ID));
                    }
                }
            }

            // The modifier goes through the same four-way choice as CreatedBy.
            if (entity.ModifiedBy == null)
            {
                this.ModifiedBy.Value = new PersonResourceFragment();
            }
            else
            {
                if (entity.ModifiedBy.Deleted)
                {
                    if (entity.ModifiedBy.IsAccountUser)
                    {
                        this.ModifiedBy.Value = new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.ModifiedBy.ID));
                    }
                    else
                    {
                        this.ModifiedBy.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(entity.ModifiedBy.ID));
                    }
                }
                else
                {
                    if (entity.ModifiedBy.IsAccountUser)
                    {
                        this.ModifiedBy.Value = new ContactResourceFragment(new ContactByIdResourceURI(entity.ModifiedBy.ID));
                    }
                    else
                    {
                        this.ModifiedBy.Value = new UserResourceFragment(new UserByIdResourceURI(entity.ModifiedBy.ID));
                    }
                }
            }
        }
    }
}
