/*
 * Maps a ServiceLevelAgreement entity to a web resource representation and back. Each constructor
 * picks the entity source and passes it to Initialise, which fills the Property fields. The source
 * is either a fresh entity from IEntityFactory, or one loaded by the URI's ID variable through the
 * repository's not-deleted or deleted lookup. CopyTo runs the other way: it writes the resource's
 * values onto an entity, resolving service, service level and accounts by ID through their
 * repositories.
 */
using System.Linq;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using System;
using System.Net;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	public class ServiceLevelAgreementResource : ResourceRepresentation<ServiceLevelAgreementResource>
	{
		public readonly Property<string> Name = new Property<string>();
		public readonly Property<string> Description = new Property<string>();
		public readonly Property<bool> Deleted = new Property<bool>();
		public readonly Property<ServiceResource> Service = new Property<ServiceResource>();
		public readonly Property<ServiceLevelResource> ServiceLevel = new Property<ServiceLevelResource>();
		public readonly Property<AccountResourceFragment[]> Accounts = new Property<AccountResourceFragment[]>();
		public readonly Property<PersonResourceFragment> CreatedBy = new Property<PersonResourceFragment>();
		public readonly Property<PersonResourceFragment> ModifiedBy = new Property<PersonResourceFragment>();
		public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();
		public readonly Property<DateTime> CreatedOn = new Property<DateTime>();

        public ServiceLevelAgreementResource()
            : base(new ServiceLevelAgreementResourceURI())
		{
            // The parameterless constructor wraps a new entity from the factory instead of one
            // loaded from the repository.
            IEntityFactory entityFactory = IoC.Container.Resolve<IEntityFactory>();
            Initialise(entityFactory.CreateEntity<ServiceLevelAgreement>());
		}

		public ServiceLevelAgreementResource(ServiceLevelAgreementByIdResourceURI resourceURI)
			: base(resourceURI)
		{
			ServiceLevelAgreementRepository repository = IoC.Container.Resolve<ServiceLevelAgreementRepository>();
			// The URI's ID variable is converted to a long and passed to GetNotDeletedByID; the
			// deleted-URI constructor below differs only in calling GetDeletedByID.
			long id = Convert.ToInt64(resourceURI.GetUriVariableValue("ID"));
			Initialise(repository.GetNotDeletedByID(id));
		}

		public ServiceLevelAgreementResource(ServiceLevelAgreementByIdDeletedResourceURI resourceURI)
			: base(resourceURI)
		{
			ServiceLevelAgreementRepository repository = IoC.Container.Resolve<ServiceLevelAgreementRepository>();
			long id = Convert.ToInt64(resourceURI.GetUriVariableValue("ID"));
			Initialise(repository.GetDeletedByID(id));
		}

		public void CopyTo(ServiceLevelAgreement entity)
		{
			// Text is trimmed and then HTML-decoded. Null or empty input becomes an empty string,
			// and whitespace-only input trims to empty. For example, " A &amp; B " becomes "A &
			// B".
			entity.Name = (string.IsNullOrEmpty(Name.Value)) ? string.Empty : WebUtility.HtmlDecode(Name.Value.Trim());
			entity.Description = (string.IsNullOrEmpty(Description.Value)) ? string.Empty : WebUtility.HtmlDecode(Description.Value.Trim());

			ServiceRepository serviceRepository = IoC.Container.Resolve<ServiceRepository>();
			// A null Service clears the link; otherwise the service is reloaded by its ID, whose
			// Value is cast to long and so must be set.
			if (Service.Value != null)
			{
				entity.Service = serviceRepository.GetByID((long)(Service.Value.ID.Value));
			}
			else
			{
				entity.Service = null;
			}

			ServiceLevelRepository serviceLevelRepository = IoC.Container.Resolve<ServiceLevelRepository>();
			if (ServiceLevel.Value != null)
			{
				entity.ServiceLevel = serviceLevelRepository.GetByID((long)(ServiceLevel.Value.ID.Value));
			}
			else
			{
				entity.ServiceLevel = null;
			}

			// The collection is cleared and rebuilt from Accounts, so any business unit not listed
			// there is removed; Accounts must be non-null or the loop throws.
			entity.BusinessUnits.Clear();
			BusinessUnitRepository businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
			foreach (AccountResourceFragment account in ((AccountResourceFragment[])Accounts.Value))
			{
				entity.AddBusinessUnit(businessUnitRepository.GetByID((long)(account.ID.Value)));
			}
		}

		private void Initialise(ServiceLevelAgreement entity)
		{
			ID.Value = entity.ID;
			// Name and Description are HTML-encoded here, while CopyTo decodes incoming text.
			Name.Value = HtmlTagConverter.HtmlEncode(entity.Name);
			Description.Value = HtmlTagConverter.HtmlEncode(entity.Description);
			Deleted.Value = entity.Deleted;
            // A missing or deleted service yields an empty ServiceResource, not null; the service
            // level below follows the same rule.
            Service.Value = (entity.Service != null && !entity.Service.Deleted) ?
                new ServiceResource(new ServiceByIdResourceURI(entity.Service.ID)) : new ServiceResource();
            ServiceLevel.Value = (entity.ServiceLevel != null && !entity.ServiceLevel.Deleted) ?
                new ServiceLevelResource(new ServiceLevelByIdResourceURI(entity.ServiceLevel.ID)) : new ServiceLevelResource();

			System.Collections.Generic.IList<AccountResourceFragment> accounts = new System.Collections.Generic.List<AccountResourceFragment>();
			BusinessUnitRepository businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
			foreach (BusinessUnit accountBusinessUnit in entity.BusinessUnits)
			{
				// Only non-deleted business units of type Account are listed; deleted units and
				// units of other types are left out of Accounts.
				if ((accountBusinessUnit.Deleted == false) && (accountBusinessUnit.BusinessUnitType == BusinessUnitType.Account))
				{
					accounts.Add(new AccountResourceFragment(new AccountIDResourceURI(accountBusinessUnit.ID)));
				}
			}

			Accounts.Value = accounts.ToArray();
			ModifiedOn.Value = entity.ModifiedOn;
			CreatedOn.Value = entity.CreatedOn;

			// Null gives an empty PersonResourceFragment. Otherwise, IsAccountUser selects a
			// contact or user fragment and Deleted selects the deleted or normal URI. For example,
			// a deleted account user becomes a ContactResourceFragment with
			// ContactByIdDeletedResourceURI.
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
		}
	}
}
