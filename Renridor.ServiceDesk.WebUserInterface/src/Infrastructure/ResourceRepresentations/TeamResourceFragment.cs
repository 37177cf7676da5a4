/*
 * Maps a team business unit to and from a flat set of properties for the web layer. Each
 * constructor gets a BusinessUnit from a different source and passes it to Initialise, which fills
 * the properties. The sources are a new entity from the factory, the repository by ID with or
 * without the deleted filter, the deleted records, or a team template. CopyTo runs the other way:
 * it writes the properties back onto a given entity and resolves linked records by ID. Both
 * methods are virtual, and subclasses call the base first and then handle their own fields.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class TeamResourceFragment : ResourceRepresentation<TeamResource>
    {
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<string> Name = new Renridor.ServiceDesk.Infrastructure.Core.Property<string>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<string> Division = new Renridor.ServiceDesk.Infrastructure.Core.Property<string>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<string> MainPhone = new Renridor.ServiceDesk.Infrastructure.Core.Property<string>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<string> WebSiteUrl = new Renridor.ServiceDesk.Infrastructure.Core.Property<string>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<string> Fax = new Renridor.ServiceDesk.Infrastructure.Core.Property<string>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<string> OtherPhone = new Renridor.ServiceDesk.Infrastructure.Core.Property<string>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<string> Email = new Renridor.ServiceDesk.Infrastructure.Core.Property<string>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<string> Street = new Renridor.ServiceDesk.Infrastructure.Core.Property<string>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<string> City = new Renridor.ServiceDesk.Infrastructure.Core.Property<string>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<string> StateProvince = new Renridor.ServiceDesk.Infrastructure.Core.Property<string>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<string> PostalCode = new Renridor.ServiceDesk.Infrastructure.Core.Property<string>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<CountryRegionFragment> CountryRegion = new Renridor.ServiceDesk.Infrastructure.Core.Property<CountryRegionFragment>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<string> Note = new Renridor.ServiceDesk.Infrastructure.Core.Property<string>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<LanguageFragment> Language = new Renridor.ServiceDesk.Infrastructure.Core.Property<LanguageFragment>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<bool> AssignableTeam = new Renridor.ServiceDesk.Infrastructure.Core.Property<bool>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<CategoryResource[]> Categories = new Renridor.ServiceDesk.Infrastructure.Core.Property<CategoryResource[]>();
        /// <summary>
        /// The audit fields CreatedBy, ModifiedBy, ModifiedOn and CreatedOn are only filled by
        /// Initialise; CopyTo never reads them.
        /// </summary>
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<PersonResourceFragment> CreatedBy = new Renridor.ServiceDesk.Infrastructure.Core.Property<PersonResourceFragment>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<PersonResourceFragment> ModifiedBy = new Renridor.ServiceDesk.Infrastructure.Core.Property<PersonResourceFragment>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<DateTime> ModifiedOn = new Renridor.ServiceDesk.Infrastructure.Core.Property<DateTime>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<DateTime> CreatedOn = new Renridor.ServiceDesk.Infrastructure.Core.Property<DateTime>();

        /// <summary>
        /// Describes a blank team. No URI is passed to the base, and the values come from a fresh
        /// entity made by the entity factory, so every field carries whatever a new BusinessUnit
        /// holds.
        /// </summary>
        public TeamResourceFragment()
        {
            var entityFactory = IoC.Container.Resolve<IEntityFactory>();
            Initialise(entityFactory.CreateEntity<BusinessUnit>());
        }

        /// <summary>
        /// Loads the team whose ID is the URI's ID variable, using the repository's normal lookup
        /// for the Team type.
        /// </summary>
        public TeamResourceFragment(TeamIDResourceURI resourceURI) : base(resourceURI)
        {
            var businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
            Initialise(businessUnitRepository.GetByID(resourceURI.GetLongUriVariableValue("ID"), BusinessUnitType.Team));
        }

        /// <summary>
        /// Only the choice of overload matters, not the flag's value: passing false still takes the
        /// lookup that skips the deleted filter.
        /// </summary>
        public TeamResourceFragment(TeamIDResourceURI resourceURI, bool skipDeletedFilter)
            : base(resourceURI)
        {
            var businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
            Initialise(businessUnitRepository.GetByIDWithoutDeletedFilter(
                resourceURI.GetLongUriVariableValue("ID"),
                BusinessUnitType.Team));
        }

        /// <summary>
        /// Loads the team by the URI's ID from the repository's deleted records.
        /// </summary>
        public TeamResourceFragment(TeamByIdDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
            Initialise(businessUnitRepository.GetDeletedByID(
                resourceURI.GetLongUriVariableValue("ID")));
        }

        /// <summary>
        /// Builds a team from a template instead of loading one. The template must exist and be of
        /// the Team type, otherwise an ArgumentException is thrown before any property is set.
        /// </summary>
        public TeamResourceFragment(TeamTemplateIDResourceURI resourceURI) : base(resourceURI)
        {
            var businessUnitTemplateRepository = IoC.Container.Resolve<BusinessUnitTemplateRepository>();
            BusinessUnitTemplate businessUnitTemplate =
                businessUnitTemplateRepository.GetByID(resourceURI.GetLongUriVariableValue("ID"));

            // ReSharper disable PossibleNullReferenceException
            if (businessUnitTemplate != null && businessUnitTemplate.BusinessUnitType == BusinessUnitType.Team)
            // ReSharper restore PossibleNullReferenceException
            {
                // The entity comes from the template, not from the business unit repository.
                BusinessUnit businessUnit = businessUnitTemplate.ConstructEntity();
                Initialise(businessUnit);
            }
            else
            {
                throw new ArgumentException("Team Template with given ID does not exist");
            }

        }

        /// <summary>
        /// Picks the constructor for a team ID. A missing team gives a blank fragment, a deleted
        /// team uses the lookup without the deleted filter, and a live team the normal lookup. For
        /// example, ID 5 on a deleted team yields a fragment built through the skipDeletedFilter
        /// overload.
        /// </summary>
        public static TeamResourceFragment ResolveTeamResourceFragment(long id)
        {
            var businessUnitRepo = IoC.Container.Resolve<BusinessUnitRepository>();
            // This first lookup skips the deleted filter so that deleted teams are found and told
            // apart from missing ones. The chosen constructor then loads the team a second time.
            var businessUnit = businessUnitRepo.GetByIDWithoutDeletedFilter(id, BusinessUnitType.Team);

            if (businessUnit == null)
            {
                return new TeamResourceFragment();
            }

            return businessUnit.Deleted
                ? new TeamResourceFragment(new TeamIDResourceURI(id), true)
                : new TeamResourceFragment(new TeamIDResourceURI(id));
        }

        /// <summary>
        /// Overwrites the entity's contact, address and category data with these values. Linked
        /// records are loaded from their repositories by ID, and a missing or zero ID clears the
        /// link instead.
        /// </summary>
        public virtual void CopyTo(BusinessUnit entity)
        {
            // String values are HTML-decoded, since Initialise encodes them on the way out.
            entity.Name = WebUtility.HtmlDecode(Name.Value);
            entity.Data.Division = WebUtility.HtmlDecode(Division.Value);
            entity.Data.MainPhone = WebUtility.HtmlDecode(MainPhone.Value);
            entity.Data.WebSiteUrl = WebUtility.HtmlDecode(WebSiteUrl.Value);
            entity.Data.Fax = WebUtility.HtmlDecode(Fax.Value);
            entity.Data.OtherPhone = WebUtility.HtmlDecode(OtherPhone.Value);
            entity.Data.Email = WebUtility.HtmlDecode(Email.Value);
            entity.Data.Street = WebUtility.HtmlDecode(Street.Value);
            entity.Data.City = WebUtility.HtmlDecode(City.Value);
            entity.Data.StateProvince = WebUtility.HtmlDecode(StateProvince.Value);
            entity.Data.PostalCode = WebUtility.HtmlDecode(PostalCode.Value);
            entity.Data.Note = WebUtility.HtmlDecode(Note.Value);
            entity.Data.AssignableTeam = AssignableTeam.Value;
            // The type is set to Team whatever the entity held before, so copying onto any
            // business unit makes it a team.
            entity.BusinessUnitType = BusinessUnitType.Team;

            var languageRepo = IoC.Container.Resolve<LanguageRepository>();
            // Language is set only when a fragment with a non-zero ID is present; an ID of null or
            // 0 sets the entity's language to null instead of looking up a record.
            if (Language.Value != null && Language.Value.ID != null && Language.Value.ID.Value != null && Language.Value.ID.Value != 0)
            {
                entity.Data.Language = languageRepo.GetByID(Language.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.Language = null;
            }

            var countryRegionRepo = IoC.Container.Resolve<CountryRegionRepository>();
            // Same rule as Language: a zero or null ID value clears the country or region.
            if (CountryRegion.Value != null && CountryRegion.Value.ID.Value != null && CountryRegion.Value.ID.Value != 0)
            {
                entity.Data.CountryRegion = countryRegionRepo.GetByID(CountryRegion.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.CountryRegion = null;
            }

            var categoryRepo = IoC.Container.Resolve<CategoryRepository>();
            // Categories are replaced, not merged. The set is cleared and each listed category is
            // loaded by ID and added, so a null list and an empty array both remove every
            // category.
            if (Categories.Value != null)
            {
                entity.Data.ClearCategories();
                foreach (CategoryResource categoryResource in Categories.Value)
                {
                    entity.Data.AddCategory(categoryRepo.GetByID(categoryResource.ID.Value.Value));
                }
            }
            else
            {
                entity.Data.ClearCategories();
            }
        }

        /// <summary>
        /// Fills every property from the entity. Constructors call it, so it runs before the body
        /// of a derived constructor, and subclass overrides call it first.
        /// </summary>
        protected virtual void Initialise(BusinessUnit entity)
        {
            ID.Value = entity.ID;
            // Output is HTML-encoded; CopyTo decodes these values when they are sent back.
            Name.Value = HtmlTagConverter.HtmlEncode(entity.Name);
            Division.Value = HtmlTagConverter.HtmlEncode(entity.Data.Division);
            WebSiteUrl.Value = HtmlTagConverter.HtmlEncode(entity.Data.WebSiteUrl);
            MainPhone.Value = HtmlTagConverter.HtmlEncode(entity.Data.MainPhone);
            OtherPhone.Value = HtmlTagConverter.HtmlEncode(entity.Data.OtherPhone);
            Fax.Value = HtmlTagConverter.HtmlEncode(entity.Data.Fax);
            Email.Value = HtmlTagConverter.HtmlEncode(entity.Data.Email);
            Street.Value = HtmlTagConverter.HtmlEncode(entity.Data.Street);
            City.Value = HtmlTagConverter.HtmlEncode(entity.Data.City);
            StateProvince.Value = HtmlTagConverter.HtmlEncode(entity.Data.StateProvince);
            PostalCode.Value = HtmlTagConverter.HtmlEncode(entity.Data.PostalCode);
            Note.Value = HtmlTagConverter.HtmlEncode(entity.Data.Note);
            AssignableTeam.Value = entity.Data.AssignableTeam;
            // A missing language or country yields an empty fragment, not null, so after
            // Initialise both properties always hold an object.
            if (entity.Data.Language != null)
            {
                Language.Value = new LanguageFragment(entity.Data.Language.ID, entity.Data.Language.Name);
            }
            else
            {
                Language.Value = new LanguageFragment();
            }

            if (entity.Data.CountryRegion != null)
            {
                CountryRegion.Value = new CountryRegionFragment(entity.Data.CountryRegion.ID, entity.Data.CountryRegion.Name);
            }
            else
            {
                CountryRegion.Value = new CountryRegionFragment();
            }

            var categoryResourceList = new List<CategoryResource>();
            // Deleted categories stay in the list but link through the deleted-category URI, so
            // the output shows every category the team holds.
            foreach (Category category in entity.Data.Categories)
            {
                if (category.Deleted)
                {
                    categoryResourceList.Add(new CategoryResource(
                        new CategoryByIdDeletedResourceURI(category.ID)));
                }
                else
                {
                    categoryResourceList.Add(new CategoryResource(
                        new CategoryByIdResourceURI(category.ID)));
                }
            }
            Categories.Value = categoryResourceList.ToArray();
            // Timestamps are copied as stored, with no encoding or conversion.
            ModifiedOn.Value = entity.ModifiedOn;
            CreatedOn.Value = entity.CreatedOn;

            // The creator is mapped by two tests. Account users become contact fragments and other
            // users become user fragments, and a deleted person links through the matching deleted
            // URI. A null creator yields an empty PersonResourceFragment. For example, a deleted
            // non-account creator gives a UserResourceFragment on a deleted-user URI.
            if (entity.CreatedBy == null)
            {
                CreatedBy.Value = new PersonResourceFragment();
            }
            else if (entity.CreatedBy.Deleted)
            {
                if (entity.CreatedBy.IsAccountUser)
                {
                    CreatedBy.Value = new ContactResourceFragment(
                        new ContactByIdDeletedResourceURI(entity.CreatedBy.ID));
                }
                else
                {
                    CreatedBy.Value = new UserResourceFragment(
                        new UserByIdDeletedResourceURI(entity.CreatedBy.ID));
                }
            }
            else
            {
                if (entity.CreatedBy.IsAccountUser)
                {
                    CreatedBy.Value = new ContactResourceFragment(
                        new ContactByIdResourceURI(entity.CreatedBy.ID));
                }
                else
                {
                    CreatedBy.Value = new UserResourceFragment(
                        new UserByIdResourceURI(entity.CreatedBy.ID));
                }
            }

            // Same mapping as CreatedBy, applied to the last modifier.
            if (entity.ModifiedBy == null)
            {
                ModifiedBy.Value = new PersonResourceFragment();
            }
            else if (entity.ModifiedBy.Deleted)
            {
                if (entity.ModifiedBy.IsAccountUser)
                {
                    ModifiedBy.Value = new ContactResourceFragment(
                        new ContactByIdDeletedResourceURI(entity.ModifiedBy.ID));
                }
                else
                {
                    ModifiedBy.Value = new UserResourceFragment(
                        new UserByIdDeletedResourceURI(entity.ModifiedBy.ID));
                }
            }
            else
            {
                if (entity.ModifiedBy.IsAccountUser)
                {
                    ModifiedBy.Value = new ContactResourceFragment(
                        new ContactByIdResourceURI(entity.ModifiedBy.ID));
                }
                else
                {
                    ModifiedBy.Value = new UserResourceFragment(
                        new UserByIdResourceURI(entity.ModifiedBy.ID));
                }
            }
        }
    }
}
