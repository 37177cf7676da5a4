/*
 * Collects criteria for one mapped entity type and runs them through an NHibernate session. For
 * creates the query, and AddAnd appends a criterion and returns the same object so calls chain.
 * Each Execute method builds a new ICriteria from the stored list, so one query object can run
 * many times or on different sessions.
 */
using System;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Criterion;

namespace Renridor.ServiceDesk.Infrastructure.DataAccess
{
    /// <summary>
    /// Criteria query on one entity type; the added criteria are joined with AND.
    /// </summary>
    public class CriteriaQuery : IDataQuery
    {
        readonly Type _type;
        readonly List<ICriterion> _criteria = new List<ICriterion>();

        /// <summary>
        /// Private, so queries are made only through For.
        /// </summary>
        CriteriaQuery(Type type)
        {
            _type = type;
        }

        public static CriteriaQuery For(Type type)
        {
            return new CriteriaQuery(type);
        }

        public CriteriaQuery AddAnd(ICriterion criterion)
        {
            _criteria.Add(criterion);
            return this;
        }

        public IQueryResult ExecuteQuery(ISession session)
        {
            return new QueryResult(CreateCriteria(session).List());
        }

        public object ExecuteUniqueResult(ISession session)
        {
            return CreateCriteria(session).UniqueResult();
        }

        ICriteria CreateCriteria(ISession session)
        {
            ICriteria criteria = session.CreateCriteria(_type);
            foreach (ICriterion criterion in _criteria)
            {
                criteria.Add(criterion);
            }
            return criteria;
        }
    }
}
