/*
 * Answers GET requests for both the incident templates URI and its deleted variant. It takes the
 * current request's resource from the container and builds an IncidentTemplatesResource from the
 * matching typed URI, wrapped in an ExtendedResRep; GetEmptyResource returns a blank
 * representation.
 */
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using System;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
  [ResourceHandler(typeof(IncidentTemplatesResourceURI), typeof(IncidentTemplatesDeletedResourceURI))]
  [Component]
  public class IncidentTemplatesResourceHandler : ResourceHandlerBase
  {
    [ResourceGetHandler]
    public object GetHandler()
    {
      var requestedResource = IoC.Container.Resolve<RequestedResource>();

      // The deleted URI type is checked first. A request whose resource is neither type ends in an
      // ApplicationException naming the resource, never in a null result.
      if (requestedResource.IsResourceType(typeof(IncidentTemplatesDeletedResourceURI)))
        return new ExtendedResRep(new IncidentTemplatesResource(requestedResource.GetResource<IncidentTemplatesDeletedResourceURI>())); ;

      if (requestedResource.IsResourceType(typeof(IncidentTemplatesResourceURI)))
        return new ExtendedResRep(new IncidentTemplatesResource(requestedResource.GetResource<IncidentTemplatesResourceURI>()));

      throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
    }

    public override object GetEmptyResource()
    {
      return new IncidentTemplatesResource();
    }
  }
}
