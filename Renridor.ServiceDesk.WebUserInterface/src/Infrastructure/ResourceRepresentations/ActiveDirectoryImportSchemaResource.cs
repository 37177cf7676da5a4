/*
 * Maps a stored schema for importing users from Active Directory to and from a web resource. Both
 * constructors get an ImportUsersFromActiveDirectorySchema, either a blank one from the entity
 * factory or a saved one by the URI's ID, and pass it to Initialise. Initialise fills the
 * properties with HTML-encoded text. CopyTo applies posted values back, trimming and decoding
 * text. The password never leaves in readable form: Initialise replaces it with a mask, and CopyTo
 * keeps the stored password when the mask comes back.
 */
using System;
using System.Linq;
using System.Net;
using Renridor.ServiceDesk.HelpDesk.ImportExport;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.Infrastructure.Core;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	public class ActiveDirectoryImportSchemaResource : ResourceRepresentation<ActiveDirectoryImportSchemaResource>
	{
        /// <summary>
        /// Sent in place of a stored password; CopyTo treats any value containing two asterisks as
        /// unchanged.
        /// </summary>
        private const string PasswordAsterisks = "**********";
		public readonly Property<string> Name = new Property<string>();
        public readonly Property<bool> Enabled = new Property<bool>();
        public readonly Property<string> Path = new Property<string>();
        public readonly Property<string> Filter = new Property<string>();
        public readonly Property<string> Username = new Property<string>();
        public readonly Property<string> Password = new Property<string>();
        public readonly Property<string> Translation = new Property<string>();
        /// <summary>
        /// Display-only: Initialise sets it from the process environment, and CopyTo ignores it.
        /// </summary>
        public readonly Property<string> Domain = new Property<string>();
        public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();
		public readonly Property<DateTime> CreatedOn = new Property<DateTime>();
        public readonly Property<DateTime> SynchronisedOn = new Property<DateTime>();
        public readonly Property<ContactTemplateResource> ContactTemplate = new Property<ContactTemplateResource>();
        public readonly Property<UserTemplateResource> UserTemplate = new Property<UserTemplateResource>();

        public ActiveDirectoryImportSchemaResource()
            : base(new ActiveDirectoryImportSchemaResourceURI())
        {
            IEntityFactory factory = IoC.Container.Resolve<IEntityFactory>();
            ImportUsersFromActiveDirectorySchema importUsersFromActiveDirectorySchema = factory.CreateEntity<ImportUsersFromActiveDirectorySchema>();
            Initialise(importUsersFromActiveDirectorySchema);
        }

        public ActiveDirectoryImportSchemaResource(ActiveDirectoryImportSchemaIDResourceURI resourceURI)
            : base(resourceURI)
        {
            ImportUsersFromActiveDirectorySchemaRepository entityRepository = IoC.Container.Resolve<ImportUsersFromActiveDirectorySchemaRepository>();
            ImportUsersFromActiveDirectorySchema importUsersFromActiveDirectorySchema = entityRepository.GetByID(resourceURI.GetLongUriVariableValue("ID"));

            Initialise(importUsersFromActiveDirectorySchema);
        }

        /// <summary>
        /// Trim is called on each text value, so none of them may be null when CopyTo runs.
        /// </summary>
        public void CopyTo(ImportUsersFromActiveDirectorySchema entity)
        {
            entity.Name = WebUtility.HtmlDecode(Name.Value.Trim());
            entity.Path = WebUtility.HtmlDecode(Path.Value.Trim());
            entity.Filter = WebUtility.HtmlDecode(Filter.Value.Trim());
            entity.Username = WebUtility.HtmlDecode(Username.Value.Trim());
            
            // A posted value containing "**" is taken as the untouched mask and leaves the stored
            // password as it is. Any other value, including an empty one, replaces the stored
            // password as posted, without trimming or decoding.
            if (!Password.Value.Contains("**"))
            {
                entity.Password = Password.Value;
            }

            entity.Translation = WebUtility.HtmlDecode(Translation.Value.Trim());
            entity.Enabled = Enabled.Value;

            // The template reference is cleared first, so a post with neither template selected
            // removes it. The contact template is applied next and the user template after it, so
            // when both carry a non-zero ID the user template wins. An ID of null or 0 counts as
            // no selection.
            entity.UserTemplateBase = null;

            ContactTemplateRepository contactTemplateRepository = IoC.Container.Resolve<ContactTemplateRepository>();
            if (ContactTemplate.Value != null)
                if (ContactTemplate.Value.ID.Value != null && ContactTemplate.Value.ID.Value != 0)
                    entity.UserTemplateBase = contactTemplateRepository.GetByID((long)ContactTemplate.Value.ID.Value);

            UserTemplateRepository userTemplateRepository = IoC.Container.Resolve<UserTemplateRepository>();
            if (UserTemplate.Value != null)
                if (UserTemplate.Value.ID.Value != null && UserTemplate.Value.ID.Value != 0)
                    entity.UserTemplateBase = userTemplateRepository.GetByID((long)UserTemplate.Value.ID.Value);
        }

		private void Initialise(ImportUsersFromActiveDirectorySchema entity)
		{
            this.ID.Value = entity.ID;

            this.Name.Value = entity.Name.HtmlEncode();
            this.Path.Value = entity.Path.HtmlEncode();
            this.Filter.Value = entity.Filter.HtmlEncode();
            this.Username.Value = entity.Username.HtmlEncode();
            this.Password.Value = entity.Password.HtmlEncode();
            this.Translation.Value = entity.Translation.HtmlEncode();
            this.ModifiedOn.Value = entity.ModifiedOn;
            this.CreatedOn.Value = entity.CreatedOn;
            this.SynchronisedOn.Value = entity.SynchronisedOn;
            this.Enabled.Value = entity.Enabled;

            // Environment.UserDomainName reports the domain of the account the server process runs
            // as, not a value read from the schema.
            Domain.Value = Environment.UserDomainName;

            // Overwrites the encoded password assigned above. A null or empty stored password
            // yields an empty string and anything else yields the fixed mask, so the client learns
            // only whether a password is set.
            if (string.IsNullOrEmpty(entity.Password))
            {
                Password.Value = string.Empty;
            }
            else
            {
                Password.Value = PasswordAsterisks;
            }

            // Only the template slot that matches the runtime type of UserTemplateBase gets an
            // ID-bearing resource; the other gets an empty resource, so neither property is left
            // null.
            if (entity.UserTemplateBase != null && entity.UserTemplateBase is ContactTemplate)
                this.ContactTemplate.Value = new ContactTemplateResource(new ContactTemplateByIdResourceURI(entity.UserTemplateBase.ID));
            else
                this.ContactTemplate.Value = new ContactTemplateResource();

            if (entity.UserTemplateBase != null && entity.UserTemplateBase is UserTemplate)
                this.UserTemplate.Value = new UserTemplateResource(new UserTemplateByIdResourceURI(entity.UserTemplateBase.ID));
            else
                this.UserTemplate.Value = new UserTemplateResource();
		}
    }
}
