using NHibernate;

namespace Renridor.ServiceDesk.Infrastructure.DataAccess
{
    /// <summary>
    /// Native SQL query; the parameters are given as name, value, name, value, ...
    /// </summary>
    public class SqlQuery : HqlQuery
    {
        public SqlQuery(string sql, params object[] nameValuePairs)
            : base(sql, nameValuePairs)
        {
        }

        protected override IQuery Create(ISession session, string query)
        {
            return session.CreateSQLQuery(query);
        }
    }
}
