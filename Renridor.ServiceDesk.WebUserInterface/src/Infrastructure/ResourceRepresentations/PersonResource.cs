/*
 * Builds the full editable view of a User on top of the person fragment. Initialise HTML-encodes
 * the text fields, sets a person type label, and builds nested fragments for the creator,
 * modifier, language, country and categories, choosing a deleted or live URI for each. It never
 * exposes the password, only an empty string or a mask, and shows the token only when one is set.
 * CopyTo reverses this: it HTML-decodes the text, looks lookups up by ID with 0 or null meaning
 * none, keeps the stored password while the mask is sent back, and replaces the categories. The
 * URI constructor loads nothing, so the view stays empty until Initialise is called.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class PersonResource : PersonResourceFragment
    {
        /// <summary>
        /// Shown instead of a stored password; CopyTo treats any value containing "**" as
        /// unchanged.
        /// </summary>
        private const string PasswordAsterisks = "**********";

        #region Public fields

        public readonly Property<string> FirstName = new Property<string>();
        public readonly Property<string> LastName = new Property<string>();
        public readonly Property<DateTime> CreatedOn = new Property<DateTime>();
        public readonly Property<PersonResourceFragment> CreatedBy = new Property<PersonResourceFragment>();
        public readonly Property<PersonResourceFragment> ModifiedBy = new Property<PersonResourceFragment>();
        public readonly Property<string> Title = new Property<string>();
        public readonly Property<string> Description = new Property<string>();
        public readonly Property<string> Office = new Property<string>();
        public readonly Property<string> WebPage = new Property<string>();
        public readonly Property<string> Street = new Property<string>();
        public readonly Property<string> PoBox = new Property<string>();
        public readonly Property<string> City = new Property<string>();
        public readonly Property<string> StateProvince = new Property<string>();
        public readonly Property<string> ZipPostalCode = new Property<string>();
        public readonly Property<string> TelephoneNumber = new Property<string>();
        public readonly Property<string> TelephoneHome = new Property<string>();
        public readonly Property<string> TelephoneMobile = new Property<string>();
        public readonly Property<string> TelephonePage = new Property<string>();
        public readonly Property<string> TelephoneFax = new Property<string>();
        public readonly Property<string> CustomData = new Property<string>();
        public readonly Property<CountryRegionFragment> CountryRegion = new Property<CountryRegionFragment>();
        public readonly Property<LanguageFragment> Language = new Property<LanguageFragment>();
        public readonly Property<bool> ReceiveEmails = new Property<bool>();
        public readonly Property<string> Password = new Property<string>();
        public readonly Property<string> Token = new Property<string>();
        public readonly Property<CategoryResource[]> Categories = new Property<CategoryResource[]>();

        /// <summary>
        /// A plain field, not a Property, set only by Initialise to "Contact", "Anonymous",
        /// "Administrator" or "User"; empty until then.
        /// </summary>
        public string PersonType = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// A blank view starts from a new User made by the entity factory.
        /// </summary>
        public PersonResource()
        {
            var factory = IoC.Container.Resolve<IEntityFactory>();
            Initialise(factory.CreateEntity<User>());
        }

        /// <summary>
        /// Only stores the URI; no entity is loaded and no field is filled here.
        /// </summary>
        public PersonResource(ResourceUriBase resourceURI)
            : base(resourceURI)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The base CopyTo runs first, setting the notification mode and writing back the user name
        /// and email.
        /// </summary>
        public override void CopyTo(User entity)
        {
            base.CopyTo(entity);

            // Decoding undoes the encoding applied by Initialise, so "&amp;" sent back becomes "&"
            // in the stored value.
            entity.Data.FirstName = WebUtility.HtmlDecode(FirstName.Value);            
            entity.Data.LastName = WebUtility.HtmlDecode(LastName.Value);
            entity.Data.Title = WebUtility.HtmlDecode(Title.Value);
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
            entity.Data.CustomData = WebUtility.HtmlDecode(CustomData.Value);

            var repository = IoC.Container.Resolve<CountryRegionRepository>();

            // The ID property holds a nullable value, so a missing fragment, a missing ID and an
            // ID of 0 all clear the country.
            if (CountryRegion.Value != null && CountryRegion.Value.ID.Value != null && CountryRegion.Value.ID.Value.Value != 0)
            {
                entity.Data.CountryRegion = repository.GetByID(CountryRegion.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.CountryRegion = null;
            }

            var repository2 = IoC.Container.Resolve<LanguageRepository>();

            // The same rule as for the country: no fragment, no ID or an ID of 0 stores no
            // language.
            if (Language.Value != null && Language.Value.ID != null && Language.Value.ID.Value != null && Language.Value.ID.Value.Value != 0)
            {
                entity.Data.Language = repository2.GetByID(Language.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.Language = null;
            }

            entity.Data.ReceiveEmails = ReceiveEmails.Value;

            // The mask round-trips from Initialise, so sending back "**********" keeps the current
            // password, while any value without "**" replaces it.
            if (!Password.Value.Contains("**"))
            {                
                Password password = new Password(Password.Value);
                entity.Password = password;
            }

            // The token comes out of Initialise as 32 hex digits with no hyphens, which the Guid
            // constructor accepts; null, empty or badly formed text throws and is caught, storing
            // Guid.Empty.
            try
            {

                entity.AuthenticationToken = new Guid(Token.Value);
            }
            catch
            {
                entity.AuthenticationToken = Guid.Empty;
            }

            var repository3 = IoC.Container.Resolve<CategoryRepository>();

            // Categories are replaced as a whole: the current set is cleared and rebuilt from the
            // IDs sent back, and a null array leaves none.
            if (Categories.Value != null)
            {
                entity.Data.ClearCategories();
                foreach(var category in Categories.Value)
                {
                    entity.Data.AddCategory(repository3.GetByID(category.ID.Value.Value));
                }
            }
            else
            {
                entity.Data.ClearCategories();
            }
        }        
        
        #endregion

        #region Protected methods

        /// <summary>
        /// A null entity is replaced before the base call, so the base and the code below work on
        /// the same new User.
        /// </summary>
        protected override void Initialise(User entity)
        {
            if (entity == null)
            {
                var factory = IoC.Container.Resolve<IEntityFactory>();
                entity = factory.CreateEntity<User>();
            }
            base.Initialise(entity);
            
            FirstName.Value = HtmlTagConverter.HtmlEncode(entity.Data.FirstName);
            LastName.Value = HtmlTagConverter.HtmlEncode(entity.Data.LastName);

            // The checks run in order, so a user that is both an account user and an administrator
            // is labelled "Contact".
            if (entity.IsAccountUser)
            {
                PersonType = "Contact";
            }
            else if(entity.IsAnonymousUser)
            {
                PersonType = "Anonymous";
            }
            else if(entity.IsAdministratorUser)
            {
                PersonType = "Administrator";
            }
            else
            {
                PersonType = "User";
            }

            CreatedOn.Value = entity.CreatedOn;
            Title.Value = HtmlTagConverter.HtmlEncode(entity.Data.Title);
            Description.Value = HtmlTagConverter.HtmlEncode(entity.Data.Description);
            Office.Value = HtmlTagConverter.HtmlEncode(entity.Data.Office);
            WebPage.Value = HtmlTagConverter.HtmlEncode(entity.Data.WebPage);
            Street.Value = HtmlTagConverter.HtmlEncode(entity.Data.Street);
            PoBox.Value = HtmlTagConverter.HtmlEncode(entity.Data.PoBox);
            City.Value = HtmlTagConverter.HtmlEncode(entity.Data.City);
            StateProvince.Value = HtmlTagConverter.HtmlEncode(entity.Data.StateProvince);
            ZipPostalCode.Value = HtmlTagConverter.HtmlEncode(entity.Data.ZipPostalCode);
            TelephoneNumber.Value = HtmlTagConverter.HtmlEncode(entity.Data.TelephoneNumber);
            TelephoneHome.Value = HtmlTagConverter.HtmlEncode(entity.Data.TelephoneHome);
            TelephoneMobile.Value = HtmlTagConverter.HtmlEncode(entity.Data.TelephoneMobile);
            TelephonePage.Value = HtmlTagConverter.HtmlEncode(entity.Data.TelephonePage);
            TelephoneFax.Value = HtmlTagConverter.HtmlEncode(entity.Data.TelephoneFax);
            ReceiveEmails.Value = entity.Data.ReceiveEmails;
            CustomData.Value = HtmlTagConverter.HtmlEncode(entity.Data.CustomData);

            // With no creator an empty fragment is sent. Otherwise the creator is shown as a
            // contact or user fragment built from a by-ID URI, using the deleted URI when that
            // person is deleted, and that fragment loads the person itself.
            if (entity.CreatedBy == null)
            {
                CreatedBy.Value = new PersonResourceFragment();
            }
            else
            {
                if (entity.CreatedBy.Deleted)
                {
                    if (entity.CreatedBy.IsAccountUser)
                    {
                        CreatedBy.Value = new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.CreatedBy.ID));
                    }
                    else
                    {
                        CreatedBy.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(entity.CreatedBy.ID));
                    }                        
                }
                else
                {
                    if (entity.CreatedBy.IsAccountUser)
                    {
                        CreatedBy.Value = new ContactResourceFragment(new ContactByIdResourceURI(entity.CreatedBy.ID));
                    }
                    else
                    {
                        CreatedBy.Value = new UserResourceFragment(new UserByIdResourceURI(entity.CreatedBy.ID));
                    }
                    
                }
            }

           
            // The modifier follows the same rules as the creator above.
            if (entity.ModifiedBy == null)
            {
                ModifiedBy.Value = new PersonResourceFragment();
            }
            else
            {
                if (entity.ModifiedBy.Deleted)
                {
                    if (entity.ModifiedBy.IsAccountUser)
                    {
                        ModifiedBy.Value = new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.ModifiedBy.ID));
                    }
                    else
                    {
                        ModifiedBy.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(entity.ModifiedBy.ID));
                    }
                }
                else
                {
                    if (entity.ModifiedBy.IsAccountUser)
                    {
                        ModifiedBy.Value = new ContactResourceFragment(new ContactByIdResourceURI(entity.ModifiedBy.ID));
                    }
                    else
                    {
                        ModifiedBy.Value = new UserResourceFragment(new UserByIdResourceURI(entity.ModifiedBy.ID));
                    }                    
                }
            }


            // An empty fragment is sent instead of null, so clients get a language object even
            // when none is set.
            if (entity.Data.Language != null)
            {
                Language.Value = new LanguageFragment(entity.Data.Language.ID, entity.Data.Language.Name);
            }
            else
            {
                Language.Value = new LanguageFragment();
            }

            // The country follows the same rule as the language.
            if (entity.Data.CountryRegion != null)
            {
                CountryRegion.Value = new CountryRegionFragment(entity.Data.CountryRegion.ID, entity.Data.CountryRegion.Name);
            }
            else
            {
                CountryRegion.Value = new CountryRegionFragment();
            }

            // The real password never leaves the entity: the view gets an empty string when none
            // is set and the mask otherwise.
            if (entity.Password.IsEmpty)
            {
                Password.Value = string.Empty;
            }
            else
            {
                Password.Value = PasswordAsterisks;
            }

            // "N" formats the Guid as 32 hex digits without hyphens; with no token, Token is left
            // as it was.
            if (entity.AuthenticationToken != Guid.Empty)
            {
                Token.Value = entity.AuthenticationToken.ToString("N");
            }

            List<CategoryResource> items = new List<CategoryResource>();

            // Deleted categories stay in the list but are addressed by the deleted URI.
            foreach (Category cat in entity.Data.Categories)
            {
                if (cat.Deleted)
                {
                    items.Add(new CategoryResource(new CategoryByIdDeletedResourceURI(cat.ID)));                    
                }
                else
                {
                    items.Add(new CategoryResource(new CategoryByIdResourceURI(cat.ID)));
                }
            }

            Categories.Value = items.ToArray();
        }        

        #endregion
    }
}
