/*
 * Typed wrapper over IDataRepository for one entity class, forwarding ID lookups and list-all with
 * the stored type and casting the results to T.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.Infrastructure.DataAccess
{
    [Serializable]
    public abstract class RepositoryBase<T> where T : IEntity
    {
        readonly IDataRepository _dataRepository;
        protected readonly Type _entityClass;

        protected RepositoryBase(IDataRepository dataRepository)
            : this(dataRepository, typeof(T))
        {
        }

        /// <summary>
        /// entityClass may differ from typeof(T), for example a mapped subclass; the casts in the
        /// getters throw if the loaded entity is not a T.
        /// </summary>
        protected RepositoryBase(IDataRepository dataRepository, Type entityClass)
        {
            _dataRepository = dataRepository;
            _entityClass = entityClass;
        }

        public virtual IDataRepository DataRepository
        {
            get { return _dataRepository; }
        }

        public virtual T GetByID(long id)
        {
            return (T)DataRepository.GetByID(_entityClass, id);
        }

        public virtual T GetNotDeletedByID(long id)
        {
            return (T)DataRepository.GetNotDeletedByID(_entityClass, id);
        }

        public virtual T GetDeletedByID(long id)
        {
            return (T)DataRepository.GetDeletedByID(_entityClass, id);
        }

        /// <summary>
        /// Copies the untyped result into a QueryResult&lt;T&gt;, casting each item, so a single
        /// item of another type makes the call throw.
        /// </summary>
        public virtual QueryResult<T> GetAll()
        {
            return new QueryResult<T>(DataRepository.GetAll(_entityClass));
        }
    }
}
