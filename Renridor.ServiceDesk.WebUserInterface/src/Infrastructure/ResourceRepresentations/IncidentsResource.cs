/*
 * Builds the list form of incidents for six URI shapes: all, by team, by account, and the deleted
 * counterpart of each. Every constructor fetches incidents from the repository with the URI's
 * query values and narrows them through FilterCategories. It then turns each remaining incident
 * into a fragment whose URI matches the request's shape, and attaches the predefined views for
 * that URI through LoadViews. FilterCategories also records its result, which GetEntities hands
 * back later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class IncidentsResource : ResourceRepresentation<IncidentsResource>
    {
        /// <summary>
        /// Holds the last list FilterCategories produced; it is null until that method has run
        /// once.
        /// </summary>
        private IEnumerable _entities;
        public readonly Property<IncidentResourceFragment[]> Items = new Property<IncidentResourceFragment[]>();
        public readonly Property<FilterResourceFragment[]> Views = new Property<FilterResourceFragment[]>();

        public IncidentsResource() { }

        public IncidentsResource(IncidentsResourceURI resourceURI) : base(resourceURI)
        {
            var ifrs = new List<IncidentResourceFragment>();
            var repository = IoC.Container.Resolve<IncidentRepository>();
            // Live queries return an object whose items come from GetItems, while the deleted
            // queries below are passed straight to FilterCategories as enumerables.
            IEnumerable incidents = repository.GetByFilter(resourceURI.GetQueryValueVariables()).GetItems();
            List<Incident> collection = FilterCategories(resourceURI, incidents);
            foreach (Incident incident in collection)
            {
                ifrs.Add(new IncidentResourceFragment(new IncidentByIdResourceURI(incident.ID)));
            }
            Items.Value = ifrs.ToArray();
            LoadViews(resourceURI.UriTemplate, resourceURI.Uri);
        }

        public IncidentsResource(IncidentsTeamTeamIDResourceURI resourceURI) : base(resourceURI)
        {
            var ifrs = new List<IncidentResourceFragment>();
            var repository = IoC.Container.Resolve<IncidentRepository>();
            // Team IDs come from the TeamID URI variable as an array. Each fragment's URI pairs
            // the incident ID with that incident's own team ID, so every returned incident needs a
            // non-null team.
            List<Incident> uris = FilterCategories(resourceURI, repository.GetByTeamsByFilter(resourceURI.GetUriVariableValueArray("TeamID"), resourceURI.GetQueryValueVariables()).GetItems());
            foreach (Incident incident in uris)
            {
                ifrs.Add(new IncidentResourceFragment(new IncidentIDTeamTeamIDResourceURI(incident.ID, incident.Data.Team.ID)));
            }
            Items.Value = ifrs.ToArray();
            LoadViews(resourceURI.UriTemplate, resourceURI.Uri);
        }

        public IncidentsResource(IncidentsAccountAccountIDResourceURI resourceURI) : base(resourceURI)
        {
            var ifrs = new List<IncidentResourceFragment>();
            var repository = IoC.Container.Resolve<IncidentRepository>();
            // Same as the team variant but keyed on the AccountID URI variable; each incident
            // needs a non-null account to build its fragment URI.
            List<Incident> uris = FilterCategories(resourceURI, repository.GetIncidentsByAccountByFilter(resourceURI.GetUriVariableValueArray("AccountID"), resourceURI.GetQueryValueVariables()).GetItems());
            foreach (Incident incident in uris)
            {
                ifrs.Add(new IncidentResourceFragment(new IncidentIDAccountAccountIDResourceURI(incident.ID, incident.Data.Account.ID)));
            }
            Items.Value = ifrs.ToArray();
            LoadViews(resourceURI.UriTemplate, resourceURI.Uri);
        }

        public IncidentsResource(IncidentsTeamTeamIDDeletedResourceURI resourceURI) : base(resourceURI)
        {
            var ifrs = new List<IncidentResourceFragment>();
            var repository = IoC.Container.Resolve<IncidentRepository>();
            List<Incident> uris = FilterCategories(resourceURI, repository.GetDeletedByTeamsByFilter(resourceURI.GetUriVariableValueArray("TeamID"), resourceURI.GetQueryValueVariables()));
            foreach (Incident incident in uris)
            {
                ifrs.Add(new IncidentResourceFragment(new IncidentIDTeamTeamIDDeletedResourceURI(incident.ID, incident.Data.Team.ID)));
            }
            Items.Value = ifrs.ToArray();
            LoadViews(resourceURI.UriTemplate, resourceURI.Uri);
        }

        public IncidentsResource(IncidentsAccountAccountIDDeletedResourceURI resourceURI) : base(resourceURI)
        {
            var ifrs = new List<IncidentResourceFragment>();
            var repository = IoC.Container.Resolve<IncidentRepository>();
            List<Incident> uris = FilterCategories(resourceURI, repository.GetDeletedByAccountsByFilter(resourceURI.GetUriVariableValueArray("AccountID"), resourceURI.GetQueryValueVariables()));
            foreach (Incident incident in uris)
            {
                ifrs.Add(new IncidentResourceFragment(new IncidentIDAccountAccountIDDeletedResourceURI(incident.ID, incident.Data.Account.ID)));
            }
            Items.Value = ifrs.ToArray();
            LoadViews(resourceURI.UriTemplate, resourceURI.Uri);
        }

        public IncidentsResource(IncidentsDeletedResourceURI resourceURI) : base(resourceURI)
        {
            var ifrs = new List<IncidentResourceFragment>();
            var repository = IoC.Container.Resolve<IncidentRepository>();
            List<Incident> uris = FilterCategories(resourceURI, repository.GetDeletedByFilter(resourceURI.GetQueryValueVariables()));
            foreach (Incident incident in uris)
            {
                ifrs.Add(new IncidentResourceFragment(new IncidentByIdDeletedResourceURI(incident.ID)));
            }
            Items.Value = ifrs.ToArray();
            LoadViews(resourceURI.UriTemplate, resourceURI.Uri);
        }

        public IEnumerable GetEntities()
        {
            return _entities;
        }

        /// <summary>
        /// Keeps only incidents whose categories cover every ID in the semicolon-separated category
        /// query value, optionally stopping at maxresults. Without a category value it returns all
        /// results and ignores maxresults. The result is also stored in _entities.
        /// </summary>
        public List<Incident> FilterCategories(ResourceUriBase resourceURI, IEnumerable results)
        {
            var categoryList = new List<long>();
            int maxResults = 0;
            var collection = new List<Incident>();

            NameValueCollection queryStringVariables = resourceURI.GetQueryValueVariables();
            String categories = queryStringVariables.Get("category");

            if (!string.IsNullOrEmpty(categories))
            {
                var seperators = new string[] { ";" };
                foreach (string category in categories.Split(seperators, StringSplitOptions.None))
                {
                    // Blank segments, as in "3;;7" or after a trailing semicolon, are skipped; a
                    // non-numeric segment makes Convert.ToInt64 throw FormatException.
                    if (category != null && string.Empty != category.Trim())
                        categoryList.Add(Convert.ToInt64(category));
                }

                // maxresults is only read when a category filter is present. A missing or empty
                // value leaves 0, meaning no cap, and a non-numeric value throws FormatException.
                String maxResultsString = queryStringVariables.Get("maxresults");
                if (!string.IsNullOrEmpty(maxResultsString))
                {
                    maxResults = Convert.ToInt32(maxResultsString);
                }

                foreach (Incident incident in results)
                {
                    // catCount counts every matching pair of incident category and requested ID.
                    // Example: category=3;7 and an incident in categories 3, 7 and 9 gives 2,
                    // equal to the two requested IDs, so the incident is kept. An incident only in
                    // category 3 gives 1 and is dropped.
                    var catCount = 0;
                    foreach (Category category in incident.Data.Categories)
                    {
                        foreach (var cat in categoryList)
                        {
                            var c = (int)cat;
                            if (c == category.ID)
                            {
                                catCount++;
                            }
                        }
                    }
                    // Matching pairs are counted, not distinct IDs. So a repeated requested ID
                    // such as 3;3 also passes for an incident in category 3 alone: 2 pairs against
                    // 2 IDs.
                    if (catCount == categoryList.Count)
                    {
                        collection.Add(incident);
                    }
                    // Checked after each incident: with maxresults=2 the loop stops as soon as the
                    // second match is added, leaving later incidents unread.
                    if (maxResults > 0 && maxResults <= collection.Count)
                    {
                        break;
                    }
                }
            }
            else
            {
                foreach (Incident incident in results)
                {
                    collection.Add(incident);
                }
            }
            _entities = collection;
            return collection;
        }

        /// <summary>
        /// Looks up the predefined views visible to the authenticated user, or public ones, for
        /// this URI template and requested URI. Each is listed as a FilterResource loaded by its
        /// view ID, and Views is set even when the list is empty.
        /// </summary>
        private void LoadViews(String uriTemplate, String requestedUri)
        {
            var identityContext = IoC.Container.Resolve<IdentityContext>();
            var repository = IoC.Container.Resolve<PredefinedViewRepository>();
            List<PredefinedView> predefinedViews = repository.GetByUserOrPublic(identityContext.AuthenticatedUser, uriTemplate, requestedUri);

            var viewList = new List<FilterResourceFragment>();

            foreach (PredefinedView predefinedView in predefinedViews)
            {
                viewList.Add(new FilterResource(new ViewByIdResourceURI(predefinedView.ID)));
            }
            Views.Value = viewList.ToArray();
        }
    }
}
