/*
 * Converts team template entities to and from web resource representations, and builds list
 * resources for document namespaces and document histories. Each constructor resolves a repository
 * from the IoC container, loads a fresh, live or deleted entity, and passes it to the virtual
 * Initialise. Initialise fills the properties, encoding text and turning related entities into
 * link resources built from URIs. CopyTo runs the other way: it decodes text, looks related
 * entities up again by ID and rebuilds collections. TeamTemplateResource adds members and roles on
 * top of the base fields in both directions by calling the base method first.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel.Web;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.HelpDesk.Emails;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	/// <summary>
	/// Carries a template's text fields, flags, audit data and links to related resources, with
	/// Initialise filling them and CopyTo writing them back.
	/// </summary>
	public class TeamTemplateResourceFragment : ResourceRepresentation<TeamTemplateResource>
	{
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
		public readonly Property<bool> AssignableTeam = new Property<bool>();
		public readonly Property<EmailNotificationResource> EmailNotification = new Property<EmailNotificationResource>();
		public readonly Property<EmailAccountResource> EmailAccount = new Property<EmailAccountResource>();
		public readonly Property<CategoryResource[]> Categories = new Property<CategoryResource[]>();
		public readonly Property<PersonResourceFragment> CreatedBy = new Property<PersonResourceFragment>();
		public readonly Property<PersonResourceFragment> ModifiedBy = new Property<PersonResourceFragment>();
		public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();
		public readonly Property<DateTime> CreatedOn = new Property<DateTime>();

		public TeamTemplateResourceFragment()
			: base(new TeamTemplateResourceURI())
		{
			// A new, unsaved template comes from the container, so the representation shows
			// whatever defaults a fresh entity has.
			Initialise(Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<BusinessUnitTemplate>());
		}

		public TeamTemplateResourceFragment(TeamTemplateByIdResourceURI resourceURI)
			: base(resourceURI)
		{
			var teamTemplateRepository = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<BusinessUnitTemplateRepository>();
			// The numeric "ID" variable of the URI selects which live template to load.
			Initialise(teamTemplateRepository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
		}

		public TeamTemplateResourceFragment(TeamTemplateByIdDeletedResourceURI resourceURI)
			: base(resourceURI)
		{
			var teamTemplateRepository = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<BusinessUnitTemplateRepository>();
			// Same as the live-ID constructor, but the entity is read through GetDeletedByID.
			Initialise(teamTemplateRepository.GetDeletedByID(resourceURI.GetLongUriVariableValue("ID")));
		}

		/// <summary>
		/// Overwrites every text field of the entity with the HTML-decoded incoming value, then
		/// replaces each relationship with what the IDs in this representation point to.
		/// </summary>
		public virtual void CopyTo(BusinessUnitTemplate entity)
		{
			// Copy fields
			entity.Name = WebUtility.HtmlDecode(Name.Value);
			entity.BusinessUnitName = WebUtility.HtmlDecode(BusinessUnitName.Value);
			entity.Division = WebUtility.HtmlDecode(Division.Value);
			entity.MainPhone = WebUtility.HtmlDecode(MainPhone.Value);
			entity.WebSiteUrl = WebUtility.HtmlDecode(WebSiteUrl.Value);
			entity.Fax = WebUtility.HtmlDecode(Fax.Value);
			entity.OtherPhone = WebUtility.HtmlDecode(OtherPhone.Value);
			entity.Email = WebUtility.HtmlDecode(Email.Value);
			entity.Street = WebUtility.HtmlDecode(Street.Value);
			entity.City = WebUtility.HtmlDecode(City.Value);
			entity.StateProvince = WebUtility.HtmlDecode(StateProvince.Value);
			entity.PostalCode = WebUtility.HtmlDecode(PostalCode.Value);
			entity.Note = WebUtility.HtmlDecode(Note.Value);
			entity.AssignableTeam = AssignableTeam.Value;
			// The type is forced to Template whatever the incoming data holds.
			entity.BusinessUnitType = BusinessUnitType.Template; // Always Template

			// Copy Relationships
			var notificationRepository = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<EmailNotificationRepository>();
			// A relationship is set only when the whole ID chain is present and non-zero; for
			// example, an incoming notification with ID 0 leaves entity.EmailNotification null
			// rather than unchanged.
			entity.EmailNotification = (this.EmailNotification.Value != null && this.EmailNotification.Value.ID != null && this.EmailNotification.Value.ID.Value != null && this.EmailNotification.Value.ID.Value != 0) ? notificationRepository.GetByID(this.EmailNotification.Value.ID.Value.Value) : null;

			var languageRepository = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<LanguageRepository>();
			entity.Language = (Language.Value != null && Language.Value.ID != null && Language.Value.ID.Value != null && Language.Value.ID.Value != 0) ? languageRepository.GetByID(Language.Value.ID.Value.Value) : null;

			var countryRepository = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<CountryRegionRepository>();

			// Same rule as above: a missing or zero country ID clears the entity's country.
			entity.CountryRegion = (CountryRegion.Value != null && CountryRegion.Value.ID.Value != null && CountryRegion.Value.ID.Value != 0) ? countryRepository.GetByID(CountryRegion.Value.ID.Value.Value) : null;

			var emailRepository = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<EmailAccountRepository>();
			entity.EmailAccount = (EmailAccount.Value != null && EmailAccount.Value.ID != null && EmailAccount.Value.ID.Value != null && EmailAccount.Value.ID.Value != 0) ? emailRepository.GetByID(EmailAccount.Value.ID.Value.Value) : null;

			var categoryRepository = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<CategoryRepository>();

			// Both branches clear the entity's categories, so existing ones never survive. A null
			// array leaves the list empty, and an array with IDs 3 and 7 leaves exactly those two.
			if (Categories.Value != null)
			{
				entity.ClearCategories();
				foreach (var category in Categories.Value)
				{
					// Each incoming category is looked up again by the nullable ID it carries.
					entity.AddCategory(categoryRepository.GetByID(category.ID.Value.Value));
				}
			}
			else
			{
				entity.ClearCategories();
			}
		}

		protected virtual void Initialise(BusinessUnitTemplate entity)
		{
			// Text fields are encoded on the way out and decoded by CopyTo.
			ID.Value = entity.ID;
			// Text fields are HTML-encoded on the way out, and CopyTo decodes the incoming values,
			// so a representation read and then copied back leaves the entity's text as it was.
			Name.Value = HtmlTagConverter.HtmlEncode(entity.Name);
			BusinessUnitName.Value = HtmlTagConverter.HtmlEncode(entity.BusinessUnitName);
			Division.Value = HtmlTagConverter.HtmlEncode(entity.Division);
			WebSiteUrl.Value = HtmlTagConverter.HtmlEncode(entity.WebSiteUrl);
			MainPhone.Value = HtmlTagConverter.HtmlEncode(entity.MainPhone);
			OtherPhone.Value = HtmlTagConverter.HtmlEncode(entity.OtherPhone);
			Fax.Value = HtmlTagConverter.HtmlEncode(entity.Fax);
			Email.Value = HtmlTagConverter.HtmlEncode(entity.Email);
			Street.Value = HtmlTagConverter.HtmlEncode(entity.Street);
			City.Value = HtmlTagConverter.HtmlEncode(entity.City);
			StateProvince.Value = HtmlTagConverter.HtmlEncode(entity.StateProvince);
			PostalCode.Value = HtmlTagConverter.HtmlEncode(entity.PostalCode);
			Note.Value = HtmlTagConverter.HtmlEncode(entity.Note);
			AssignableTeam.Value = entity.AssignableTeam;

			// Initialise Relationships
			if (entity.EmailNotification != null)
			{
				// Related entities are exposed as link resources built from the entity's ID. When
				// there is no relationship, an empty resource is assigned instead, so the property
				// always holds an object.
				this.EmailNotification.Value = new EmailNotificationResource(new EmailNotificationIDResourceURI(entity.EmailNotification.ID));
			}
			else
			{
				this.EmailNotification.Value = new EmailNotificationResource();
			}

			if (entity.Language != null)
			{
				// Language and country are carried as ID and name fragments rather than URI-based
				// resources.
				this.Language.Value = new LanguageFragment(entity.Language.ID, entity.Language.Name);
			}
			else
			{
				this.Language.Value = new LanguageFragment();
			}
			
			if (entity.CountryRegion != null)
			{
				CountryRegion.Value = new CountryRegionFragment(entity.CountryRegion.ID, entity.CountryRegion.Name);
			}
			else
			{
				CountryRegion.Value = new CountryRegionFragment();
			}
			
			if (entity.EmailAccount != null)
			{
				EmailAccount.Value = new EmailAccountResource(new EmailAccountByIdResourceURI(entity.EmailAccount.ID));
			}
			else
			{
				EmailAccount.Value = new EmailAccountResource();
			}

			var categoryList = new List<CategoryResource>();
			// Deleted categories are linked through the deleted-category URI and the others
			// through the normal one, so each link matches the category's state.
			foreach(Category category in entity.Categories)
			{
				if (category.Deleted)
				{
					categoryList.Add(new CategoryResource(new CategoryByIdDeletedResourceURI(category.ID)));
				}
				else
				{
					categoryList.Add(new CategoryResource(new CategoryByIdResourceURI(category.ID)));
				}
			}
			Categories.Value = categoryList.ToArray();
			ModifiedOn.Value = entity.ModifiedOn;
			CreatedOn.Value = entity.CreatedOn;
			// With no creator, an empty person fragment is used. Otherwise, an account user
			// becomes a contact fragment and any other person a user fragment, and the deleted
			// flag picks the deleted or live URI variant.
			if (entity.CreatedBy == null)
			{
				CreatedBy.Value = new PersonResourceFragment();
			}
			else
			{
				if (entity.CreatedBy.Deleted)
				{
					CreatedBy.Value = entity.CreatedBy.IsAccountUser ? (PersonResourceFragment)new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.CreatedBy.ID)) : new UserResourceFragment(new UserByIdDeletedResourceURI(entity.CreatedBy.ID));
				}
				else
				{
					CreatedBy.Value = entity.CreatedBy.IsAccountUser ? (PersonResourceFragment)new ContactResourceFragment(new ContactByIdResourceURI(entity.CreatedBy.ID)) : new UserResourceFragment(new UserByIdResourceURI(entity.CreatedBy.ID));
				}
			}
			// The modifier is mapped by the same rules as the creator.
			if (entity.ModifiedBy == null)
			{
				ModifiedBy.Value = new PersonResourceFragment();
			}
			else
			{
				if (entity.ModifiedBy.Deleted)
				{
					ModifiedBy.Value = entity.ModifiedBy.IsAccountUser ? (PersonResourceFragment)new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.ModifiedBy.ID)) : new UserResourceFragment(new UserByIdDeletedResourceURI(entity.ModifiedBy.ID));
				}
				else
				{
					ModifiedBy.Value = entity.ModifiedBy.IsAccountUser ? (PersonResourceFragment)new ContactResourceFragment(new ContactByIdResourceURI(entity.ModifiedBy.ID)) : new UserResourceFragment(new UserByIdResourceURI(entity.ModifiedBy.ID));
				}
			}
		}
	}

	/// <summary>
	/// Adds no state. Its constructors and overrides only forward to the base class.
	/// </summary>
	public class TeamTemplateResourceWithParentFragment : TeamTemplateResourceFragment
	{
		public TeamTemplateResourceWithParentFragment()
			: base()
		{
		}

		public TeamTemplateResourceWithParentFragment(TeamTemplateByIdResourceURI resourceURI)
			: base(resourceURI)
		{
		}

		public TeamTemplateResourceWithParentFragment(TeamTemplateByIdDeletedResourceURI resourceURI)
			: base(resourceURI)
		{
		}

		public override void CopyTo(BusinessUnitTemplate entity)
		{
			base.CopyTo(entity);
		}

		protected override void Initialise(BusinessUnitTemplate entity)
		{
			base.Initialise(entity);
		}
	}

	/// <summary>
	/// Adds the template's members and roles to the base fields.
	/// </summary>
	public class TeamTemplateResource : TeamTemplateResourceWithParentFragment
	{
		/// <summary>
		/// These field initializers run before the base constructor, so Members and Roles already
		/// exist when the base constructor calls the overridden Initialise.
		/// </summary>
		public readonly Property<UserResourceFragment[]> Members = new Property<UserResourceFragment[]>();
		public readonly Property<RoleResourceFragment[]> Roles = new Property<RoleResourceFragment[]>();

		public TeamTemplateResource()
			: base()
		{
		}

		public TeamTemplateResource(TeamTemplateByIdResourceURI resourceURI)
			: base(resourceURI)
		{
		}

		public TeamTemplateResource(TeamTemplateByIdDeletedResourceURI resourceURI)
			: base(resourceURI)
		{
		}

		public override void CopyTo(BusinessUnitTemplate entity)
		{
			// Base fields and categories are copied first, then members and roles are rebuilt.
			base.CopyTo(entity);

			// Copy Relationships
			entity.Members.Clear();
			UserRepository repository = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<UserRepository>();
			foreach (UserResourceFragment user in Members.Value)
			{
				entity.AddMember(repository.GetByID(user.ID.Value.Value));
			}
			entity.Roles.Clear();
			RoleRepository roleRepository = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<RoleRepository>();
			foreach (RoleResourceFragment role in Roles.Value)
			{
				entity.AddRole(roleRepository.GetByID(role.ID.Value.Value));
			}
		}

		protected override void Initialise(BusinessUnitTemplate entity)
		{
			// This override runs from the base constructor because Initialise is virtual. The base
			// call fills the shared fields before members and roles.
			base.Initialise(entity);

			var members = new List<UserResourceFragment>();
			foreach (User user in entity.Members)
			{
				// Anonymous users are left out. A representation read here and copied back with
				// CopyTo therefore rebuilds Members without them.
				if (!user.IsAnonymousUser)
				{
					members.Add(new UserResourceFragment(new UserByIdResourceURI(user.ID)));
				}
			}
			Members.Value = members.ToArray();

			var roles = new List<RoleResourceFragment>();
			foreach (Role role in entity.Roles)
			{
				// Deleted roles are skipped in the same way, so a round trip through CopyTo drops
				// them from Roles.
				if (!role.Deleted)
				{
					roles.Add(new RoleResourceFragment(new RoleByIdResourceURI(role.ID)));
				}
			}
			Roles.Value = roles.ToArray();
		}
	}

	/// <summary>
	/// Lists namespace documents, each one as a link resource.
	/// </summary>
	public class NamespacesResource : ResourceRepresentation<NamespacesResource>
	{
		public readonly Property<NamespaceResource[]> Items = new Property<NamespaceResource[]>();

		public NamespacesResource()
		{
		}

		public NamespacesResource(NamespacesResourceURI resrouceURI)
			: base(resrouceURI)
		{
			var documentRepository = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<Renridor.ServiceDesk.HelpDesk.Documents.DocumentRepository>();

			var namespaceList = new List<NamespaceResource>();
			// The URI's query variables are passed as the filter, so the list depends on the
			// request's query string.
			foreach (var namespaceDocument in documentRepository.GetFilteredNamespaces(base.ResourceURI.GetQueryValueVariables()))
			{
				// Each namespace is linked by its document ID through the namespace-name URI type.
				namespaceList.Add(new NamespaceResource(new NamespaceNamespaceNameResourceURI(namespaceDocument.ID)));
			}

			Items.Value = namespaceList.ToArray();
		}

		public NamespacesResource(NamespacesDeletedResourceURI resrouceURI)
			: base(resrouceURI)
		{
			var documentRepository = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<Renridor.ServiceDesk.HelpDesk.Documents.DocumentRepository>();

			var namespaceList = new List<NamespaceResource>();
			// The deleted variant takes all deleted namespaces and applies no query filter.
			foreach (var namespaceDocument in documentRepository.GetAllDeletedNamespaces())
			{
				namespaceList.Add(new NamespaceResource(new NamespaceNamespaceNameDeletedResourceURI(namespaceDocument.ID)));
			}

			Items.Value = namespaceList.ToArray();
		}
	}

	public class DocumentHistoriesResource : ResourceRepresentation<DocumentHistoriesResource>
	{
		public readonly Property<DocumentHistoryResource[]> Items = new Property<DocumentHistoryResource[]>();

		public DocumentHistoriesResource()
		{
		}

		/// <summary>
		/// Lists the history entries of one document, selected by the "NamespaceID" and
		/// "DocumentID" URI variables and filtered by the query variables.
		/// </summary>
		public DocumentHistoriesResource(DocumentHistoriesNamespaceNameDocumentNameResourceURI resourceURI)
			: base(resourceURI)
		{
			var documentHistoryEntryRepository = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<Renridor.ServiceDesk.HelpDesk.Documents.DocumentHistoryEntryRepository>();
			var namespaceID = resourceURI.GetLongUriVariableValue("NamespaceID");
			var documentID = resourceURI.GetLongUriVariableValue("DocumentID");
			Initialise(documentHistoryEntryRepository.FindFilteredDocumentHistory(namespaceID, documentID, resourceURI.GetQueryValueVariables()));
		}


		/// <summary>
		/// Takes an untyped sequence and casts each element to DocumentHistoryEntry, so any other
		/// element type throws InvalidCastException. Each link URI is built from the parent
		/// namespace ID, the document ID and the entry ID, in that order.
		/// </summary>
		private void Initialise(System.Collections.IEnumerable entities)
		{
			var list = new List<DocumentHistoryResource>();
			foreach (var historyEntry in entities)
			{
				list.Add(new DocumentHistoryResource(new DocumentHistoryNamespaceNameDocumentNameIDResourceURI(((Renridor.ServiceDesk.HelpDesk.Documents.DocumentHistoryEntry)historyEntry).Data.Parent.ID, ((Renridor.ServiceDesk.HelpDesk.Documents.DocumentHistoryEntry)historyEntry).Document.ID, ((Renridor.ServiceDesk.HelpDesk.Documents.DocumentHistoryEntry)historyEntry).ID)));
			}
			Items.Value = list.ToArray();
		}
	}

}
