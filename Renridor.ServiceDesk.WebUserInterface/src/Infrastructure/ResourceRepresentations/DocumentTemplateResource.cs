/*
 * Maps a DocumentTemplate entity to and from a web resource representation. Each constructor gets
 * an entity, either a blank one from the IoC entity factory or one loaded by the URI's "ID"
 * variable, and passes it to Initialise. Initialise fills the properties: Name and Title are
 * HTML-encoded, Body has its schema prefixes expanded to site URLs, Preview is a tag-stripped
 * excerpt, and categories, creator and modifier are wrapped in their own resources or fragments.
 * CopyTo works in the other direction. It writes the resource's values onto an entity and resolves
 * the status and categories through their repositories.
 */
using System;
using System.Linq;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using System.Text.RegularExpressions;
using Renridor.ServiceDesk.HelpDesk.Documents;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using System.Collections.Generic;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class DocumentTemplateResource : ResourceRepresentation<DocumentTemplateResource>
    {

        /// <summary>
        /// Prefix that may appear in stored template bodies. Initialise swaps it for the site URL
        /// of "/document", so this prefix followed by an ID becomes that URL followed by the ID.
        /// CopyTo does not reverse the swap.
        /// </summary>
        public static readonly string RenridorHelpDeskDocumentSchema = "RenridorHelpDeskDocumentSchema:";
        /// <summary>
        /// Works like the document prefix, but expands to the site URL of "/document/namespace".
        /// </summary>
        public static readonly string RenridorHelpDeskNamespaceSchema = "RenridorHelpDeskNamespaceSchema:";

        /// <summary>
        /// Builds a resource for a new, unsaved template by running a blank entity from the IoC
        /// entity factory through Initialise, so the properties hold an empty entity's values.
        /// </summary>
        public DocumentTemplateResource()
            : base(new DocumentTemplateResourceURI())
        {
            //--------------------------------------- initialise fragment schemas
            IEntityFactory entityFactory = IoC.Container.Resolve<IEntityFactory>();
            Initialise(entityFactory.CreateEntity<DocumentTemplate>());
            //-----------------------------------------------------------
        }

		/// <summary>
		/// Loads the template whose ID is the URI's "ID" variable, read as a long, and fills the
		/// properties from it.
		/// </summary>
		public DocumentTemplateResource(DocumentTemplateByIdResourceURI resourceURI)
			: base(resourceURI)
		{
			DocumentTemplateRepository documentTemplateRepository = IoC.Container.Resolve<DocumentTemplateRepository>();

			this.Initialise(
				documentTemplateRepository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
		}

        /// <summary>
        /// Loads the entity through the same GetByID call as the by-ID constructor. Only the URI
        /// type, and so the resource's own URI, is different.
        /// </summary>
        public DocumentTemplateResource(DocumentTemplateByIdDeletedResourceURI resourceURI)
			: base(resourceURI)
		{
			DocumentTemplateRepository documentTemplateRepository = IoC.Container.Resolve<DocumentTemplateRepository>();

			this.Initialise(
				documentTemplateRepository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        /// <summary>
        /// Name and Title are HTML-decoded, as Initialise encodes them; Body is stored as given,
        /// Title is trimmed, and the document type is always set to WYSIWYG.
        /// </summary>
        public void CopyTo(DocumentTemplate entity)
        {
            // Name
            entity.Name = WebUtility.HtmlDecode(this.Name.Value);
            // Title
            entity.Data.Title = WebUtility.HtmlDecode(this.Title.Value.Trim());
            // Document type
            entity.Data.DocumentType = DocumentType.WYSIWYG;
            // Document status
            DocumentStatusRepository statusRepository = IoC.Container.Resolve<DocumentStatusRepository>();
            // A missing or zero status ID falls back to the status with ID 1, so a resource posted
            // without a status still gets one.
            if (this.StatusID.Value == null || 0 == this.StatusID.Value)
            {
                entity.Data.Status = statusRepository.GetByID(1L);
            }
            else
            {
                entity.Data.Status = statusRepository.GetByID((long)this.StatusID.Value);
            }
            // Body
            entity.Data.Body = this.Body.Value;

            // Categories
            CategoryRepository categoryRepository = IoC.Container.Resolve<CategoryRepository>();

            // Categories are cleared on both branches, so the entity ends with only the posted
            // categories, each looked up by its ID. A null array leaves it with none.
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
        /// Fills the properties from the entity. Each of the three constructors calls it after the
        /// base constructor has taken the URI.
        /// </summary>
        private void Initialise(DocumentTemplate entity)
        {
            this.ID.Value = entity.ID;
            // Name
            this.Name.Value = HtmlTagConverter.HtmlEncode(entity.Name);
            // Status
			this.StatusID.Value = entity.Data.Status.ID;
            // Title
            this.Title.Value = HtmlTagConverter.HtmlEncode(entity.Data.Title);
            // Body
            this.Body.Value = entity.Data.Body;

            // Namespace, NamespaceID and NamespaceURL are set only when the template has a parent;
            // otherwise they keep their defaults.
            if (entity.Data.Parent != null)
            {
                this.Namespace.Value = HtmlTagConverter.HtmlEncode(entity.Data.Parent.Data.Title);
                this.NamespaceID.Value = entity.Data.Parent.ID;
                var nsResourceUri = new NamespaceNamespaceNameResourceURI(entity.Data.Parent.ID);
                this.NamespaceURL.Value = UrlHelper.GetUrl(nsResourceUri.Uri);
            }

            // Preview
            if (entity.Data.Body != null)
            {
                // The lazy pattern removes each tag on its own and puts a space in its place, so
                // "<p>Hi</p>" becomes " Hi ". The pattern also matches tags that span a line
                // break.
                string strippedBody = Regex.Replace(entity.Data.Body, @"<(.|\n)*?>", " ");
                // Text longer than 400 characters is cut to 400 and gets "..." appended, so a
                // 500-character result becomes 403 characters.
                if (strippedBody.Length > 400)
                    strippedBody = strippedBody.Substring(0, 400) + "...";
                this.Preview.Value = strippedBody;
            }

            // Runs after the preview, so only Body gets the site's URLs.
            if (entity.Data.Body != null)
            {
                this.Body.Value = this.Body.Value.Replace(
                    RenridorHelpDeskDocumentSchema, UrlHelper.GetUrl(@"/document"));
                this.Body.Value = this.Body.Value.Replace(
                    RenridorHelpDeskNamespaceSchema, UrlHelper.GetUrl(@"/document/namespace"));
            }

            // Categories
            List<CategoryResource> categories = new List<CategoryResource>();
            // Deleted categories get a deleted-by-ID URI and the rest a by-ID URI, so deleted
            // categories are still listed.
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
            // Modified on
            this.ModifiedOn.Value = entity.ModifiedOn;
            // Created on
            this.CreatedOn.Value = entity.CreatedOn;

            // Created By
            if (entity.CreatedBy == null)
            {
                // With no creator the property gets an empty person fragment rather than null.
                this.CreatedBy.Value = new PersonResourceFragment();
            }
            else
            {
                // Four cases: Deleted picks the deleted or normal URI kind, and IsAccountUser
                // picks a contact fragment over a user fragment.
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

            // Modified By
            if (entity.ModifiedBy == null)
            {
                this.ModifiedBy.Value = new PersonResourceFragment();
            }
            else
            {
                // Same four-way choice as for the creator, applied to the modifier.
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


#pragma warning disable 0649
        /// <summary>
        /// Name and Title are HTML-encoded by Initialise and decoded by CopyTo; Body passes through
        /// without encoding.
        /// </summary>
        public readonly Property<string> Name = new Property<string>();
        public readonly Property<string> Title = new Property<string>();
        public readonly Property<string> Namespace = new Property<string>();
        public readonly Property<long> NamespaceID = new Property<long>();
        public readonly Property<string> NamespaceURL = new Property<string>();
        public readonly Property<long> StatusID = new Property<long>();
        public readonly Property<string> Body = new Property<string>();
        /// <summary>
        /// Output only: Initialise sets it and CopyTo never reads it.
        /// </summary>
        public readonly Property<string> Preview = new Property<string>();
        public readonly Property<CategoryResource[]> Categories = new Property<CategoryResource[]>();
        public readonly Property<PersonResourceFragment> CreatedBy = new Property<PersonResourceFragment>();
        public readonly Property<PersonResourceFragment> ModifiedBy = new Property<PersonResourceFragment>();
        public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();
        public readonly Property<DateTime> CreatedOn = new Property<DateTime>();
#pragma warning restore 0649
    }
}
