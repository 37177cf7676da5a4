/*
 * Builds a list resource of filter representations, where each FilterResource is built from a URI
 * that names one predefined view. One constructor takes the views matching the query variables of
 * the request URI. The other lists the views belonging to one user, and only when the MyID in the
 * URI equals the authenticated user's ID. The parameterless constructor leaves Items unset.
 */
using System.Collections.Generic;
using System.Linq;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class FiltersResource : ResourceRepresentation<FiltersResource>
    {
        public readonly Property<FilterResource[]> Items = new Property<FilterResource[]>();

        public FiltersResource()
        {
        }

        public FiltersResource(FiltersResourceURI resourceURI): base(resourceURI)
        {
            var filters = new List<FilterResource>();
            var repo = IoC.Container.Resolve<PredefinedViewRepository>();
            var results = repo.FindByFilterSortedByID(resourceURI.GetQueryValueVariables());
            foreach (var r in results)
            {
                // Each match becomes a FilterResource addressed by its view ID, in the order the
                // repository returns them.
                filters.Add(new FilterResource(new ViewByIdResourceURI(r.ID)));
            }

            Items.Value = filters.ToArray();
        }

        public FiltersResource(FiltersIUserMyIDResourceURI resourceURI) : base(resourceURI)
        {
            var idc = IoC.Container.Resolve<IdentityContext>();
            var viewRepo = IoC.Container.Resolve<PredefinedViewRepository>();

            var myId = resourceURI.GetLongUriVariableValue("MyID");
            // For any other MyID the constructor returns with Items left unset, so no other user's
            // views are listed.
            if (myId == idc.AuthenticatedUser.ID)
            {
                var filters = new List<FilterResource>();
                var views = viewRepo.GetByUser(myId);

                foreach (var view in views)
                {
                    filters.Add(new FilterResource(
                        new FilterIDIUserMyIDResourceURI(view.ID, idc.AuthenticatedUser.ID)));
                }

                Items.Value = filters.ToArray();
            }
        }
    }
}
