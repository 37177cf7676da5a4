/*
 * Gives entities that are marked deleted instead of removed an audit trail. Before each save,
 * AboutToBePersisted takes the current time and the signed-in user from the container and stamps
 * them. The creation pair is set only on the first save; the modification pair is set on every
 * save.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Environment;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// An entity that is marked deleted instead of removed and records who created and last
    /// changed it, and when.
    /// </summary>
    public abstract class EntityWithHistory : EntityBase, IUseDeletionFilter, IPersistenceAwareEntity
    {
        public virtual bool Deleted { get; set; }
        public virtual DateTime CreatedOn { get; protected set; }
        public virtual User CreatedBy { get; set; }
        public virtual DateTime ModifiedOn { get; set; }
        public virtual User ModifiedBy { get; set; }

        /// <summary>
        /// Empty hook that subclasses may override.
        /// </summary>
        public virtual void ProcessUniqueElements()
        {
        }

        public virtual void AboutToBePersisted()
        {
            DateTime now = IoC.Container.Resolve<IDateTimeProvider>().CurrentTime;
            // AuthenticatedUser is null until the request has signed someone in, and that null is
            // stored as is.
            User user = IoC.Container.Resolve<IdentityContext>().AuthenticatedUser;
            // A CreatedOn still at DateTime.MinValue means the row was never stamped. So only the
            // first save records the creator, and later saves move only ModifiedOn and ModifiedBy.
            if (CreatedOn == default(DateTime))
            {
                CreatedOn = now;
                CreatedBy = user;
            }
            ModifiedOn = now;
            ModifiedBy = user;
        }

        public virtual void PostFlush()
        {
        }
    }
}
