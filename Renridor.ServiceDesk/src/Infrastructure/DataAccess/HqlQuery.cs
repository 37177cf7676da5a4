/*
 * Holds an HQL string and its named parameters and turns them into an NHibernate IQuery on each
 * run. The query is made through the virtual Create, which SqlQuery overrides to build a native
 * SQL query.
 */
using NHibernate;

namespace Renridor.ServiceDesk.Infrastructure.DataAccess
{
    /// <summary>
    /// HQL query; the parameters are given as name, value, name, value, ...
    /// </summary>
    public class HqlQuery : IDataQuery
    {
        readonly string _query;
        readonly object[] _nameValuePairs;

        public HqlQuery(string hql, params object[] nameValuePairs)
        {
            _query = hql;
            _nameValuePairs = nameValuePairs;
        }

        public IQueryResult ExecuteQuery(ISession session)
        {
            return new QueryResult(CreateQuery(session).List());
        }

        public object ExecuteUniqueResult(ISession session)
        {
            return CreateQuery(session).UniqueResult();
        }

        protected virtual IQuery Create(ISession session, string query)
        {
            return session.CreateQuery(query);
        }

        IQuery CreateQuery(ISession session)
        {
            IQuery query = Create(session, _query);
            // Pairs are read two at a time: ("id", 5, "name", "x") sets id to 5 and name to "x".
            // An odd count throws at the missing value, and a non-string name throws on the cast.
            for (int i = 0; i < _nameValuePairs.Length; i += 2)
            {
                query.SetParameter((string)_nameValuePairs[i], _nameValuePairs[i + 1]);
            }
            return query;
        }
    }
}
