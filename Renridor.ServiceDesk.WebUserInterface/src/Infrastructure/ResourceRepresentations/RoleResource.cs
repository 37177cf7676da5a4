/*
 * Converts a role between its domain entity and the web representation: the user accounts and
 * teams it covers, plus per-resource HTTP verb permissions. Initialise, run through the base
 * constructors, builds one permission row per type carrying ResourceDefinitionAttribute. It
 * collects stored permissions that match none of those templates as user-defined ones. CopyTo
 * rebuilds the entity from the posted arrays, replacing its business units and permissions
 * wholesale, so anything absent from the arrays is removed. Names are HTML-encoded on the way out
 * and decoded on the way back.
 */
using Renridor.ServiceDesk.Automation;
using Renridor.ServiceDesk.Chat;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Environment;
using Renridor.ServiceDesk.WebUserInterface;
using Renridor.ServiceDesk.WebUserInterface.Instancing;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
  public class RoleResource : RoleResourceFragment
  {
    public readonly Property<AccountResourceFragment[]> Accounts = new Property<AccountResourceFragment[]>();

    public readonly Property<TeamResourceFragment[]> Teams = new Property<TeamResourceFragment[]>();

    public readonly Property<RoleResourcePermission[]> Resources = new Property<RoleResourcePermission[]>();

    public readonly Property<RoleResourcePermission[]> UserDefinedResources = new Property<RoleResourcePermission[]>();

    public readonly Property<bool> Deleted = new Property<bool>();

    public RoleResource()
    {
    }

    public RoleResource(RoleByIdResourceURI resourceURI) : base(resourceURI) { }

    public RoleResource(RoleByIdDeletedResourceURI resourceURI) : base(resourceURI) { }

    public override void CopyTo(Role entity)
    {
      base.CopyTo(entity);
      // Memberships are replaced, not merged: each account and team ID is fetched as a business
      // unit and re-added, so every array read here must be non-null.
      entity.BusinessUnits.Clear();
      var businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
      foreach (var account in this.Accounts.Value)
      {
        entity.AddBusinessUnit(businessUnitRepository.GetByID(account.ID.Value.Value));
      }

      foreach (var team in this.Teams.Value)
      {
        entity.AddBusinessUnit(businessUnitRepository.GetByID(team.ID.Value.Value));
      }
      
      var resourceFactory = IoC.Container.Resolve<ResourceFactory>();
      
      
      var dataRepository = IoC.Container.Resolve<IDataRepository>();
      var permissionRepository = IoC.Container.Resolve<PermissionRepository>();
      // Stored permissions are deleted through the data repository before the collection is
      // cleared. After this method the role holds only the permissions built from Resources and
      // UserDefinedResources.
      foreach (var permission in entity.Permissions)
      {
        dataRepository.Delete(permission);
      }
      
      var entityFactory = IoC.Container.Resolve<IEntityFactory>();
      entity.Permissions.Clear();
      foreach (var rrp in this.Resources.Value)
      {
        Permission newPermission;
        newPermission = newPermission = entityFactory.CreateEntity<Permission>();
        // Names arrive HTML-encoded as Initialise produced them, so "/a?x&amp;y" is decoded back
        // to "/a?x&y", the raw text that Initialise later compares against templates.
        newPermission.Resource = WebUtility.HtmlDecode(rrp.Name.Value.Trim());
        newPermission.Delete = rrp.Delete.Value;
        newPermission.Get = rrp.Get.Value;
        newPermission.Post = rrp.Post.Value;
        newPermission.Put = rrp.Put.Value;
        newPermission.Role = entity;
        entity.AddPermission(newPermission);
      }

      entity.ClearTemplates();
      
      // User-defined rows become permissions exactly like the rows above; the two arrays differ
      // only in how Initialise sorts permissions into them.
      foreach (var rrp in this.UserDefinedResources.Value)
      {
        Permission newPermission = entityFactory.CreateEntity<Permission>();
        newPermission.Resource = WebUtility.HtmlDecode(rrp.Name.Value.Trim());
        newPermission.Delete = rrp.Delete.Value;
        newPermission.Get = rrp.Get.Value;
        newPermission.Post = rrp.Post.Value;
        newPermission.Put = rrp.Put.Value;
        newPermission.Role = entity;
        entity.AddPermission(newPermission);
      }
    }

    protected override void Initialise(Role entity)
    {
      base.Initialise(entity);
      this.Deleted.Value = entity.Deleted;

      var businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
      
      List<AccountResourceFragment> accounts = new List<AccountResourceFragment>();
      List<TeamResourceFragment> teams = new List<TeamResourceFragment>();
      // Each unit is re-fetched by ID and type, and units that no longer resolve are skipped.
      // User-type units become accounts, and every other type becomes a team.
      foreach (BusinessUnit businessUnit in entity.BusinessUnits)
      {
        var candidateBusinessUnit = businessUnitRepository.GetByID(businessUnit.ID, businessUnit.BusinessUnitType);
        if (candidateBusinessUnit == null)
          continue;

        if (businessUnit.BusinessUnitType == BusinessUnitType.User)
        {
          accounts.Add(new AccountResourceFragment(new AccountIDResourceURI(businessUnit.ID)));
        }
        else
        {
          teams.Add(new TeamResourceFragment(new TeamIDResourceURI(businessUnit.ID)));
        }
      }

      this.Accounts.Value = accounts.ToArray();
      this.Teams.Value = teams.ToArray();
      
      var resourceFactory = IoC.Container.Resolve<ResourceFactory>();
       
      List<RoleResourcePermission> results = new List<RoleResourcePermission>();
      
      // The same enumerator is walked again for each stored permission below.
      var types = new EnumeratorOfTypesWithSpecificAttribute<ResourceDefinitionAttribute>();
      foreach (var wantedType in types)
      {
        var resourceDefinition = ((ICustomAttributeProvider) wantedType).GetAttributeOrNull<ResourceDefinitionAttribute>();
        // Definitions whose template contains "/instance" get no row. For the others, the Allow
        // flags come from the attribute and mark which verbs the resource supports.
        if (resourceDefinition.Template.Contains("/instance"))
          continue;

        var roleResourcePermission = new RoleResourcePermission();
        roleResourcePermission.Name.Value = resourceDefinition.Template.HtmlEncode();
        
        roleResourcePermission.AllowPost.Value = resourceDefinition.AllowPost;
        roleResourcePermission.AllowGet.Value = resourceDefinition.AllowGet;
        roleResourcePermission.AllowPut.Value = resourceDefinition.AllowPut;
        roleResourcePermission.AllowDelete.Value = resourceDefinition.AllowDelete;

        // The first stored permission equal to the template, ignoring case, supplies the verb
        // flags; for example, "Incidents" matches "incidents". With no match, the row keeps its
        // default verb values.
        foreach (var permission in entity.Permissions)
        {
          if (string.Compare(permission.Resource, resourceDefinition.Template, true) == 0)
          {
            roleResourcePermission.Post.Value = permission.Post;
            roleResourcePermission.Get.Value = permission.Get;
            roleResourcePermission.Put.Value = permission.Put;
            roleResourcePermission.Delete.Value = permission.Delete;
            break;
          }
        }

        results.Add(roleResourcePermission);
      }
      
      this.Resources.Value = results.ToArray();

      var userDefinedResources = new List<RoleResourcePermission>();

      // A permission counts as well known if its resource equals any definition template, ignoring
      // case. This includes "/instance" templates that got no row above, so permissions for those
      // appear in neither array. The inner loop keeps scanning after a hit, which does not change
      // the outcome.
      foreach (var permission in entity.Permissions)
      {
        var isWellKnown = false;
        foreach (var wantedType in types)
        {
          var resourceDefinition = ((ICustomAttributeProvider) wantedType).GetAttributeOrNull<ResourceDefinitionAttribute>();
          if (string.Compare(resourceDefinition.Template, permission.Resource, true) == 0)
          {
            isWellKnown = true;
          }
        }
        
        if (isWellKnown)
          continue;
        var roleResourcePermission = new RoleResourcePermission();
        roleResourcePermission.Name.Value = permission.Resource.HtmlEncode();
        roleResourcePermission.Post.Value = permission.Post;
        roleResourcePermission.Get.Value = permission.Get;
        roleResourcePermission.Put.Value = permission.Put;
        roleResourcePermission.Delete.Value = permission.Delete;
        userDefinedResources.Add(roleResourcePermission);
      }

      this.UserDefinedResources.Value = userDefinedResources.ToArray();
    }
  }
}
