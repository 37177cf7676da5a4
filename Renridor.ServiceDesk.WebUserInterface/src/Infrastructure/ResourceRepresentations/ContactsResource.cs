/*
 * Builds a list representation of contacts, one fragment per contact, for four URI shapes: all
 * contacts, deleted contacts, and the active or deleted contacts of one account. Each constructor
 * queries a repository with the URI's query-string values and passes the results through
 * FilterCategories. It then wraps each surviving contact's ID in the matching by-ID URI type, so
 * every fragment keeps the same active or deleted and account scope as the list. FilterCategories
 * also stores its result in _entities, which GetEntities hands back.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class ContactsResource : ResourceRepresentation<ContactsResource>
    {
        /// <summary>
        /// This is set only by FilterCategories, so it stays null after the parameterless
        /// constructor.
        /// </summary>
        System.Collections.IEnumerable _entities;
        public readonly Property<ContactResourceFragment[]> Items = new Property<ContactResourceFragment[]>();
        public readonly Property<long> TotalCount = new Property<long>();

        /// <summary>
        /// Leaves Items and _entities unset.
        /// </summary>
        public ContactsResource(){}

        public ContactsResource(ContactsDeletedResourceURI resourceURI)
                    : base(resourceURI)
        {
            List<ContactResourceFragment> contactResources = new List<ContactResourceFragment>();
            UserRepository contacts = IoC.Container.Resolve<UserRepository>();
            // Deleted contacts come from UserRepository, while the active lists below come from
            // ContactRepository and need GetItems() to unwrap the result.
            List<ContactUser> filtered = FilterCategories(resourceURI, contacts.FindDeletedContacts(resourceURI.GetQueryValueVariables()));

            foreach (ContactUser contact in filtered)
            {
                ContactResourceFragment contactResource = new ContactResourceFragment(new ContactByIdDeletedResourceURI(contact.ID));
                contactResources.Add(contactResource);
            }
            Items.Value = contactResources.ToArray();
        }

        public ContactsResource(ContactsResourceURI resourceURI)
            : base(resourceURI)
        {
            List<ContactResourceFragment> contactResources = new List<ContactResourceFragment>();
            ContactRepository contacts = IoC.Container.Resolve<ContactRepository>();
            List<ContactUser> filtered = FilterCategories(resourceURI, contacts.GetContactsByFilter(resourceURI.GetQueryValueVariables()).GetItems());
            
            foreach (ContactUser contact in filtered)
            {
                long id = contact.ID;
                ContactResourceFragment contactResource = new ContactResourceFragment(new ContactByIdResourceURI(id));
                contactResources.Add(contactResource);
            }
            Items.Value = contactResources.ToArray();
        }

        public ContactsResource(ContactsAccountAccountIDResourceURI resourceURI)
            : base(resourceURI)
        {
            ContactRepository contacts = IoC.Container.Resolve<ContactRepository>();
            long accountID = resourceURI.GetLongUriVariableValue("AccountID");
            List<ContactResourceFragment> contactResources = new List<ContactResourceFragment>();
            

            List<ContactUser> filtered = FilterCategories(resourceURI, contacts.GetContactsByFilter(accountID, resourceURI.GetQueryValueVariables()).GetItems());
            foreach (ContactUser contact in filtered)
            {
                // The fragment URI carries both the contact ID and the account ID, so the link
                // stays inside this account.
                ContactResourceFragment contactResource = new ContactResourceFragment(new ContactIDAccountAccountIDResourceURI(contact.ID, accountID));
                contactResources.Add(contactResource);
            }
            
            Items.Value = contactResources.ToArray();
        }

        public ContactsResource(ContactsAccountAccountIDDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            ContactRepository contacts = IoC.Container.Resolve<ContactRepository>();
            long accountID = resourceURI.GetLongUriVariableValue("AccountID");
            List<ContactResourceFragment> contactResources = new List<ContactResourceFragment>();
            
            // Deleted contacts of an account are passed in directly, without the GetItems()
            // unwrapping used for the active list.
            List<ContactUser> filtered = FilterCategories(resourceURI, contacts.GetDeletedContactsByFilter(accountID, resourceURI.GetQueryValueVariables()));
                           
            foreach (ContactUser contact in filtered)
            {
                ContactResourceFragment contactResource = new ContactResourceFragment(new ContactIDAccountAccountIDDeletedResourceURI(contact.ID, accountID));
                contactResources.Add(contactResource);
            }
            Items.Value = contactResources.ToArray();
        }

        public System.Collections.IEnumerable GetEntities()
        {
            return _entities;
        }

        /// <summary>
        /// When the query has a "category" value, a contact is kept only if it belongs to every
        /// listed category. For example, category=3;8 gives [3, 8]: a contact in categories 3, 5
        /// and 8 scores 2 hits and is kept, while one only in 3 scores 1 and is dropped. Without
        /// "category", every result passes and "maxresults" is ignored.
        /// </summary>
        public List<ContactUser> FilterCategories(ResourceUriBase resourceURI, System.Collections.IEnumerable results)
        {
            List<long> categoryIDs= new List<long>();
            int maxResults = 0;
            List<ContactUser> filtered = new List<ContactUser>();
            NameValueCollection col= resourceURI.GetQueryValueVariables();
            string varCategories = col.Get("category");
            if (!string.IsNullOrEmpty(varCategories))
            {
                // Blank items are skipped, so "3;;8" also gives [3, 8]. A non-numeric item makes
                // long.Parse throw.
                foreach (string item in varCategories.Split(';'))
                    if (item != null && String.Empty != item.Trim())
                        categoryIDs.Add(long.Parse(item));
                string maxVar = col.Get("maxresults");
                if (!string.IsNullOrEmpty(maxVar))
                    maxResults = int.Parse(maxVar);

                foreach (ContactUser user in results)
                {
                    int numberOfHits = 0;
                    foreach (Category category in user.Data.Categories)
                    {
                        foreach (long cat in categoryIDs)
                        {
                             int intCat = (int)cat;
                            if (intCat == category.ID) numberOfHits++;
                        }
                    }
                    if (numberOfHits == categoryIDs.Count) filtered.Add(user);
                    // Stops as soon as the kept count reaches maxresults. A value of 0 or no value
                    // means no limit.
                    if (maxResults > 0 && maxResults <= filtered.Count) break;
                }

            }
            else
            {
                foreach (ContactUser user in results)
                    filtered.Add(user);
            }
            // The filtered list is kept so GetEntities returns the same contacts the fragments
            // were built from.
            _entities = filtered;
            return filtered;
        }
    }
}
