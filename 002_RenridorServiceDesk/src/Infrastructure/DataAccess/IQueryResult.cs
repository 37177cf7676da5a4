using System.Collections;

namespace Renridor.ServiceDesk.Infrastructure.DataAccess
{
    public interface IQueryResult : IEnumerable
    {
        int Count { get; }
    }

    /// <summary>
    /// Query result over the list NHibernate returned.
    /// </summary>
    public class QueryResult : IQueryResult
    {
        readonly IList _list;

        public QueryResult(IList list)
        {
            _list = list;
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}
