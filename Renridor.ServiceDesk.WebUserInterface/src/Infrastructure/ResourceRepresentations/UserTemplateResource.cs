/*
 * Converts a user template entity to and from a web resource made of Property fields. Each
 * constructor sets the base resource URI and then calls Initialise on an entity that is either
 * newly created through IEntityFactory or loaded by the "ID" variable of the supplied URI.
 * Initialise HTML-encodes the text fields, blanks the password and turns related entities into
 * fragments or URIs. CopyTo goes the other way, decoding the text and looking related entities up
 * again through repositories. The factory and the repositories are resolved from IoC.Container at
 * the moment they are needed.
 */
using System;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
  public class UserTemplateResource : ResourceRepresentation<UserTemplateResource>
  {
    /// <summary>
    /// Each Property's Value is filled by Initialise and read back by CopyTo; each name matches the
    /// entity member it carries.
    /// </summary>
    public readonly Property<string> Name = new Property<string>();
    public readonly Property<string> UserName = new Property<string>();
    public readonly Property<string> FirstName = new Property<string>();
    public readonly Property<string> LastName = new Property<string>();
    public readonly Property<string> Title = new Property<string>();
    public readonly Property<string> Email = new Property<string>();
    public readonly Property<string> Password = new Property<string>();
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
    public readonly Property<CountryRegionFragment> CountryRegion = new Property<CountryRegionFragment>();
    public readonly Property<LanguageFragment> Language = new Property<LanguageFragment>();
    public readonly Property<AccountResourceFragment[]> Accounts = new Property<AccountResourceFragment[]>();
    public readonly Property<TeamResourceFragment[]> Teams = new Property<TeamResourceFragment[]>();
    public readonly Property<Boolean> ReceiveEmails = new Property<bool>();
    public readonly Property<CategoryResource[]> Categories = new Property<CategoryResource[]>();
    public readonly Property<PersonResourceFragment> CreatedBy = new Property<PersonResourceFragment>();
    public readonly Property<PersonResourceFragment> ModifiedBy = new Property<PersonResourceFragment>();
    public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();
    public readonly Property<DateTime> CreatedOn = new Property<DateTime>();

    /// <summary>
    /// For a new template the entity comes from the factory, not from storage, so the resource
    /// starts with the values the factory gives it.
    /// </summary>
    public UserTemplateResource()
      : base(new UserTemplateResourceURI())
    {
      IEntityFactory entityFactory = IoC.Container.Resolve<IEntityFactory>();
      Initialise(entityFactory.CreateEntity<UserTemplate>());
    }

    public UserTemplateResource(UserTemplateByIdResourceURI resourceURI)
      : base(resourceURI)
    {
      UserTemplateRepository userTemplateRepository = IoC.Container.Resolve<UserTemplateRepository>();
      // Loads the stored template whose ID is the long value of the URI's "ID" variable.
      Initialise(userTemplateRepository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
    }

    /// <summary>
    /// Loads through the same repository call as the non-deleted URI; only the URI type passed to
    /// the base differs.
    /// </summary>
    public UserTemplateResource(UserTemplateByIdDeletedResourceURI resourceURI)
      : base(resourceURI)
    {
      UserTemplateRepository userTemplateRepository = IoC.Container.Resolve<UserTemplateRepository>();
      Initialise(userTemplateRepository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
    }

    /// <summary>
    /// Writes the resource back onto an existing entity. Text fields pass through
    /// WebUtility.HtmlDecode to undo the encoding applied in Initialise, so "&amp;amp;" sent by a
    /// client becomes "&amp;" on the entity.
    /// </summary>
    public void CopyTo(UserTemplate entity)
    {
      entity.Name = WebUtility.HtmlDecode(Name.Value);
      entity.Data.FirstName = WebUtility.HtmlDecode(FirstName.Value);
      entity.Data.LastName = WebUtility.HtmlDecode(LastName.Value);
      entity.UserName = WebUtility.HtmlDecode(UserName.Value);
      entity.Data.Title = WebUtility.HtmlDecode(Title.Value);
      entity.Data.Email = WebUtility.HtmlDecode(Email.Value);
      // Initialise always sends the password out as an empty string, so an empty or null value
      // here keeps the stored password; only a non-empty value replaces it, and it is stored
      // without HTML decoding.
      if (!string.IsNullOrEmpty(Password.Value))
      {
        entity.Password = Password.Value;
      }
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

      CountryRegionRepository countryRegionRepository = IoC.Container.Resolve<CountryRegionRepository>();
      // Country and language change only when a non-zero ID is supplied; a null fragment, a null
      // ID or an ID of 0 leaves the entity's current value in place, so this path cannot clear
      // them.
      if (CountryRegion.Value != null && CountryRegion.Value.ID.Value != null && ((long)CountryRegion.Value.ID.Value != 00L))
      {
        entity.Data.CountryRegion = countryRegionRepository.GetByID((long)CountryRegion.Value.ID.Value);
      }
      LanguageRepository languageRepository = IoC.Container.Resolve<LanguageRepository>();
      if (Language.Value != null && Language.Value.ID != null && Language.Value.ID.Value != null && ((long)Language.Value.ID.Value != 00L))
      {
        entity.Data.Language = languageRepository.GetByID((long)Language.Value.ID.Value);
      }

      // Accounts and teams share one business unit collection, so it is cleared once and refilled
      // from both arrays; a null array is treated as empty.
      entity.Data.BusinessUnits.Clear();
      BusinessUnitRepository businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
      // Account and team IDs are looked up in the same BusinessUnitRepository; the split back into
      // accounts and teams happens only when reading, in Initialise, by BusinessUnitType.
      foreach (var account in Accounts.Value ?? new AccountResourceFragment[0])
      {
        entity.Data.AddBusinessUnit(businessUnitRepository.GetByID((long)account.ID.Value));
      }
      foreach (var team in Teams.Value ?? new TeamResourceFragment[0])
      {
        entity.Data.AddBusinessUnit(businessUnitRepository.GetByID((long)team.ID.Value));
      }
      entity.Data.ReceiveEmails = ReceiveEmails.Value;

	  {
        var categoryRepository = IoC.Container.Resolve<CategoryRepository>();
        // Both branches clear the categories, so a null array and an empty array each leave the
        // template with none, while a non-empty array replaces the whole set.
        if (Categories.Value != null)
        {
          entity.Data.ClearCategories();
          foreach (var category in Categories.Value)
          {
            entity.Data.AddCategory(categoryRepository.GetByID((long)category.ID.Value));
          }
        }
        else
        {
          entity.Data.ClearCategories();
        }
      }
    }

    /// <summary>
    /// Fills every property from the entity. Text goes through HtmlTagConverter.HtmlEncode, the
    /// counterpart of the decoding in CopyTo.
    /// </summary>
    private void Initialise(UserTemplate entity)
    {
      ID.Value = entity.ID;
      Name.Value = HtmlTagConverter.HtmlEncode(entity.Name);
      FirstName.Value = HtmlTagConverter.HtmlEncode(entity.Data.FirstName);
      LastName.Value = HtmlTagConverter.HtmlEncode(entity.Data.LastName);
      UserName.Value = HtmlTagConverter.HtmlEncode(entity.UserName);
      Title.Value = HtmlTagConverter.HtmlEncode(entity.Data.Title);
      Email.Value = HtmlTagConverter.HtmlEncode(entity.Data.Email);
      // The stored password is never sent out; the empty value is what lets CopyTo keep it.
      Password.Value = string.Empty;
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
      // A missing language or country becomes an empty fragment rather than null, so clients
      // always receive an object; CopyTo skips fragments whose ID is null or zero.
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
      var accounts = new System.Collections.Generic.List<AccountResourceFragment>();
      var teams = new System.Collections.Generic.List<TeamResourceFragment>();
      BusinessUnitRepository businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
      // Deleted business units are left out. Units of type Account go to Accounts, every other
      // type goes to Teams, and each is referenced only by an ID URI.
      foreach (var account in entity.Data.BusinessUnits)
      {
        if (!account.Deleted)
        {
          if (account.BusinessUnitType == BusinessUnitType.Account)
          {
            accounts.Add(new AccountResourceFragment(new AccountIDResourceURI(account.ID)));
          }
          else
          {
            teams.Add(new TeamResourceFragment(new TeamIDResourceURI(account.ID)));
          }
        }
      }
      Accounts.Value = accounts.ToArray();
      Teams.Value = teams.ToArray();

      {
        var list = new System.Collections.Generic.List<CategoryResource>();

        // Deleted categories are kept but point at the deleted-category URI, so a template still
        // lists categories that have since been removed.
        foreach (Category c in (entity.Data.Categories))
        {
          if (c.Deleted)
          {
            list.Add(new CategoryResource(new CategoryByIdDeletedResourceURI(c.ID)));
          }
          else
          {
            list.Add(new CategoryResource(new CategoryByIdResourceURI(c.ID)));
          }
        }

        Categories.Value = list.ToArray();
        ModifiedOn.Value = entity.ModifiedOn;
        CreatedOn.Value = entity.CreatedOn;
        // A null creator gives an empty fragment. Otherwise the person becomes a contact fragment
        // when IsAccountUser is set and a user fragment when not, using the deleted URI variant
        // when the person is deleted; for example, a deleted account user gives a
        // ContactResourceFragment over ContactByIdDeletedResourceURI.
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
        // The same four-way choice as for CreatedBy, applied to the last modifier.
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

}
