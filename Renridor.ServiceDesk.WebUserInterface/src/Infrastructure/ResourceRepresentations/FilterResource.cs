/*
 * Adds a Public flag to the predefined-view filter representation, mapped to the view's
 * visibility: CopyTo writes Public for true and Personal for false, and Initialise sets the flag
 * only when the stored visibility is Public.
 */
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using System;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
  public class FilterResource : FilterResourceFragment
  {
    public readonly Property<bool> Public = new Property<bool>();

    public FilterResource()
      : base(new FilterResourceURI())
    {
    }

    public FilterResource(ViewByIdResourceURI resourceURI)
      : base(resourceURI)
    {
    }

    public FilterResource(FilterIDIUserMyIDResourceURI resourceURI) : base(resourceURI)
    {
    }

    public override void CopyTo(PredefinedView entity)
    {
      base.CopyTo(entity);
      entity.Visibility = this.Public.Value ? ViewVisibility.Public : ViewVisibility.Personal;
    }

    protected override void Initialise(PredefinedView entity)
    {
      base.Initialise(entity);
      // This runs from the base constructor, and Public already exists then because C# runs field
      // initializers before the base constructor.
      this.Public.Value = entity.Visibility == ViewVisibility.Public;
    }
  }
}
