/*
 * Query run on an NHibernate session for a list or a single result.
 */
using NHibernate;

namespace Renridor.ServiceDesk.Infrastructure.DataAccess
{
    public interface IDataQuery
    {
        IQueryResult ExecuteQuery(ISession session);
        object ExecuteUniqueResult(ISession session);
    }
}
