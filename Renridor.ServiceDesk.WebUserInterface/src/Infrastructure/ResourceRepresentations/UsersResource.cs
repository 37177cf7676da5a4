/*
 * Builds a list of user fragments: active users come from FindByFilterSortedByModifiedOn and
 * deleted users from FindDeletedUsers. Both lists are narrowed by the query's category and
 * maxresults values. Each constructor passes the repository results through FilterCategories,
 * which also keeps the filtered list in _entities for GetEntities to return. TotalCount is never
 * assigned in this class.
 */
using System.Collections;
using System.Collections.Generic;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using System.Collections.Specialized;


namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class UsersResource : ResourceRepresentation<UsersResource>
    {
        /// <summary>
        /// Set only by FilterCategories. It is null for an instance built with the parameterless
        /// constructor until FilterCategories is called.
        /// </summary>
        private IEnumerable _entities;

        public readonly Property<UserResourceFragment[]> Items = new Property<UserResourceFragment[]>();
        public readonly Property<long> TotalCount = new Property<long>();

        public UsersResource()
        {
        }

        public UsersResource(UsersDeletedResourceURI resourceURI) : base(resourceURI)
        {
            List<UserResourceFragment> items = new List<UserResourceFragment>();
            UserRepository userRepository = IoC.Container.Resolve<UserRepository>();

            // The query values go both to the repository search and to the category filter. Each
            // kept user becomes a fragment linked through UserByIdDeletedResourceURI.
            List<User> collection = FilterCategories(resourceURI, userRepository.FindDeletedUsers(resourceURI.GetQueryValueVariables()));

            foreach (User item in collection)
            {
                items.Add(new UserResourceFragment(new UserByIdDeletedResourceURI(item.ID)));
            }

            Items.Value = items.ToArray();
        }

        public UsersResource(UsersResourceURI resourceURI) : base(resourceURI)
        {
            List<UserResourceFragment> items = new List<UserResourceFragment>();
            UserRepository userRepository = IoC.Container.Resolve<UserRepository>();

            // The search result is unwrapped with GetItems before category filtering. Kept users
            // are linked through UserByIdResourceURI.
            List<User> collection = FilterCategories(resourceURI,
                                                     userRepository.FindByFilterSortedByModifiedOn(
                                                         resourceURI.GetQueryValueVariables()).GetItems());

            foreach (User item in collection)
            {
                items.Add(new UserResourceFragment(new UserByIdResourceURI(item.ID)));
            }

            Items.Value = items.ToArray();
        }

        public IEnumerable GetEntities()
        {
            return _entities;
        }

        /// <summary>
        /// Keeps the users whose categories cover every ID in the semicolon-separated category
        /// query value. When maxresults is positive, it stops once that many users are kept.
        /// Without a category value, all results are copied and maxresults is ignored. For example,
        /// with category=3;7 and maxresults=2, the method keeps the first two users holding both
        /// category 3 and category 7.
        /// </summary>
        public List<User> FilterCategories(ResourceUriBase resourceURI, IEnumerable results)
        {
            List<long> categoryIdWithWhichToMatched = new List<long>();
            int maxResults = 0;
            List<User> sortedUsers = new List<User>();
            NameValueCollection nameValueCollection = resourceURI.GetQueryValueVariables(); 
            string categories = nameValueCollection.Get("category");

            if (false == string.IsNullOrEmpty(categories))
            {
                foreach (string categoryId in categories.Split(new char[] { ';' }))
                {
                    // Empty or whitespace-only segments, such as the trailing one in "3;7;", are
                    // skipped. Any other non-numeric segment makes long.Parse throw a
                    // FormatException.
                    if(null != categoryId && string.Empty != categoryId.Trim())
                    {
                        categoryIdWithWhichToMatched.Add(long.Parse(categoryId));
                    }
                }
                
                // maxresults is read only inside the category branch. A non-numeric value makes
                // int.Parse throw.
                string maxResultsObject = nameValueCollection.Get("maxresults");
                if(false == string.IsNullOrEmpty(maxResultsObject))
                {
                    maxResults = int.Parse(maxResultsObject);
                }
                    

                foreach (User user in results)
                {
                    int matchedCategoriesCount = 0;
                    // Counts how many (category, requested ID) pairs match. With requested IDs 3
                    // and 7, a user in categories 3, 5 and 7 scores 2.
                    foreach (Category category  in user.Data.Categories)
                    {
                        foreach (var id in categoryIdWithWhichToMatched)
	                    {
                            // Each requested ID is narrowed to int before it is compared with
                            // category.ID.
                            int validId = (int) id;
                    		if (validId == category.ID)
                            {
                                matchedCategoriesCount++;
                            }
	                    }
                    }

                    // The user is kept only when the match count equals the number of requested
                    // IDs. For example, requesting 3 and 7 needs a count of 2, so a user holding
                    // only 3 scores 1 and is dropped.
                    if (matchedCategoriesCount == categoryIdWithWhichToMatched.Count)
                    {
                        sortedUsers.Add(user);
                    }

                    // A maxResults of 0 means no limit. The check runs after each user, so the
                    // loop stops as soon as the limit is reached.
                    if (0 < maxResults && maxResults <= sortedUsers.Count)
                    {
                        break;
                    }
                }
            }
            else
            {
                foreach (User user in results)
                {
                    sortedUsers.Add(user);
                }
            }
            // Stored so that GetEntities returns the same filtered User list that the fragments
            // were built from.
            _entities = sortedUsers;
            return sortedUsers;
        }
    }
}
