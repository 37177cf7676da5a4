namespace Renridor.ServiceDesk.Infrastructure.Domain
{
    /// <summary>
    /// An object persisted in the help-desk database, identified by its ID.
    /// </summary>
    public interface IEntity
    {
        long ID { get; }

        /// <summary>
        /// True until the entity has been saved and given an ID.
        /// </summary>
        bool IsNew { get; }
    }

    /// <summary>
    /// An entity whose rows are marked deleted instead of removed.
    /// </summary>
    public interface IUseDeletionFilter
    {
        bool Deleted { get; set; }

        /// <summary>
        /// Frees the values that must stay unique among not deleted rows.
        /// </summary>
        void ProcessUniqueElements();
    }

    /// <summary>
    /// An entity told when the data repository deletes it.
    /// </summary>
    public interface IInstrumentableEntity
    {
        void MarkDeleted();
    }

    /// <summary>
    /// An entity told before and after a transaction writes it.
    /// </summary>
    public interface IPersistenceAwareEntity
    {
        void AboutToBePersisted();
        void PostFlush();
    }

    /// <summary>
    /// Creates entities with their dependencies in place.
    /// </summary>
    public interface IEntityFactory
    {
        T CreateEntity<T>() where T : IEntity;
    }
}
