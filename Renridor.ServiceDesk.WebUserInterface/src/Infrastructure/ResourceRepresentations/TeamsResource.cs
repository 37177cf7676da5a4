/*
 * Builds the list of team business units for the active-teams and deleted-teams URIs. Each
 * constructor asks BusinessUnitRepository for teams matching the URI's query string and then
 * passes the results through FilterCategories. That method applies the "category" and "maxresults"
 * query values. The active list is built by Initialise, which keeps only non-deleted Team units,
 * while the deleted list turns every filtered result into a deleted-by-ID fragment.
 */
using System.Collections;
using System.Collections.Generic;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class TeamsResource : ResourceRepresentation<TeamsResource>
    {
        public readonly Property<TeamResourceFragment[]> Items = new Property<TeamResourceFragment[]>();
       
        public TeamsResource()
        {
        }

        public TeamsResource(TeamsResourceURI resourceURI)
            : base(resourceURI)
        {
            BusinessUnitRepository rep = IoC.Container.Resolve<BusinessUnitRepository>();
            var results = FilterCategories(resourceURI,
                                     rep.GetByFilter(BusinessUnitType.Team, resourceURI.GetQueryValueVariables()));
            Initialise(results);
        }

        public TeamsResource(TeamsDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            BusinessUnitRepository rep = IoC.Container.Resolve<BusinessUnitRepository>();
            var results = FilterCategories(resourceURI,
                                     rep.GetDeletedByFilter(BusinessUnitType.Team, resourceURI.GetQueryValueVariables()));
            // No further Deleted or type check is made here; every unit the filter returns becomes
            // a deleted-by-ID fragment.
            var deleteditems = new List<TeamResourceFragment>();
            foreach (var entity in results)
            {
                deleteditems.Add(new TeamResourceFragment(new TeamByIdDeletedResourceURI(entity.ID)));
            }
            Items.Value = deleteditems.ToArray();                           
        }

        /// <summary>
        /// Keeps a unit only when the number of matches between its categories and the requested
        /// IDs equals the number of requested IDs; for example, "category=3;5" keeps a unit with
        /// categories {3,5,7} (2 matches) but drops one with {3} (1 match).
        /// </summary>
        public List<BusinessUnit> FilterCategories(ResourceUriBase resourceURI, IEnumerable results)
        {
            var ids = new List<long>();
            int maxResults = 0;
            var entities = new List<BusinessUnit>();

            var queryString = resourceURI.GetQueryValueVariables();

            string catIDs = queryString.Get("category");
            if (!string.IsNullOrEmpty(catIDs))
            {
                // Blank segments are skipped, so "3;;5" yields the IDs 3 and 5; any other
                // non-numeric segment makes long.Parse throw.
                foreach (var s in catIDs.Split(';'))
                {
                    if (s != null && string.Empty != s.Trim())
                    {
                        ids.Add(long.Parse(s));
                    }
                }
                // "maxresults" is read only when categories are given; without a category filter
                // every result is returned.
                string maxRes = queryString.Get("maxresults");
                if (!string.IsNullOrEmpty(maxRes))
                {
                    maxResults = int.Parse(maxRes);
                }

                foreach (BusinessUnit entity in results)
                {
                    int count = 0;
                    foreach (Category category in entity.Data.Categories)
                    {
                        foreach (long catId in ids)
                        {
                            // Each requested ID is narrowed to int before it is compared with the
                            // category's ID.
                            int categoryId = (int)catId;
                            if (categoryId == category.ID)
                            {
                                count++;
                            }
                        }
                    }
                    if (count == ids.Count)
                    {
                        entities.Add(entity);
                    }
                    // The cap is checked after each unit: with maxresults=2, the loop stops as
                    // soon as the second match has been added, and 0 or an absent value means no
                    // cap.
                    if (maxResults > 0 && maxResults <= entities.Count)
                    {
                        break;
                    }

                }
            }
            else
            {
                foreach (BusinessUnit entity in results)
                {
                    entities.Add(entity);
                }
            }

            return entities;

        }

        private void Initialise(System.Collections.IList entities)
        {
            var items = new List<TeamResourceFragment>();
            foreach (BusinessUnit entity in entities)
            {
                // Only units that are not deleted and whose type is Team become fragments,
                // whatever the repository returned.
                if (!entity.Deleted && entity.BusinessUnitType==BusinessUnitType.Team)
                {
                    items.Add(new TeamResourceFragment(new TeamIDResourceURI(entity.ID)));
                }
            }
            Items.Value = items.ToArray();
        }
    }
}
