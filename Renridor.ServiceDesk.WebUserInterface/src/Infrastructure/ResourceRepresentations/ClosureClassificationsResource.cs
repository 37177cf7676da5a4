/*
 * Builds a list of closure classifications as an array of ClosureClassificationResource items, one
 * per entity, each addressed by a by-ID URI. The live list reads its filter from the current
 * request's ClosureClassificationsResourceURI and goes through Initialise. The deleted list takes
 * its URI as an argument and builds deleted by-ID URIs inline. Filtering is done by the
 * repository, which receives the URI's query-string values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class ClosureClassificationsResource
        : ResourceRepresentation<ClosureClassificationsResource>
    {
        #region METHODS

        /// <summary>
        /// Needs a RequestedResource for the current request in the container, because the filter
        /// values come from it rather than from the new URI passed to the base constructor.
        /// </summary>
        public ClosureClassificationsResource()
            : base(new ClosureClassificationsResourceURI())
        {
            RequestedResource request = IoC.Container.Resolve<RequestedResource>();
            ClosureClassificationsResourceURI resourceURI = request.GetResource<ClosureClassificationsResourceURI>();
            ClosureClassificationRepository repository = IoC.Container.Resolve<ClosureClassificationRepository>();
            Initialise(repository.GetByFilter(resourceURI.GetQueryValueVariables()));
        }

        public ClosureClassificationsResource(ClosureClassificationsDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            ClosureClassificationRepository repository = IoC.Container.Resolve<ClosureClassificationRepository>();
            var items = new List<ClosureClassificationResource>();
            foreach (ClosureClassification closureClassification in repository.GetDeletedByFilter(resourceURI.GetQueryValueVariables()))
            {
                // Each item gets the deleted by-ID URI so it resolves to the deleted record rather
                // than the live one.
                items.Add(new ClosureClassificationResource(new ClosureClassificationByIdDeletedResourceURI(closureClassification.ID)));
            }
            this.Items.Value = items.ToArray();
        }

        /// <summary>
        /// Called only from the live constructor: every entry is wrapped with the non-deleted by-ID
        /// URI, and an empty list yields an empty array rather than null.
        /// </summary>
        void Initialise(IList entities)
        {
            List<ClosureClassificationResource> items = new List<ClosureClassificationResource>();
            foreach (ClosureClassification closureClassification in entities)
            {
                items.Add(new ClosureClassificationResource(new ClosureClassificationByIdResourceURI(closureClassification.ID)));
            }

            this.Items.Value = items.ToArray();
        }
        #endregion

        #region PROPERTIES
        
        public readonly Property<ClosureClassificationResource[]> Items = new Property<ClosureClassificationResource[]>();

        #endregion
    }

}
