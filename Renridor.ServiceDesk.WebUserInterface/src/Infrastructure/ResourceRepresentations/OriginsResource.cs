/*
 * Builds a list of origin resources, each holding only a by-ID link to one origin. The default
 * constructor filters live origins by the query variables of the current request's URI. The other
 * constructor filters deleted origins by the URI it is given and links each one through a
 * deleted-origin URI.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class OriginsResource : ResourceRepresentation<OriginsResource>
    {
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<OriginResource[]> Items
            = new Renridor.ServiceDesk.Infrastructure.Core.Property<OriginResource[]>();

        /// <summary>
        /// The request's own URI is read from the RequestedResource service, so this constructor
        /// only fits a request aimed at the origins list.
        /// </summary>
        public OriginsResource() : base(new OriginsResourceURI())
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            var resourceUri = requestedResource.GetResource<OriginsResourceURI>();
            var originRepository = IoC.Container.Resolve<OriginRepository>();
            Initialise(originRepository.GetByFilter(resourceUri.GetQueryValueVariables()));
        }

        public OriginsResource(OriginsDeletedResourceURI resourceURI) : base(resourceURI)
        {
            var originRepository = IoC.Container.Resolve<OriginRepository>();
            var originResourceList = new List<OriginResource>();
            foreach (Origin entity in originRepository.GetDeletedByFilter(resourceURI.GetQueryValueVariables()))
            {
                originResourceList.Add(new OriginResource(
                    new OriginByIdDeletedResourceURI(entity.ID)));
            }
            Items.Value = originResourceList.ToArray();
        }

        private void Initialise(IList entities)
        {
            var originResourceList = new List<OriginResource>();
            foreach (Origin entity in entities)
            {
                originResourceList.Add(new OriginResource(
                    new OriginByIdResourceURI(entity.ID)));
            }
            // The list always ends as an array, empty when nothing matches the filter, never null.
            Items.Value = originResourceList.ToArray();
        }
    }
}
