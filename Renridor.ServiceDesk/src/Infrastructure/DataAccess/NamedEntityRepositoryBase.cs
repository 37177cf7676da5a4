/*
 * Adds lookup by a name property to RepositoryBase, with the property name given by the subclass.
 */
using System;
using NHibernate.Criterion;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.Infrastructure.DataAccess
{
    /// <summary>
    /// Repository of entities found by a unique name property.
    /// </summary>
    [Serializable]
    public abstract class NamedEntityRepositoryBase<T> : RepositoryBase<T> where T : IEntity
    {
        readonly string _nameProperty;

        protected NamedEntityRepositoryBase(IDataRepository dataRepository, Type entityClass, string nameProperty)
            : base(dataRepository, entityClass)
        {
            _nameProperty = nameProperty;
        }

        /// <summary>
        /// Runs an equality criteria query on the entity class; no match gives null, and more than
        /// one match makes NHibernate throw.
        /// </summary>
        public virtual T GetByName(string name)
        {
            return (T)DataRepository.FindUniqueResult(CriteriaQuery.For(_entityClass).AddAnd(Restrictions.Eq(_nameProperty, name)));
        }
    }
}
