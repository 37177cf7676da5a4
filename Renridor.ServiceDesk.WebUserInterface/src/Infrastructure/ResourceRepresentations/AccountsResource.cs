/*
 * Lists accounts as an array of account fragments, each pointing at one business unit by ID. Both
 * URI-taking constructors fetch account-type business units from the repository using the
 * request's query values and pass them through FilterCategories. The active path then goes through
 * Initialise, which drops deleted or non-account units. The deleted path wraps every remaining
 * unit in a deleted-by-ID URI.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.HelpDesk;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class AccountsResource : ResourceRepresentation<AccountsResource>
    {
        /// <summary>
        /// Set once by whichever URI-taking constructor runs; the parameterless constructor does
        /// not set it.
        /// </summary>
        public readonly Property<AccountResourceFragment[]> Items = new Property<AccountResourceFragment[]>();

        public AccountsResource()
        {
        }

        public AccountsResource(AccountsResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<BusinessUnitRepository>();

            Initialise(FilterCategories(resourceURI, repository.GetByFilter(BusinessUnitType.ACCOUNT, resourceURI.GetQueryValueVariables())));
        }

        public AccountsResource(AccountsDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<BusinessUnitRepository>();
            var accounts = new List<AccountResourceFragment>();

            // No Deleted or type check happens here, unlike Initialise: every unit that the
            // deleted-filter query and the category filter return becomes a fragment.
            foreach(var account in FilterCategories(resourceURI, repository.GetDeletedByFilter(BusinessUnitType.ACCOUNT, resourceURI.GetQueryValueVariables())))
            {
                accounts.Add(new AccountResourceFragment(new AccountByIdDeletedResourceURI(account.ID)));
            }

            Items.Value = accounts.ToArray();
        }

        /// <summary>
        /// Keeps only units that carry every category ID listed in the semicolon-separated
        /// "category" query value, and may cap the count with "maxresults". Without a category
        /// value it copies all results unchanged and ignores maxresults.
        /// </summary>
        public List<BusinessUnit> FilterCategories(ResourceUriBase resourceURI, IEnumerable results)
        {
            var categoriesIds = new List<long>();
            int maxResults = 0;
            var filteredResults = new List<BusinessUnit>();
            var namevalue = resourceURI.GetQueryValueVariables();
            var categories = namevalue.Get("category");

            if (!string.IsNullOrEmpty(categories))
            {
                foreach (string itemId in categories.Split(';'))
                {
                    // Blank or whitespace-only entries, such as the empty piece after the trailing
                    // semicolon in "3;7;", are skipped; any other non-numeric entry makes
                    // long.Parse throw.
                    if (itemId != null && string.Empty != itemId.Trim())
                    categoriesIds.Add(long.Parse(itemId));
                }
               

                var resultsMaxNumber = namevalue.Get("maxresults");
                if (!string.IsNullOrEmpty(resultsMaxNumber))
                {
                    maxResults = int.Parse(resultsMaxNumber);
                }

                foreach (BusinessUnit businessUnit in results)
                {
                    int matches = 0;

                    foreach (Category category in businessUnit.Data.Categories)
                    {
                        foreach (var id in categoriesIds)
                        {
                            var idnum = (int)id;

                            if (idnum == category.ID)
                            {
                                matches++;
                            }
                        }
                    }

                    // A unit is kept when its match count equals the number of requested IDs. For
                    // category=3;7, a unit in categories 3, 7 and 9 scores 2 and is kept, while
                    // one in 3 and 9 scores 1 and is dropped.
                    if (matches == categoriesIds.Count)
                    {
                        filteredResults.Add(businessUnit);
                    }

                    // Checked after each unit, so with maxresults=2 the loop stops as soon as the
                    // second match is added; zero or a negative value means no cap.
                    if (maxResults > 0 && maxResults <= filteredResults.Count)
                    {
                        break;
                    }
                }
                
            }
            else
            {
                foreach (BusinessUnit businessUnit in results)
                {
                    filteredResults.Add(businessUnit);
                }
            }

            return filteredResults;
        }

        private void Initialise(IList entities)
        {
            var accounts = new List<AccountResourceFragment>();

            foreach (BusinessUnit businessUnit in entities)
            {
                // The active path checks Deleted and the unit type again here, so a unit the query
                // returned that is deleted or of another type is left out.
                if (!businessUnit.Deleted && businessUnit.BusinessUnitType == BusinessUnitType.ACCOUNT)
                {
                    accounts.Add(new AccountResourceFragment(new AccountIDResourceURI(businessUnit.ID)));
                }
            }

            Items.Value = accounts.ToArray();
        }
    }
}
