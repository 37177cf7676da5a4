/*
 * Maps a predefined view entity to and from its web representation of name, value and audit
 * fields. Each constructor loads an entity (new from the entity factory, by ID, or by ID and
 * owning user) and passes it to the virtual Initialise, which derived classes extend. CopyTo works
 * the other way: it stamps the authenticated user and the current time as modifier and writes back
 * the name and value.
 */
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Environment;
using Renridor.ServiceDesk.WebUserInterface;
using Renridor.ServiceDesk.WebUserInterface.Instancing;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using System;
using System.Net;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
  public class FilterResourceFragment : ResourceRepresentation<FilterResource>
  {
    public readonly Property<string> Name = new Property<string>();
    public readonly Property<string> Value = new Property<string>();

    public readonly Property<object> CreatedBy = new Property<object>();

    public readonly Property<DateTime> CreatedOn = new Property<DateTime>();

    public readonly Property<object> ModifiedBy = new Property<object>();

    public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();

    public FilterResourceFragment(FilterResourceURI resourceURI)
      : base(resourceURI)
    {
      var entityFactory = IoC.Container.Resolve<IEntityFactory>();
      this.Initialise(entityFactory.CreateEntity<PredefinedView>());
    }

    public FilterResourceFragment(ViewByIdResourceURI resourceURI)
      : base(resourceURI)
    {
      var viewRepository = IoC.Container.Resolve<PredefinedViewRepository>();
      this.Initialise(viewRepository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
    }

    public FilterResourceFragment(FilterIDIUserMyIDResourceURI resourceURI)
      : base(resourceURI)
    {
      var userRepository = IoC.Container.Resolve<UserRepository>();
      var viewRepository = IoC.Container.Resolve<PredefinedViewRepository>();
      // Both IDs come from URI variables; the MyID user is fetched first, and the view is looked
      // up for that ID and user together.
      this.Initialise(viewRepository.GetByIDAndUser(resourceURI.GetLongUriVariableValue("ID"), userRepository.GetByID(resourceURI.GetLongUriVariableValue("MyID"))));
    }

    public virtual void CopyTo(PredefinedView entity)
    {
      var identityContext = IoC.Container.Resolve<IdentityContext>();
      entity.ModifiedBy = identityContext.AuthenticatedUser;
      entity.ModifiedOn = IoC.Container.Resolve<IDateTimeProvider>().CurrentTime;
      // This reverses the HTML encoding that Initialise applies, so a name shown as "A &amp; B" is
      // stored as "A & B". Name must be non-null here, whereas a null Value is turned into an
      // empty string.
      entity.Name = WebUtility.HtmlDecode(this.Name.Value.Trim());
      var tmpValue = this.Value.Value == null ? string.Empty : this.Value.Value.Trim();
      try
      {
        var identificationProvider = IoC.Container.Resolve<InstanceIdentificationProvider>();
        // An empty or whitespace-only value leaves entity.Value untouched.
        if (!string.IsNullOrEmpty(tmpValue))
        {
          // A null result, or any exception while resolving the provider or extracting, stores the
          // trimmed text as given instead.
          var tmp = identificationProvider.ExtractPathAndQuery(tmpValue);
          if (tmp != null)
          {
            entity.Value = tmp;        
          }
          else
          {
            entity.Value = tmpValue;
          }
        }
      }
      catch
      {
        entity.Value = tmpValue;
      }
    }

    protected virtual void Initialise(PredefinedView entity)
    {
      this.ModifiedOn.Value = entity.ModifiedOn;
      this.CreatedOn.Value = entity.CreatedOn;
      this.CreatedBy.Value = HelperFunctions.GetResourceFromEntity_User(entity.CreatedBy);
      this.ModifiedBy.Value = HelperFunctions.GetResourceFromEntity_User(entity.ModifiedBy);
      this.ID.Value = entity.ID;
      // Name is HTML-encoded for display, while Value is passed through unencoded.
      this.Name.Value = entity.Name.HtmlEncode();
      this.Value.Value = entity.Value;
    }
  }
}
