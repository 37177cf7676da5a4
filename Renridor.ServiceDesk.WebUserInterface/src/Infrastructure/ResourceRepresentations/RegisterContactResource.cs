/*
 * Backs a self-registration form for a contact. The constructor builds a new user from the contact
 * template named by the URI's ID and copies its fields into the form with HTML encoding. CopyTo
 * later writes submitted form values back onto a user entity with HTML decoding. Password changes
 * only when it matches RepeatPassword, and country/region and language change only when a non-zero
 * ID is present.
 */
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class RegisterContactResource : ResourceRepresentation<RegisterContactResource>
    {
        public readonly Property<string> UserName = new Property<string>();
        /// <summary>
        /// Password and RepeatPassword are only read by CopyTo; Initialise never fills them.
        /// </summary>
        public readonly Property<string> Password = new Property<string>();
        public readonly Property<string> RepeatPassword = new Property<string>();
        public readonly Property<string> FirstName = new Property<string>();
        public readonly Property<string> LastName = new Property<string>();
        public readonly Property<string> Title = new Property<string>();
        public readonly Property<string> Email = new Property<string>();
        public readonly Property<string> RepeatEmail = new Property<string>();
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
        public readonly Property<CountryRegionFragment> CountryRegion = new Property<CountryRegionFragment>();
        public readonly Property<LanguageFragment> Language = new Property<LanguageFragment>();
        public readonly Property<bool> ReceiveEmails = new Property<bool>();

        /// <summary>
        /// Parameterless constructor does no loading; no property is filled in.
        /// </summary>
        public RegisterContactResource() { }

        public RegisterContactResource(RegisterContactIDResourceURI resourceURI)
            : base(resourceURI)
        {
            var contactTemplateRepository = IoC.Container.Resolve<ContactTemplateRepository>();

            // The ID URI variable is read as a long. The template's ConstructEntity produces the
            // User that Initialise copies into the form.
            ContactTemplate contactTemplate = contactTemplateRepository.GetByID(resourceURI.GetLongUriVariableValue("ID"));

            Initialise(contactTemplate.ConstructEntity());
        }

        /// <summary>
        /// Copies the form onto a user. Password, country/region and language change only under the
        /// conditions below, and text fields are HTML-decoded, as Initialise encodes them.
        /// </summary>
        public virtual void CopyTo(User entity)
        {
            // New users and existing active users get the self-created notification type, and
            // deleted users keep whatever they had.
            if (entity.IsNew)
            {
                entity.InternalSendNotification = SendUserNotificationType.NotifyIfContactCreatedViaSelf;
            }
            else
            {
                if (!entity.IsDeleted)
                {
                    entity.InternalSendNotification = SendUserNotificationType.NotifyIfContactCreatedViaSelf;
                }
            }

            entity.Data.FirstName = WebUtility.HtmlDecode(FirstName.Value);
            entity.Data.LastName = WebUtility.HtmlDecode(LastName.Value);
            // The username comes from the same decoded form input as the profile fields, so
            // whatever was submitted replaces the entity's current username.
            entity.Username = WebUtility.HtmlDecode(UserName.Value);
            entity.Data.Title = WebUtility.HtmlDecode(Title.Value);
            entity.Data.Email = WebUtility.HtmlDecode(Email.Value);

            // Both values are trimmed before comparing and the trimmed text is stored, so " abc"
            // and "abc " match. On a mismatch the entity keeps its current password, and a null in
            // either field makes Trim throw NullReferenceException. Unlike the text fields, the
            // password is not HTML-decoded.
            if (Password.Value.Trim() == RepeatPassword.Value.Trim())
            {
                entity.Password = new Password(Password.Value.Trim());
            }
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

            // Both repositories are resolved up front; each is used only when its matching
            // selection passes the checks below.
            var countryRegionRepository = IoC.Container.Resolve<CountryRegionRepository>();

            if (CountryRegion.Value != null)
            {
                // The country/region is replaced only for a non-null, non-zero ID; a null
                // fragment, a null ID or ID 0 leaves the entity's current value.
                if (CountryRegion.Value.ID.Value != null && 
                    (CountryRegion.Value.ID.Value != 0 || CountryRegion.Value.ID.Value == null))
                {
                    entity.Data.CountryRegion = countryRegionRepository.GetByID((long) CountryRegion.Value.ID.Value);
                }
            }

            var languageRepository = IoC.Container.Resolve<LanguageRepository>();

            if (Language.Value != null && Language.Value.ID != null)
            {
                // Same rule as country/region, with an extra check that the ID property object
                // itself is not null; ID 0 is treated as no selection.
                if (Language.Value.ID.Value != null &&
                    (Language.Value.ID.Value != 0 || Language.Value.ID.Value == null))
                {
                    entity.Data.Language = languageRepository.GetByID((long)Language.Value.ID.Value);
                }
            }

            // ReceiveEmails is a plain bool and is copied as is, with no decoding or checks.
            entity.Data.ReceiveEmails = ReceiveEmails.Value;
        }

        /// <summary>
        /// Fills the form from a user, HTML-encoding each text field; the password fields are not
        /// set here. A missing language or country/region becomes an empty fragment rather than
        /// null.
        /// </summary>
        protected virtual void Initialise(User entity)
        {
            // ID is inherited from the base representation.
            ID.Value = entity.ID;
            FirstName.Value = HtmlTagConverter.HtmlEncode(entity.Data.FirstName);
            LastName.Value = HtmlTagConverter.HtmlEncode(entity.Data.LastName);
            UserName.Value = HtmlTagConverter.HtmlEncode(entity.Username);
            Title.Value = HtmlTagConverter.HtmlEncode(entity.Data.Title);
            Email.Value = HtmlTagConverter.HtmlEncode(entity.Data.Email);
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

            if (entity.Data.Language != null)
            {
                // The fragment carries the language's ID and name; CopyTo later reads only the ID
                // back.
                Language.Value = new LanguageFragment(entity.Data.Language.ID, entity.Data.Language.Name);
            }
            else
            {
                Language.Value = new LanguageFragment();
            }
            
            // The early return after filling the country/region stands in for an else branch; the
            // empty fragment below is used only when the user has none.
            if (entity.Data.CountryRegion != null)
            {
                CountryRegion.Value = new CountryRegionFragment(entity.Data.CountryRegion.ID, entity.Data.CountryRegion.Name);
                return;
            }
            CountryRegion.Value = new CountryRegionFragment();
        }
    }
}
