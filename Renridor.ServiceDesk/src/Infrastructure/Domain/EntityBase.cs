namespace Renridor.ServiceDesk.Infrastructure.Domain
{
    /// <summary>
    /// Base of the entities: the ID NHibernate assigns, and validation before check-in.
    /// </summary>
    public abstract class EntityBase : IEntity
    {
        private long _id;

        public virtual long ID
        {
            get { return _id; }
            protected set { _id = value; }
        }

        public virtual bool IsNew
        {
            get { return _id == 0; }
        }

        /// <summary>
        /// Checks the entity before it is saved; an entity with rules overrides this.
        /// </summary>
        public virtual ValidationResult ValidateForCheckin()
        {
            return new ValidationResult();
        }
    }
}
