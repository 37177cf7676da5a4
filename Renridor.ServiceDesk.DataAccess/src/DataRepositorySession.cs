/*
 * Wraps an NHibernate session as the program's data repository and unit of work, and also serves
 * as that session's interceptor. Start opens a session from the shared factory with this object
 * attached as interceptor, wraps it in a full-text session that flushes on commit, and fires a
 * once-per-session startup event; Finish closes it. For types implementing IUseDeletionFilter, the
 * query methods add a Deleted restriction and Delete sets the flag instead of removing the row.
 * The interceptor callbacks gather touched entities into two sets, which Transaction clears
 * through StartTrackingDirtyEntities and reads back through GetDirtyEntities before it commits.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Linq;
using NHibernate;
using NHibernate.Search;
using NHibernate.Metadata;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Environment;
using System.Collections.Generic;
using NHibernate.Event;
using NHibernate.Event.Default;

namespace Renridor.ServiceDesk.DataAccess
{
    /// <summary>
    /// Thrown when data access is attempted while no data repository session is open.
    /// </summary>
    public class DataRepositorySessionNotOpenException: ApplicationException
    {
        #region constructors

        /// <summary>
        /// Raised by the HibernateSession getter when Start has not opened a session or Finish has
        /// already closed it.
        /// </summary>
        public DataRepositorySessionNotOpenException()
            : base("Data access has been attempted and data repository session has not been opened. Start new unit of work to open data repository session") { }

        #endregion
    }

    /// <summary>
    /// Implements <see cref="IDataRepository"/> and <see cref="IUnitOfWork"/> by
    /// <see cref="global::NHibernate"/>.
    /// </summary>
    public class DataRepositorySession :
        EmptyInterceptor,
        IInstrumentableDataRepository
    {
        #region member data

        /// <summary>
        /// Factory shared across sessions for one database; it is null when the factory method
        /// found no instance, and Start then opens nothing.
        /// </summary>
        readonly ISessionFactory _hibernateSessionFactory;

        /// <summary>
        /// Full-text session that every repository call uses; null before Start and after Finish.
        /// </summary>
        ISession _hibernateSession;

        /// <summary>
        /// Plain session opened with this interceptor, kept so GetDirtyEntities can hand it to the
        /// dirty-check listener as the event source.
        /// </summary>
        ISession _session;

        // Used only by FindDirty: when set, all properties of an entity are reported as dirty.
        bool _treatAllEntitiesAsDirty = false;
        #endregion

        #region constructors

        public DataRepositorySession(ISessionFactory hibernateSessionFactory)
        {
            _hibernateSession = null;
            _hibernateSessionFactory = hibernateSessionFactory;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Reads and writes the open session directly, so Start must have run first; Start sets it
        /// to Commit.
        /// </summary>
        public virtual FlushMode FlushMode
        {
            get { return _hibernateSession.FlushMode; }
            set { _hibernateSession.FlushMode = value; }
        }

        /// <summary>
        /// Returns the field as it is, so it gives null rather than throwing when no session is
        /// open, unlike HibernateSession.
        /// </summary>
        public virtual ISession Session
        {
            get { return _hibernateSession; }
        }

        /// <summary>
        /// See: <see cref="_treatAllEntitiesAsDirty"/>
        /// </summary>
        public virtual bool TreatAllEntitiesAsDirty
        {
            get { return _treatAllEntitiesAsDirty; }
            set { _treatAllEntitiesAsDirty = value; }
        }
        #endregion

        /// <summary>
        /// The getter guards against a missing session; the setter swaps the session in without
        /// closing the one it replaces.
        /// </summary>
        public ISession HibernateSession
        {
            get
            {
                if (_hibernateSession == null)
                {
                    throw new DataRepositorySessionNotOpenException();
                }
                return _hibernateSession;
            }
            set
            {
                _hibernateSession = value;
            }
        }

        #region IDataRepository Members

        /// <summary>
        /// Plain NHibernate Get, which returns soft-deleted rows too and gives null when no row has
        /// that ID.
        /// </summary>
        public virtual IEntity GetByID(Type objectType, long id)
        {
            return (IEntity)_hibernateSession.Get(objectType, id);
        }

        public virtual IEntity GetNotDeletedByID(Type objectType, long id)
        {
            CriteriaQuery query = CriteriaQuery.For(objectType)
                                               .AddAnd(NHibernate.Criterion.Restrictions.Eq("ID", id));

            // GetInterfaces also lists interfaces inherited from base classes, so a subclass of a
            // filtered entity is filtered too.
            if (objectType.GetInterfaces().Any(x => x == typeof(IUseDeletionFilter)))
            {
                query.AddAnd(NHibernate.Criterion.Restrictions.Eq("Deleted", false));
            }
          
            // Filtering on ID yields at most one row, and SingleOrDefault turns an empty result
            // into null.
            IEntity entity = Find(query).Cast<IEntity>().SingleOrDefault();

            return entity;
        }


        public virtual IEntity GetDeletedByID(Type objectType, long id)
        {
            CriteriaQuery query = CriteriaQuery.For(objectType)
                                               .AddAnd(NHibernate.Criterion.Restrictions.Eq("ID", id));

            // A type without IUseDeletionFilter gets no Deleted condition, so any row with the ID
            // is returned here too.
            if (objectType.GetInterfaces().Any(x => x == typeof(IUseDeletionFilter)))
            {
                query.AddAnd(NHibernate.Criterion.Restrictions.Eq("Deleted", true));
            }

            IEntity entity = Find(query).Cast<IEntity>().SingleOrDefault();

            return entity;
        }

        /// <summary>
        /// Finds many objects by its IDs
        /// </summary>
        /// <param name="objectType">Entity type</param>
        /// <param name="idCollection">ID collection to fetch</param>
        /// <returns>IList containing all fetched objects</returns>
        public virtual IList GetManyByID(Type objectType, ICollection idCollection)
        {
            // Returns early instead of building an IN restriction with no values.
            if (idCollection.Count == 0)
            {
                return new ArrayList();
            }

            // Copies the IDs into an array for the IN restriction; no Deleted filter is applied
            // here, so soft-deleted rows are included.
            return _hibernateSession.CreateCriteria(objectType)
                                    .Add(new NHibernate.Criterion.InExpression("ID",
                                                                               new ArrayList(idCollection).ToArray())).
                                                                               List(); ;

        }

        /// <summary>
        /// See <see cref="IDataRepository.GetAll"/>.
        /// </summary>
        public virtual IQueryResult GetAll(Type objectType)
        {
            CriteriaQuery query = CriteriaQuery.For(objectType);
            if (objectType.GetInterfaces().Any(x => x == typeof(IUseDeletionFilter)))
            {
                query.AddAnd(NHibernate.Criterion.Restrictions.Eq("Deleted", false));
            }

            return Find(query);
        }

        public virtual System.Collections.IEnumerable GetDeletedAll(Type objectType)
        {
            CriteriaQuery query = CriteriaQuery.For(objectType);
            if (objectType.GetInterfaces().Any(x => x == typeof(IUseDeletionFilter)))
            {
                query.AddAnd(NHibernate.Criterion.Restrictions.Eq("Deleted", true));
            }

            return Find(query);
        }


        /// <summary>
        /// Save returns the generated identifier, which must be a long for this cast to work; it
        /// also fires OnSave, which records the entity as dirty.
        /// </summary>
        public virtual long Add(IEntity entity)
        {
            return (long)_hibernateSession.Save(entity);
        }

        /// <summary>
        /// Hands the session to the query object, which runs itself; there is no open-session check
        /// here.
        /// </summary>
        public virtual IQueryResult Find(IDataQuery query)
        {
            IQueryResult result = query.ExecuteQuery(_hibernateSession);
            return result;
        }


        public virtual object FindUniqueResult(IDataQuery query)
        {
            object uniqueResult = query.ExecuteUniqueResult(_hibernateSession);
            return uniqueResult;
        }

        /// <summary>
        /// Reloads the entity's state from the database, discarding unsaved in-memory changes.
        /// </summary>
        public virtual void Revert(IEntity entity)
        {
            _hibernateSession.Refresh(entity);
        }


        public virtual void Delete(IEntity entity)
        {
            // Soft delete: the row stays and the changed flag is written at the next flush, where
            // OnFlushDirty records it.
            if (entity is IUseDeletionFilter)
            {
                IUseDeletionFilter deletableEntity = entity as IUseDeletionFilter;
                deletableEntity.Deleted = true;
                deletableEntity.ProcessUniqueElements();
                if (entity is IInstrumentableEntity) (entity as IInstrumentableEntity).MarkDeleted();
            }
            else
            {
                // The session calls OnDelete during this delete, which adds the entity to the
                // deleted set; MarkDeletedEntities then marks every entity gathered so far and
                // empties the set.
                _hibernateSession.Delete(entity);
                MarkDeletedEntities();
            }
        }
        #endregion

        #region IUnitOfWork Members

        public void ClearFirstLevelCache()
        {
            // Detaches every loaded entity, so changes not yet flushed are lost.
            _hibernateSession.Clear();
        }


        public virtual Renridor.ServiceDesk.Infrastructure.DataAccess.ITransaction BeginTransaction()
        {
            NHibernate.ITransaction transaction = _hibernateSession.BeginTransaction();
            // The wrapper's constructor clears the tracking sets, so only changes made inside this
            // transaction are reported at commit.
            return new Transaction(transaction, this);
        }

        public virtual void Start()
        {
            if (_hibernateSessionFactory != null)
            {
                // The interceptor must be attached when the session opens for any callback to
                // reach this object; with Commit flush mode, changes are written at commit or on
                // an explicit flush.
                _session = _hibernateSessionFactory.WithOptions().Interceptor(this).OpenSession();
                _hibernateSession = NHibernate.Search.Search.CreateFullTextSession(_session);
                _hibernateSession.FlushMode = FlushMode.Commit;

                // The event object is session-scoped and fires its startup work only on its first
                // call.
                IoC.Container.Resolve<DataRepositorySessionEvent>().FireNewInstanceSessionStarted();
            }
        }

        public virtual void Restart()
        {
            Finish();
            Start();
        }

        public virtual void Finish()
        {
            // A second call does nothing; afterwards HibernateSession throws
            // DataRepositorySessionNotOpenException.
            if (_hibernateSession != null)
            {
                _hibernateSession.Close();
                _hibernateSession = null;
            }
        }
        #endregion

        #region interceptor methods

        /// <summary>
        /// Stamps every property whose type is ModifiedTimeType with the current time. For example,
        /// with types [String, ModifiedTimeType], currentState[1] becomes the current time and the
        /// method returns true, which tells NHibernate the state array was changed. Types are
        /// matched by their Name string.
        /// </summary>
        public override bool OnFlushDirty(
            object entity,
            object id,
            object[] currentState,
            object[] previousState,
            string[] propertyNames,
            NHibernate.Type.IType[] types)
        {
            AddEntityToDirtyList(entity as IEntity);

            DateTime dt = IoC.Container.Resolve<IDateTimeProvider>().CurrentTime;
            bool modified = false;
            for (int i = 0; i < types.Length; i++)
            {
                if (types[i].Name == typeof(ModifiedTimeType).Name)
                {
                    modified = true;
                    currentState[i] = dt;
                }
            }

            return modified;

        }

        public override bool OnSave(object entity, object id, object[] state, string[] propertyNames, NHibernate.Type.IType[] types)
        {
            AddEntityToDirtyList(entity as IEntity);
            // False tells NHibernate the state was left unchanged.
            return false;
        }

        public override void OnDelete(object entity, object id, object[] state, string[] propertyNames, NHibernate.Type.IType[] types)
        {
            AddEntityToDeletedList(entity as IEntity);
            AddEntityToDirtyList(entity as IEntity);
        }

        /// <summary>
        /// <see cref="_treatAllEntitiesAsDirty"/>
        /// </summary>
        public override int[] FindDirty(
                object entity,
                object id,
                object[] currentState,
                object[] previousState,
                string[] propertyNames,
                NHibernate.Type.IType[] types)
        {
            // Returning every index marks all properties dirty, e.g. three properties give [0, 1,
            // 2]; null leaves the dirty check to NHibernate.
            if (_treatAllEntitiesAsDirty)
            {
                int[] lengthArray=new int[propertyNames.Length];

                for (int counter=0; counter < lengthArray.Length; counter++)
                {
                    lengthArray[counter] = counter;
                }

                return lengthArray;
            }
            else return null;
        }
        
        /// <summary>
        /// Creates entities through the IoC container instead of letting
        /// NHibernate call the constructor, and sets their identifier.
        /// </summary>
        /// <param name="clazz">Class of the object</param>
        /// <param name="id">Object id</param>
        public override object Instantiate(string clazz, object id)
        {
            // Resolves the mapped class from the entity name, builds it through the container so
            // its dependencies are injected, then sets the ID through the class metadata.
            Type type = _hibernateSession.GetSessionImplementation().Factory.
                GetEntityPersister(clazz).MappedClass;
            object entity = IoC.Container.Resolve(type);
            IClassMetadata metadata = _hibernateSessionFactory.GetClassMetadata(type);

            metadata.SetIdentifier(entity, id);
            return entity;
        }

        #endregion

        #region instrumentation methods
       
        public virtual void StartTrackingDirtyEntities()
        {
            _dirtyEntitySet.Clear();
            _deletedEntitySet.Clear();
        }

        public virtual ISet<IEntity> GetDirtyEntities()
        {
            // The default dirty-check listener walks the plain session's entities and runs the
            // flush-time interceptor callbacks such as OnFlushDirty, filling the set; the live set
            // is returned, not a copy.
            new DefaultDirtyCheckEventListener().OnDirtyCheck(new DirtyCheckEvent(_session as IEventSource));
            return _dirtyEntitySet;
        }
        #endregion

        
        #region privates
        private void AddEntityToDirtyList(IEntity entity)
        {
            _dirtyEntitySet.Add(entity);
        }

        private void AddEntityToDeletedList(IEntity entity)
        {
            _deletedEntitySet.Add(entity);
        }
        
        private void MarkDeletedEntities()
        {
            foreach (IEntity entity in _deletedEntitySet)
            {
                if (entity is IInstrumentableEntity) (entity as IInstrumentableEntity).MarkDeleted();
            }
            _deletedEntitySet.Clear();
        }

        /// <summary>
        /// Hash sets hold each entity once, by the entity's own equality, however many callbacks
        /// report it.
        /// </summary>
        private readonly ISet<IEntity> _dirtyEntitySet = new HashSet<IEntity>();
        private readonly ISet<IEntity> _deletedEntitySet = new HashSet<IEntity>();

        #endregion

    }
}
