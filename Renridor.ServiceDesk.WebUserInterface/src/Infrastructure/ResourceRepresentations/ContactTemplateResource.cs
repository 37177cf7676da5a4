/*
 * Converts a contact template entity to and from its web resource form, field for field. Each
 * constructor first picks an entity: a new one from the entity factory, or one loaded by the "ID"
 * variable of its URI. It then passes that entity to Initialise, which fills the properties.
 * String fields are HTML-encoded on the way out and HTML-decoded again in CopyTo. Referenced items
 * such as country, language, accounts and categories go out as fragments or resources with IDs,
 * and CopyTo resolves those IDs back to entities through repositories taken from the IoC
 * container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Core;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class ContactTemplateResource:
        ResourceRepresentation<ContactTemplateResource>
    {
        /// <summary>
        /// Each string property holds the HtmlTagConverter-encoded text of the matching entity
        /// field, and CopyTo hands it back after WebUtility.HtmlDecode.
        /// </summary>
        public readonly Property<string>
            Name = new Property<string>(),
            UserName = new Property<string>(),
            FirstName = new Property<string>(),
            LastName = new Property<string>(),
            Title = new Property<string>(),
            Email = new Property<string>(),
            Password = new Property<string>(),
            Description = new Property<string>(),
            Office = new Property<string>(),
            WebPage = new Property<string>(),
            Street = new Property<string>(),
            PoBox = new Property<string>(),
            City = new Property<string>(),
            StateProvince = new Property<string>(),
            ZipPostalCode = new Property<string>(),
            TelephoneNumber = new Property<string>(),
            TelephoneHome = new Property<string>(),
            TelephoneMobile = new Property<string>(),
            TelephonePage = new Property<string>(),
            TelephoneFax = new Property<string>();
        public readonly Property<CountryRegionFragment>
            CountryRegion = new Property<CountryRegionFragment>();
        public readonly Property<LanguageFragment>
            Language = new Property<LanguageFragment>();
        /// <summary>
        /// When read, this lists only business units that are not deleted and whose type is
        /// Account. When written, it replaces the entity's whole business unit list.
        /// </summary>
        public readonly Property<AccountResourceFragment[]>
            Accounts = new Property<AccountResourceFragment[]>();
        public readonly Property<Boolean>
            ReceiveEmails = new Property<Boolean>();
        public readonly Property<CategoryResource[]>
            Categories = new Property<CategoryResource[]>();
        /// <summary>
        /// A value of 0 means there is no primary business unit, both when reading and when
        /// writing.
        /// </summary>
        public readonly Property<Int64>
            PrimaryAccountID = new Property<long>();
        /// <summary>
        /// These hold a plain PersonResourceFragment when the entity has no person recorded, and
        /// otherwise a Contact or User fragment built in Initialise. CopyTo never writes them back.
        /// </summary>
        public readonly Property<PersonResourceFragment>
            CreatedBy = new Property<PersonResourceFragment>(),
            ModifiedBy = new Property<PersonResourceFragment>();
        public readonly Property<DateTime>
            ModifiedOn = new Property<DateTime>(),
            CreatedOn = new Property<DateTime>();

        #region Constructors
        /// <summary>
        /// Builds the representation of a new entity that has not been stored, so the ID and audit
        /// fields come from whatever the factory-created entity holds.
        /// </summary>
        public ContactTemplateResource() :
            base(new ContactTemplateResourceURI())
        {
            IEntityFactory EntityFactory = IoC.Container.Resolve<IEntityFactory>();
            this.Initialise(EntityFactory.CreateEntity<ContactTemplate>());
        }
        /// <summary>
        /// Loads the stored template whose key is the URI's "ID" variable, then reads it through
        /// Initialise.
        /// </summary>
        public ContactTemplateResource(ContactTemplateByIdResourceURI resourceURI)
            : base(resourceURI)
        {
            ContactTemplateRepository ContactTemplateRepository =
                IoC.Container.Resolve<ContactTemplateRepository>();
            this.Initialise(
                ContactTemplateRepository.GetByID(
                    resourceURI.GetLongUriVariableValue("ID")
                )
            );
        }
        /// <summary>
        /// Loads the entity the same way as the by-ID constructor. Only the URI handed to the base
        /// class differs, which lets deleted templates keep their own address.
        /// </summary>
        public ContactTemplateResource(ContactTemplateByIdDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            ContactTemplateRepository ContactTemplateRepository =
                IoC.Container.Resolve<ContactTemplateRepository>();
            this.Initialise(
                ContactTemplateRepository.GetByID(
                    resourceURI.GetLongUriVariableValue("ID")
                )
            );
        }
        #endregion
        #region Writing
        /// <summary>
        /// Writes the client-supplied values into an existing entity. Plain fields are overwritten
        /// first, then references are resolved by ID. The entity's ID, CreatedBy, ModifiedBy,
        /// CreatedOn and ModifiedOn are not touched here.
        /// </summary>
        public void CopyTo(ContactTemplate entity)
        {
            entity.Name = WebUtility.HtmlDecode(Name.Value);
            entity.Data.FirstName = WebUtility.HtmlDecode(FirstName.Value);
            entity.Data.LastName = WebUtility.HtmlDecode(LastName.Value);
            entity.UserName = WebUtility.HtmlDecode(UserName.Value);
            entity.Data.Title = WebUtility.HtmlDecode(Title.Value);
            entity.Data.Email = WebUtility.HtmlDecode(Email.Value);
            entity.Password = WebUtility.HtmlDecode(Password.Value);
            entity.Data.Description = WebUtility.HtmlDecode(Description.Value);
            entity.Data.Office = WebUtility.HtmlDecode(Office.Value);
            entity.Data.WebPage = WebUtility.HtmlDecode(WebPage.Value);
            entity.Data.Street = WebUtility.HtmlDecode(Street.Value);
            entity.Data.PoBox = WebUtility.HtmlDecode(PoBox.Value);
            entity.Data.City = WebUtility.HtmlDecode(City.Value);
            entity.Data.StateProvince = WebUtility.HtmlDecode(StateProvince.Value);
            entity.Data.ZipPostalCode = WebUtility.HtmlDecode(ZipPostalCode.Value);
            entity.Data.TelephoneNumber = WebUtility.HtmlDecode(TelephoneNumber.Value);
            entity.Data.TelephoneHome = WebUtility.HtmlDecode(TelephoneHome.Value);
            entity.Data.TelephoneMobile = WebUtility.HtmlDecode(TelephoneMobile.Value);
            entity.Data.TelephonePage = WebUtility.HtmlDecode(TelephonePage.Value);
            entity.Data.TelephoneFax = WebUtility.HtmlDecode(TelephoneFax.Value);

            // The country is replaced only when the fragment carries a non-zero ID. A missing
            // fragment, or one with a null or 0 ID, leaves the entity's current country as it is.
            CountryRegionRepository CountryRegionrepository =
                IoC.Container.Resolve<CountryRegionRepository>();
            if ((CountryRegion.Value != null) && (CountryRegion.Value.ID.Value != null) &&
                (CountryRegion.Value.ID.Value != 0))
            {
                entity.Data.CountryRegion = CountryRegionrepository.GetByID(
                    (long)CountryRegion.Value.ID.Value
                );
            }

            // Language follows the country rule. It also checks the ID wrapper for null before
            // reading its value.
            LanguageRepository lngRepository = IoC.Container.Resolve<LanguageRepository>();
            if ((Language.Value != null) && (Language.Value.ID != null) &&
                (Language.Value.ID.Value != null) && (Language.Value.ID.Value != 0))
            {
                entity.Data.Language = lngRepository.GetByID(
                    (long)Language.Value.ID.Value
                );
            }

            // The list is cleared before it is rebuilt, so afterwards it holds exactly the
            // submitted accounts. A null Accounts value is treated as an empty array and leaves no
            // business units.
            entity.Data.BusinessUnits.Clear();
            BusinessUnitRepository BusinessUnitRepository =
                IoC.Container.Resolve<BusinessUnitRepository>();
            // Each account is fetched by its own repository call. For example, accounts with IDs 3
            // and 7 lead to two GetByID calls and two AddBusinessUnit calls, made in array order.
            foreach (AccountResourceFragment acc in Accounts.Value ?? new AccountResourceFragment[0])
                entity.Data.AddBusinessUnit(
                    BusinessUnitRepository.GetByID(
                        (long)acc.ID.Value
                    )
                );
            entity.Data.ReceiveEmails = ReceiveEmails.Value;
            {
                CategoryRepository categoryRepository =
                    IoC.Container.Resolve<CategoryRepository>();
                // Both branches clear the categories first. A null Categories value therefore also
                // ends with no categories, and a non-null one is rebuilt from its IDs.
                if (this.Categories.Value != null)
                {
                    entity.Data.ClearCategories();
                    foreach (CategoryResource cr in this.Categories.Value)
                        entity.Data.AddCategory(
                            categoryRepository.GetByID(
                                cr.ID.Value.Value
                            )
                        );
                }
                else entity.Data.ClearCategories();

                // For example, 42 loads business unit 42 as the primary one, and 0 sets it to
                // null.
                if (this.PrimaryAccountID.Value != 0)
                    entity.Data.PrimaryBusinessUnit = BusinessUnitRepository.GetByID(this.PrimaryAccountID.Value);
                else entity.Data.PrimaryBusinessUnit = null;
                
            }
        }
        #endregion
        #region Reading
        /// <summary>
        /// Copies entity state into the properties. Every reference is turned into a fragment or
        /// resource, so after this call the Language, CountryRegion, Accounts, Categories,
        /// CreatedBy and ModifiedBy properties are not null.
        /// </summary>
        private void Initialise(ContactTemplate entity)
        {
            // ID belongs to the base representation and is set from the entity before anything
            // else.
            ID.Value = entity.ID;
            this.Name.Value = HtmlTagConverter.HtmlEncode(entity.Name);
            this.FirstName.Value = HtmlTagConverter.HtmlEncode(entity.Data.FirstName);
            this.LastName.Value = HtmlTagConverter.HtmlEncode(entity.Data.LastName);
            this.UserName.Value = HtmlTagConverter.HtmlEncode(entity.UserName);
            this.Title.Value = HtmlTagConverter.HtmlEncode(entity.Data.Title);
            this.Email.Value = HtmlTagConverter.HtmlEncode(entity.Data.Email);
            this.Password.Value = HtmlTagConverter.HtmlEncode(entity.Password);
            this.Description.Value = HtmlTagConverter.HtmlEncode(entity.Data.Description);
            this.Office.Value = HtmlTagConverter.HtmlEncode(entity.Data.Office);
            this.WebPage.Value = HtmlTagConverter.HtmlEncode(entity.Data.WebPage);
            this.Street.Value = HtmlTagConverter.HtmlEncode(entity.Data.Street);
            this.PoBox.Value = HtmlTagConverter.HtmlEncode(entity.Data.PoBox);
            this.City.Value = HtmlTagConverter.HtmlEncode(entity.Data.City);
            this.StateProvince.Value = HtmlTagConverter.HtmlEncode(entity.Data.StateProvince);
            this.ZipPostalCode.Value = HtmlTagConverter.HtmlEncode(entity.Data.ZipPostalCode);
            this.TelephoneNumber.Value = HtmlTagConverter.HtmlEncode(entity.Data.TelephoneNumber);
            this.TelephoneHome.Value = HtmlTagConverter.HtmlEncode(entity.Data.TelephoneHome);
            this.TelephoneMobile.Value = HtmlTagConverter.HtmlEncode(entity.Data.TelephoneMobile);
            this.TelephonePage.Value = HtmlTagConverter.HtmlEncode(entity.Data.TelephonePage);
            this.TelephoneFax.Value = HtmlTagConverter.HtmlEncode(entity.Data.TelephoneFax);
            this.ReceiveEmails.Value = entity.Data.ReceiveEmails;
            // A missing language yields an empty fragment instead of null, and a missing country
            // below is handled the same way.
            if (entity.Data.Language != null)
                this.Language.Value = new LanguageFragment(
                    entity.Data.Language.ID,
                    entity.Data.Language.Name
                );
            else
                this.Language.Value = new LanguageFragment();
            if (entity.Data.CountryRegion != null)
                this.CountryRegion.Value = new CountryRegionFragment(
                    entity.Data.CountryRegion.ID,
                    entity.Data.CountryRegion.Name
                );
            else
                this.CountryRegion.Value = new CountryRegionFragment();
            // Deleted units and units of any type other than Account are skipped, so they never
            // appear in Accounts.
            List<AccountResourceFragment> AccFragments = new List<AccountResourceFragment>();
            foreach (BusinessUnit bUnit in entity.Data.BusinessUnits)
                if (!bUnit.Deleted &&
                    (bUnit.BusinessUnitType == BusinessUnitType.Account))
                    AccFragments.Add(
                        AccountResourceFragment.ResolveAccountResourceFragment(bUnit.ID)
                    );
            this.Accounts.Value = AccFragments.ToArray();
            {
                // Each category gets the URI that matches its state. Deleted categories are
                // pointed at the by-ID-deleted address, so the reference still resolves.
                List<CategoryResource> derefCatres = new List<CategoryResource>();
                foreach (Category cat in entity.Data.Categories)
                    if (cat.Deleted)
                        derefCatres.Add(new CategoryResource(new CategoryByIdDeletedResourceURI(cat.ID)));
                    else
                        derefCatres.Add(new CategoryResource(new CategoryByIdResourceURI(cat.ID)));
                this.Categories.Value = derefCatres.ToArray();

                this.ModifiedOn.Value = entity.ModifiedOn;
                this.CreatedOn.Value = entity.CreatedOn;
                // Four outcomes are possible, chosen first by Deleted and then by IsAccountUser.
                // For example, a deleted person who is an account user becomes a
                // ContactResourceFragment on a ContactByIdDeletedResourceURI, and a live person
                // who is not an account user becomes a UserResourceFragment on a
                // UserByIdResourceURI.
                if (entity.CreatedBy == null) this.CreatedBy.Value = new PersonResourceFragment();
                else
                    if (entity.CreatedBy.Deleted)
                        if (entity.CreatedBy.IsAccountUser)
                            this.CreatedBy.Value = new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.CreatedBy.ID));
                        else
                            this.CreatedBy.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(entity.CreatedBy.ID));
                    else
                        if (entity.CreatedBy.IsAccountUser)
                            this.CreatedBy.Value = new ContactResourceFragment(new ContactByIdResourceURI(entity.CreatedBy.ID));
                        else
                            this.CreatedBy.Value = new UserResourceFragment(new UserByIdResourceURI(entity.CreatedBy.ID));

                // ModifiedBy uses the same four-way choice as CreatedBy, applied to the entity's
                // last modifier.
                if (entity.ModifiedBy == null) this.ModifiedBy.Value = new PersonResourceFragment();
                else
                    if (entity.ModifiedBy.Deleted)
                        if (entity.ModifiedBy.IsAccountUser)
                            this.ModifiedBy.Value = new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.ModifiedBy.ID));
                        else
                            this.ModifiedBy.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(entity.ModifiedBy.ID));
                    else
                        if (entity.ModifiedBy.IsAccountUser)
                            this.ModifiedBy.Value = new ContactResourceFragment(new ContactByIdResourceURI(entity.ModifiedBy.ID));
                        else
                            this.ModifiedBy.Value = new UserResourceFragment(new UserByIdResourceURI(entity.ModifiedBy.ID));

                // A deleted primary unit is reported as 0, just like a missing one. If this
                // representation is later passed to CopyTo unchanged, the entity's
                // PrimaryBusinessUnit is set to null.
                if ((entity.Data.PrimaryBusinessUnit != null) && !entity.Data.PrimaryBusinessUnit.Deleted)
                {
                    this.PrimaryAccountID.Value = entity.Data.PrimaryBusinessUnit.ID;
                }
                else this.PrimaryAccountID.Value = 0L;
            }
        }
        #endregion
    }
}
