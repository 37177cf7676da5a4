/*
 * Wraps an NHibernate transaction so that a commit runs the entity lifecycle hooks. Creating one
 * resets the session's tracked entity sets. Commit collects the dirty entities and calls
 * AboutToBePersisted on each IPersistenceAwareEntity until no new ones appear, commits, and then
 * calls PostFlush on the collected entities only if the commit succeeded. Rollback and Dispose
 * pass straight through.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Domain;
using System.Collections.Generic;

namespace Renridor.ServiceDesk.DataAccess
{
    /// <summary>
    /// This is transaction wrapper class around NHibernate transaction
    /// object. This class is used internally in data access library.
    /// </summary>
    internal class Transaction : ITransaction
    {
        readonly  private NHibernate.ITransaction _hibernateTransaction;
        readonly  private DataRepositorySession _dataRepositorySession;

        public Transaction(NHibernate.ITransaction hibernateTransaction, DataRepositorySession dataRepositorySession)
        {
            _hibernateTransaction = hibernateTransaction;
            _dataRepositorySession = dataRepositorySession;

            _dataRepositorySession.StartTrackingDirtyEntities();
        }

        public void Commit() 
        {
            // Hooks run before the commit so any changes they make are flushed within it.
            ISet<IEntity> dirtyEntities = CallEntityLifecycleMethods();

            Logger.Debug(this, "START _hibernateTransaction.Commit()");
            _hibernateTransaction.Commit();
            Logger.Debug(this, "END _hibernateTransaction.Commit()");

            CallEntityPostLifecycleMethods(dirtyEntities);
        }

        public void Rollback()
        {
            _hibernateTransaction.Rollback();
        }

        #region IDisposable Members

        public void Dispose()
        {
            _hibernateTransaction.Dispose();
        }

        #endregion

        #region Privates
        
        private void CallEntityPostLifecycleMethods(ISet<IEntity> dirtyEntities)
        {
            // PostFlush is skipped when the commit did not go through.
            if (_hibernateTransaction.WasCommitted)
            {
                // Collected first because the set is the session's live one; a PostFlush that
                // touches the session could otherwise change it during enumeration.
                System.Collections.Generic.List<IPersistenceAwareEntity> list = new System.Collections.Generic.List<IPersistenceAwareEntity>();
                foreach (IEntity entity in dirtyEntities)
                {
                    if (entity is IPersistenceAwareEntity)
                    {
                        list.Add(entity as IPersistenceAwareEntity);
                    }
                }

                foreach (IPersistenceAwareEntity entity in list)
                {
                    entity.PostFlush();
                }
            }
        }

        private ISet<IEntity> CallEntityLifecycleMethods()
        {
            ISet<IEntity> processed= new HashSet<IEntity>();

            ISet<IEntity> dirtyEntities = _dataRepositorySession.GetDirtyEntities();

            int dirtyEntitiesCount;

            // A hook may change or create entities, so the dirty check runs again after each pass;
            // processed ensures each hook runs once. Example: pass 1 finds A, whose hook creates
            // B; the count grows from 1 to 2, so pass 2 runs B's hook; if B adds nothing, the
            // count stays 2 and the loop ends.
            do
            {
                bool newEntitiesFound = false;
                dirtyEntitiesCount = dirtyEntities.Count;
                // Iterates over a snapshot, since a hook that saves an entity adds to the live
                // set.
                foreach (IEntity entity in new HashSet<IEntity>(dirtyEntities))
                {
                    if (processed.Contains(entity) == false)
                    {
                        if (entity is IPersistenceAwareEntity)
                        {
                            (entity as IPersistenceAwareEntity).AboutToBePersisted();
                            newEntitiesFound = true;
                        }

                        processed.Add(entity);
                    }
                }

                // Stops when a pass called no hook, because nothing new can have become dirty.
                if (newEntitiesFound == false) break;

                dirtyEntities = _dataRepositorySession.GetDirtyEntities();

            } while (dirtyEntities.Count > dirtyEntitiesCount);

            return dirtyEntities;
        }

        #endregion
    }
}
