/*
 * Maps an account-type BusinessUnitTemplate to and from a web representation of its contact,
 * address and audit fields. Each constructor obtains a template (a fresh one from the container, a
 * live one by the URI's ID, or a deleted one) and hands it to Initialise, which HTML-encodes
 * strings and turns related entities into URI-based fragments. CopyTo runs the other way, decoding
 * strings and looking related entities up by ID in repositories resolved from the container.
 * Subclasses override both virtual methods to add fields, calling the base first.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	public class AccountTemplateResourceFragment : ResourceRepresentation<AccountTemplateResource>
	{
		/// <summary>
		/// Builds from a template resolved straight from the container instead of loaded from a
		/// repository, and is addressed by the collection URI rather than a by-ID one.
		/// </summary>
		public AccountTemplateResourceFragment() : base(new AccountTemplateResourceURI()) {
			Initialise(IoC.Container.Resolve<BusinessUnitTemplate>());
		}

		/// <summary>
		/// The ID URI variable is read as a long and the template loaded from the live set; the
		/// overload below differs only in calling GetDeletedByID.
		/// </summary>
		public AccountTemplateResourceFragment(AccountTemplateByIdResourceURI resourceURI) : base(resourceURI) {
			BusinessUnitTemplateRepository respository = IoC.Container.Resolve<BusinessUnitTemplateRepository>();
			this.Initialise(respository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
		}

		public AccountTemplateResourceFragment(AccountTemplateByIdDeletedResourceURI resourceURI) : base(resourceURI) {
			BusinessUnitTemplateRepository respository = IoC.Container.Resolve<BusinessUnitTemplateRepository>();
			this.Initialise(respository.GetDeletedByID(resourceURI.GetLongUriVariableValue("ID")));
		}

		/// <summary>
		/// Strings are HTML-decoded, since Initialise HTML-encodes them on the way out.
		/// </summary>
		public virtual void CopyTo(BusinessUnitTemplate entity) {
			entity.Name = WebUtility.HtmlDecode(this.Name.Value);
			entity.BusinessUnitName = WebUtility.HtmlDecode(this.BusinessUnitName.Value);
			entity.Division = WebUtility.HtmlDecode(this.Division.Value);
			entity.MainPhone = WebUtility.HtmlDecode(this.MainPhone.Value);
			entity.WebSiteUrl = WebUtility.HtmlDecode(this.WebSiteUrl.Value);
			entity.Fax = WebUtility.HtmlDecode(this.Fax.Value);
			entity.OtherPhone = WebUtility.HtmlDecode(this.OtherPhone.Value);
			entity.Email = WebUtility.HtmlDecode(this.Email.Value);
			entity.Street = WebUtility.HtmlDecode(this.Street.Value);
			entity.City = WebUtility.HtmlDecode(this.City.Value);
			entity.StateProvince = WebUtility.HtmlDecode(this.StateProvince.Value);
			entity.PostalCode = WebUtility.HtmlDecode(this.PostalCode.Value);
			entity.Note = WebUtility.HtmlDecode(this.Note.Value);
	
			// The type is forced to Account whatever the incoming data holds, so this
			// representation never saves another business-unit type.
			entity.BusinessUnitType = BusinessUnitType.Account;

			LanguageRepository languageRepository = IoC.Container.Resolve<LanguageRepository>();
			// Language is replaced only when a fragment with a non-null, non-zero ID is supplied;
			// a missing fragment, a null ID or an ID of 0 leaves the entity's current language
			// untouched.
			if (this.Language.Value != null && this.Language.Value.ID != null && this.Language.Value.ID.Value != null && this.Language.Value.ID.Value.Value != 0) {
				entity.Language = languageRepository.GetByID(this.Language.Value.ID.Value.Value);
			}
			
			CountryRegionRepository countryRegionRepository = IoC.Container.Resolve<CountryRegionRepository>();
			// Country/region follows the same rule: only a non-zero ID replaces the current value.
			if (this.CountryRegion.Value != null && this.CountryRegion.Value.ID.Value != null && this.CountryRegion.Value.ID.Value.Value != 0) {
				entity.CountryRegion = countryRegionRepository.GetByID(this.CountryRegion.Value.ID.Value.Value);
			}
			
			CategoryRepository repository = IoC.Container.Resolve<CategoryRepository>();
			
			// Categories are cleared in both branches and refilled only when an array is present,
			// so a null array removes every category; each entry's ID is looked up through
			// GetByID.
			if (Categories.Value != null) {
				entity.ClearCategories();

				foreach (CategoryResource category in Categories.Value) {
					entity.AddCategory(repository.GetByID(category.ID.Value.Value));
				}		
			} else {
				entity.ClearCategories();
			}
		}
	
		protected virtual void Initialise(BusinessUnitTemplate entity) {
			this.ID.Value = entity.ID;
			// Every string field is HTML-encoded here and decoded in CopyTo; a new string field
			// needs both sides so it round-trips unchanged.
			this.Name.Value = HtmlTagConverter.HtmlEncode(entity.Name);
			this.BusinessUnitName.Value = HtmlTagConverter.HtmlEncode(entity.BusinessUnitName);
			this.Division.Value = HtmlTagConverter.HtmlEncode(entity.Division);
			this.WebSiteUrl.Value = HtmlTagConverter.HtmlEncode(entity.WebSiteUrl);
			this.MainPhone.Value = HtmlTagConverter.HtmlEncode(entity.MainPhone);
			this.OtherPhone.Value = HtmlTagConverter.HtmlEncode(entity.OtherPhone);
			this.Fax.Value = HtmlTagConverter.HtmlEncode(entity.Fax);
			this.Email.Value = HtmlTagConverter.HtmlEncode(entity.Email);
			this.Street.Value = HtmlTagConverter.HtmlEncode(entity.Street);
			this.City.Value = HtmlTagConverter.HtmlEncode(entity.City);
			this.StateProvince.Value = HtmlTagConverter.HtmlEncode(entity.StateProvince);
			this.PostalCode.Value = HtmlTagConverter.HtmlEncode(entity.PostalCode);
			this.Note.Value = HtmlTagConverter.HtmlEncode(entity.Note);
			
			// Language and country always get a fragment, an empty one when the entity has none,
			// so the properties are never null after Initialise.
			if (entity.Language != null) {
				this.Language.Value = new LanguageFragment(entity.Language.ID, entity.Language.Name);
			} else {
				this.Language.Value = new LanguageFragment();
			}

			if (entity.CountryRegion != null) {
				this.CountryRegion.Value = new CountryRegionFragment(entity.CountryRegion.ID, entity.CountryRegion.Name);
			} else {
				this.CountryRegion.Value = new CountryRegionFragment();
			}
			
			List<CategoryResource> categoryResources = new List<CategoryResource>();

			// Each category is kept whether or not it is deleted; deleted ones are addressed with
			// the deleted-by-ID URI.
			foreach (Category category in entity.Categories) {
				if (category.Deleted) {
					categoryResources.Add(new CategoryResource(new CategoryByIdDeletedResourceURI(category.ID)));				
				} else {
					categoryResources.Add(new CategoryResource(new CategoryByIdResourceURI(category.ID)));
				}
			}

			this.Categories.Value = categoryResources.ToArray();
			this.ModifiedOn.Value = entity.ModifiedOn;
			this.CreatedOn.Value = entity.CreatedOn;

			// The audit person's fragment is picked by two flags: Deleted chooses the deleted or
			// live URI, and IsAccountUser chooses a contact or a user fragment, giving four cases,
			// while a null creator yields an empty PersonResourceFragment. For example, a deleted
			// account user maps to ContactResourceFragment over ContactByIdDeletedResourceURI.
			if (entity.CreatedBy == null)
			{
				CreatedBy.Value = new PersonResourceFragment();
			} else {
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
				} else {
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
			
			// ModifiedBy follows the same four-way choice as CreatedBy.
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
				} else {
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
		}

		public readonly Property<string> Name = new Property<string>();
		public readonly Property<string> BusinessUnitName = new Property<string>();
		public readonly Property<string> Division = new Property<string>();
		public readonly Property<string> MainPhone = new Property<string>();
		public readonly Property<string> WebSiteUrl = new Property<string>();
		public readonly Property<string> Fax = new Property<string>();
		public readonly Property<string> OtherPhone = new Property<string>();
		public readonly Property<string> Email = new Property<string>();
		public readonly Property<string> Street = new Property<string>();
		public readonly Property<string> City = new Property<string>();
		public readonly Property<string> StateProvince = new Property<string>();
		public readonly Property<string> PostalCode = new Property<string>();
		public readonly Property<CountryRegionFragment> CountryRegion = new Property<CountryRegionFragment>();
		public readonly Property<string> Note = new Property<string>();
		public readonly Property<LanguageFragment> Language = new Property<LanguageFragment>();
		/// <summary>
		/// Holds full CategoryResource objects, though CopyTo reads only their IDs.
		/// </summary>
		public readonly Property<CategoryResource[]> Categories = new Property<CategoryResource[]>();
		
		/// <summary>
		/// Typed as the base PersonResourceFragment so a contact, a user or an empty placeholder
		/// can be stored.
		/// </summary>
		public readonly Property<PersonResourceFragment> CreatedBy = new Property<PersonResourceFragment>();
		public readonly Property<PersonResourceFragment> ModifiedBy = new Property<PersonResourceFragment>();
		public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();
		public readonly Property<DateTime> CreatedOn = new Property<DateTime>();
	}
}
