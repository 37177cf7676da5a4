/*
 * Tests for DataRepositorySession against a database created once for the fixture. Each test opens
 * separate units of work: Start, then an optional transaction, then Finish. Later units of work
 * then check what earlier ones left behind: committed rows, rows rolled back by disposing the
 * transaction, soft deletes, and which lifecycle callbacks on Item ran. Row ids come from the
 * database through Add and are passed from one unit of work to the next.
 */
using System;
using System.IO;
using Npgsql;
using NUnit.Framework;
using Renridor.ServiceDesk.Tests;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.DataAccess.Tests
{
    [TestFixture]
    public class DataRepositorySessionTest
    {
        [OneTimeSetUp]
        public void CreateDatabase()
        {
            // The table's Name and Deleted columns line up with Item's properties; bigserial lets
            // the database hand out the ids that Add returns.
            TestInstance.Create("CREATE TABLE Items (ItemID bigserial PRIMARY KEY, Name varchar(100), Deleted boolean NOT NULL)");
        }

        static DataRepositorySession StartUnitOfWork()
        {
            // The cast is needed because Start, Finish and the ID lookups are used on the concrete
            // session; Start must come before BeginTransaction or any read.
            DataRepositorySession session = (DataRepositorySession)IoC.Container.Resolve<IUnitOfWork>();
            session.Start();
            return session;
        }

        static long AddCommitted(Item item)
        {
            DataRepositorySession session = StartUnitOfWork();
            long id;
            // Committing before Finish is what lets a later unit of work read the row back by the
            // returned id.
            using (ITransaction transaction = session.BeginTransaction())
            {
                id = session.Add(item);
                transaction.Commit();
            }
            session.Finish();
            return id;
        }

        [Test]
        public void AddedEntityIsReadBackByAnotherUnitOfWork()
        {
            long id = AddCommitted(new Item { Name = "printer@example.com" });

            DataRepositorySession session = StartUnitOfWork();
            Item read = (Item)session.GetByID(typeof(Item), id);
            session.Finish();

            Assert.AreEqual("printer@example.com", read.Name);
            // Also checks that creating the test instance set ImportedLanguages to the Languages
            // folder under the instance's data folder.
            Assert.AreEqual(new TestInstance().DataFolder + "Languages\\", TestInstance.ImportedLanguages);
        }

        [Test]
        public void TransactionDisposedWithoutCommitLeavesNothing()
        {
            DataRepositorySession session = StartUnitOfWork();
            long id;
            // The transaction is disposed without Commit, so the Add is rolled back even though it
            // already produced an id.
            using (ITransaction transaction = session.BeginTransaction())
            {
                id = session.Add(new Item { Name = "rolled back" });
            }
            session.Finish();

            session = StartUnitOfWork();
            // A fresh unit of work finds no row for that id.
            Assert.IsNull(session.GetByID(typeof(Item), id));
            session.Finish();
        }

        [Test]
        public void DeletedEntityIsFoundOnlyAsDeleted()
        {
            Item deleted = new Item { Name = "deleted" };
            long deletedId = AddCommitted(deleted);
            long liveId = AddCommitted(new Item { Name = "live" });

            DataRepositorySession session = StartUnitOfWork();
            using (ITransaction transaction = session.BeginTransaction())
            {
                Item item = (Item)session.GetByID(typeof(Item), deletedId);
                // Item uses the deletion filter, so Delete marks the row deleted rather than
                // removing it; the test expects this to call ProcessUniqueElements exactly once.
                session.Delete(item);
                Assert.AreEqual(1, item.ProcessUniqueElementsCalls);
                transaction.Commit();
            }
            session.Finish();

            session = StartUnitOfWork();
            // A soft-deleted row is seen only through GetDeletedByID, and a live row only through
            // GetNotDeletedByID.
            Assert.IsNull(session.GetNotDeletedByID(typeof(Item), deletedId));
            Assert.AreEqual(deletedId, session.GetDeletedByID(typeof(Item), deletedId).ID);
            Assert.AreEqual(liveId, session.GetNotDeletedByID(typeof(Item), liveId).ID);
            Assert.IsNull(session.GetDeletedByID(typeof(Item), liveId));
            session.Finish();
        }

        [Test]
        public void CommitCallsLifecycleMethodsOfDirtyEntitiesOnly()
        {
            Item added = new Item { Name = "first" };
            long changedId = AddCommitted(added);
            long untouchedId = AddCommitted(new Item { Name = "second" });
            // Adding and committing calls each callback once on the added instance.
            Assert.AreEqual(1, added.AboutToBePersistedCalls);
            Assert.AreEqual(1, added.PostFlushCalls);

            DataRepositorySession session = StartUnitOfWork();
            Item changed, untouched;
            using (ITransaction transaction = session.BeginTransaction())
            {
                // Both entities are loaded fresh, so their counters start at 0; only the one whose
                // Name changes is dirty when the commit runs.
                changed = (Item)session.GetByID(typeof(Item), changedId);
                untouched = (Item)session.GetByID(typeof(Item), untouchedId);
                changed.Name = "changed";
                transaction.Commit();
            }
            session.Finish();

            Assert.AreEqual(1, changed.AboutToBePersistedCalls);
            Assert.AreEqual(1, changed.PostFlushCalls);
            Assert.AreEqual(0, untouched.AboutToBePersistedCalls);
            Assert.AreEqual(0, untouched.PostFlushCalls);
        }
    }
}
