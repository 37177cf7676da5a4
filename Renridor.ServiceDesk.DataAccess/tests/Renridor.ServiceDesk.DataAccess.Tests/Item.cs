/*
 * A test entity whose persistence callbacks only count their calls, so tests can check when a
 * session invokes them.
 */
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.DataAccess.Tests
{
    [Component]
    public class Item : EntityBase, IUseDeletionFilter, IPersistenceAwareEntity
    {
        public virtual string Name { get; set; }
        public virtual bool Deleted { get; set; }

        /// <summary>
        /// These are plain fields, so each count covers only this object instance and starts at 0
        /// on every load.
        /// </summary>
        public int AboutToBePersistedCalls, PostFlushCalls, ProcessUniqueElementsCalls;

        public virtual void ProcessUniqueElements() { ProcessUniqueElementsCalls++; }
        public virtual void AboutToBePersisted() { AboutToBePersistedCalls++; }
        public virtual void PostFlush() { PostFlushCalls++; }
    }
}
