/*
 * Tests the search and tagging services against an instance database built once from the product's
 * PostgreSQL script, which is embedded in the test assembly. Each helper runs its step in a unit
 * of work with a transaction that is committed, resolving the services from `IoC.Container`. Steps
 * that touch the database run only after `CreateDatabase`, which NUnit runs once before the
 * fixture's tests. All tests share that one database, so each adds users and incidents under
 * usernames of its own.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Npgsql;
using NUnit.Framework;
using Renridor.ServiceDesk.Tests;
using Renridor.ServiceDesk.Application.Search;
using Renridor.ServiceDesk.Automation.Tagging;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.Search.Tests
{
    [TestFixture]
    public class SearchAndTaggingTest
    {
        /// <summary>
        /// A new instance database with the tables of the product's PostgreSQL script.
        /// </summary>
        [OneTimeSetUp]
        public void CreateDatabase()
        {
            string script;
            // The script is read as an embedded resource named "CreateObjects.sql".
            using (StreamReader reader = new StreamReader(GetType().Assembly.GetManifestResourceStream("CreateObjects.sql")))
                script = reader.ReadToEnd();
            TestInstance.Create(script);
        }

        /// <summary>
        /// Starts a unit of work, runs the work inside a transaction, commits and returns the
        /// result. Finish runs in the finally block, so it is reached even when the work throws,
        /// and in that case Commit is skipped.
        /// </summary>
        static T InUnitOfWork<T>(Func<T> work)
        {
            IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            unitOfWork.Start();
            try
            {
                using (ITransaction transaction = unitOfWork.BeginTransaction())
                {
                    T result = work();
                    transaction.Commit();
                    return result;
                }
            }
            finally
            {
                unitOfWork.Finish();
            }
        }

        static T Add<T>(T entity) where T : IEntity
        {
            // Returns the entity it was given, and callers read its ID after the commit.
            return InUnitOfWork(() => { IoC.Container.Resolve<IDataRepository>().Add(entity); return entity; });
        }

        static Incident AddIncident(string title, string description)
        {
            Incident incident = new Incident();
            incident.Data.Title = title;
            incident.Data.Description = description;
            return Add(incident);
        }

        static void Tag(IEntity entity, User user, string[] publicTags, string[] privateTags)
        {
            // The entity type is always given as Incident. The lambda returns 0 only because
            // InUnitOfWork needs a result.
            InUnitOfWork(() => { IoC.Container.Resolve<TaggingService>().Tag(entity, EntityType.Incident, user, publicTags, privateTags); return 0; });
        }

        /// <summary>
        /// The rows the user finds, signed in by the token the user was added with.
        /// </summary>
        static object[][] Found(User user, string search)
        {
            return InUnitOfWork(() =>
            {
                // The token is passed in "N" form, 32 hex digits without hyphens. Signing in
                // happens inside the same unit of work as the search.
                IoC.Container.Resolve<IdentityContext>().Authenticate(user.AuthenticationToken.ToString("N"));
                return IoC.Container.Resolve<SearchService>().Find(search).Cast<object[]>().ToArray();
            });
        }

        static long[] FoundIncidents(User user, string search)
        {
            // Keeps the rows whose first column is the Incident type and takes their second column
            // as the ID; Convert accepts whatever numeric type the query returns.
            return Found(user, search).Where(row => Convert.ToInt32(row[0]) == (int)EntityType.Incident).Select(row => Convert.ToInt64(row[1])).ToArray();
        }

        /// <summary>
        /// The tags a TaggingService call gives as text, in name order (the queries give no order).
        /// </summary>
        static string Tags(Func<TaggingService, string> read)
        {
            string tags = InUnitOfWork(() => read(IoC.Container.Resolve<TaggingService>()));
            // Sorting by ordinal makes the result fixed, so "hardware, follow-up" becomes
            // "follow-up, hardware".
            return string.Join(", ", TaggingService.GetTagsArray(tags).OrderBy(t => t, StringComparer.Ordinal));
        }

        [Test]
        public void Find_gives_incidents_by_plain_word_and_by_tag()
        {
            User agent = Add(new RegularUser { Username = "search-agent", AuthenticationToken = Guid.NewGuid() });
            Incident printer = AddIncident("Printer jams", "Paper stuck in tray two");
            Incident mail = AddIncident("Mail server down", "No mail since noon");
            AddIncident("Web server slow", "Pages take a minute");
            Incident footer = AddIncident("Footer", "The tagline is cut off");
            Tag(mail, agent, new[] { "urgent" }, null);

            // The upper-case word still finds the incident titled "Printer jams".
            CollectionAssert.AreEqual(new[] { printer.ID }, FoundIncidents(agent, "PRINTER"));
            // The tag's parameter is numbered 0 and the word's 1: the template must bind each by its number.
            CollectionAssert.AreEqual(new[] { mail.ID }, FoundIncidents(agent, "tag:urgent; server"));
            // A word that only begins with "tag" is a plain word like any other.
            CollectionAssert.AreEqual(new[] { footer.ID }, FoundIncidents(agent, "tagline cut"));

            // A contact finds its own incidents alone, and no people.
            User contact = Add(new ContactUser { Username = "search-contact", AuthenticationToken = Guid.NewGuid() });
            Incident own = new Incident();
            own.Data.Title = "Own server";
            own.Data.Contact = contact;
            Add(own);
            CollectionAssert.AreEqual(new[] { own.ID }, FoundIncidents(contact, "server"));
            // The agent finds exactly one row for its own username, while the contact below finds
            // none.
            Assert.AreEqual(1, Found(agent, "search-agent").Length);
            CollectionAssert.IsEmpty(Found(contact, "search-agent"));
        }

        [Test]
        public void Find_of_a_search_without_terms_gives_null()
        {
            // A search of only spaces and the word "and" has no terms, and Find returns null for
            // it.
            Assert.IsNull(InUnitOfWork(() => IoC.Container.Resolve<SearchService>().Find("  and ")));
        }

        [Test]
        public void Tag_shows_public_tags_to_all_and_private_ones_to_their_user_only()
        {
            User agent = Add(new RegularUser { Username = "tag-agent" });
            User other = Add(new RegularUser { Username = "tag-other" });
            Incident incident = AddIncident("Laptop battery", "Swells");
            // The agent adds "hardware" for everyone and "follow-up" for itself alone.
            Tag(incident, agent, new[] { "hardware" }, new[] { "follow-up" });

            // The agent sees both tags, while the other user sees only the public one.
            Assert.AreEqual("follow-up, hardware", Tags(s => s.GetAllTagsAsStringForTaggedEntityWithUser(incident, EntityType.Incident, agent)));
            Assert.AreEqual("hardware", Tags(s => s.GetAllTagsAsStringForTaggedEntityWithUser(incident, EntityType.Incident, other)));
            Assert.AreEqual("follow-up", Tags(s => s.GetPrivateTagsAsStringForTaggedEntityByUser(incident, EntityType.Incident, agent)));

            // Tagging again without the private tag takes it off.
            Tag(incident, agent, new[] { "hardware" }, null);
            // The private tag is gone while the public one stays.
            Assert.AreEqual("hardware", Tags(s => s.GetAllTagsAsStringForTaggedEntityByUser(incident, EntityType.Incident, agent)));
        }

        [Test]
        public void Tag_taken_off_stays_on_other_incidents_and_with_other_users()
        {
            User agent = Add(new RegularUser { Username = "untag-agent" });
            User other = Add(new RegularUser { Username = "untag-other" });
            Incident first = AddIncident("Disk full", "");
            Incident second = AddIncident("Disk slow", "");
            // Both users put the public "storage" and a private "watch" on the first incident;
            // only the agent tags the second.
            Tag(first, other, new[] { "storage" }, new[] { "watch" });
            Tag(first, agent, new[] { "storage" }, new[] { "watch" });
            Tag(second, agent, new[] { "storage" }, null);

            // Tagging with no lists removes the agent's tags from the second incident; no one else
            // tagged it, so its public tag is gone.
            Tag(second, agent, null, null);
            // Removes only the agent's private "watch" from the first incident; the other user's
            // "watch" and the shared "storage" remain.
            Tag(first, agent, new[] { "storage" }, null);
            Assert.AreEqual("storage", Tags(s => s.GetPublicTagsAsStringForTaggedEntity(first, EntityType.Incident)));
            Assert.AreEqual("", Tags(s => s.GetPublicTagsAsStringForTaggedEntity(second, EntityType.Incident)));
            Assert.AreEqual("watch", Tags(s => s.GetPrivateTagsAsStringForTaggedEntityByUser(first, EntityType.Incident, other)));
            Assert.AreEqual("", Tags(s => s.GetPrivateTagsAsStringForTaggedEntityByUser(first, EntityType.Incident, agent)));
        }

        [Test]
        public void Tag_usage_counts_with_most_results_run_on_PostgreSQL()
        {
            User agent = Add(new RegularUser { Username = "count-agent" });
            Tag(AddIncident("Switch port dead", ""), agent, new[] { "network" }, null);
            Tag(AddIncident("Router reboots", ""), agent, new[] { "network" }, null);

            // Tags whose names match "netw", with at most 5 results.
            NameValueCollection parameters = new NameValueCollection { { "textsearch", "netw" }, { "maxresults", "5" } };
            // Single requires exactly one matching tag; its row holds the name first and the usage
            // count second.
            object[] row = InUnitOfWork(() => IoC.Container.Resolve<TagRepository>().GetAllTagsFilterDeleted(parameters)).Cast<object[]>().Single();
            Assert.AreEqual("network", row[0]);
            // The count is 2 because "network" was put on two incidents.
            Assert.AreEqual(2L, Convert.ToInt64(row[1]));
        }
    }
}
