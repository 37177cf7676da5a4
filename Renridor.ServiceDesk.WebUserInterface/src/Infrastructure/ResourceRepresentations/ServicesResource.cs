/*
 * Builds a list of services from a ServiceRepository resolved from IoC.Container, using the URI's
 * query values as the filter, and wraps each service as a ServiceResource addressed by its ID. On
 * the regular URI path the results go to Initialise, which links each service by its regular by-ID
 * URI. The deleted URI path does the same inline with deleted by-ID URIs. The parameterless
 * constructor leaves Items unassigned.
 */
#region

using System.Collections;
using System.Collections.Generic;
using Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

#endregion

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class ServicesResource : ResourceRepresentation<ServicesResource>
    {
        public readonly Property<ServiceResource[]> Items = new Property<ServiceResource[]> ();

        public ServicesResource ()
        {
        }

        public ServicesResource ( ServicesResourceURI resourceURI )
            : base(resourceURI)
        {
            ServiceRepository repository = IoC.Container.Resolve<ServiceRepository>();
            // FindByFilter returns a non-generic IList, so the foreach in Initialise casts each
            // element to Service and throws InvalidCastException on any other type.
            IList deletableEntities = repository.FindByFilter(resourceURI.GetQueryValueVariables());
            Initialise(deletableEntities);
        }

        public ServicesResource ( ServicesDeletedResourceURI resourceURI )
            : base(resourceURI)
        {
            ServiceRepository repository = IoC.Container.Resolve<ServiceRepository>();
            var list = new List<ServiceResource>();
            foreach (Service service in repository.GetDeletedServicesByFilter(resourceURI.GetQueryValueVariables()))
            {
                list.Add(new ServiceResource(new ServiceByIdDeletedResourceURI(service.ID)));
            }
            Items.Value = list.ToArray();
        }

        private void Initialise ( IList entities )
        {
            var list = new List<ServiceResource>();
            foreach (Service service in entities)
            {
                list.Add(new ServiceResource(new ServiceByIdResourceURI(service.ID)));
            }
            Items.Value = list.ToArray();
        }
    }
}
