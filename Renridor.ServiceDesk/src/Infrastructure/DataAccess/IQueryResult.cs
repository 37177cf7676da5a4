using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Renridor.ServiceDesk.Infrastructure.DataAccess
{
    public interface IQueryResult : IEnumerable
    {
        int Count { get; }

        IEnumerable GetItems();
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

        public IEnumerable GetItems()
        {
            return _list;
        }
    }

    /// <summary>
    /// Query result of one entity type, which callers read both as a list and as typed entities.
    /// </summary>
    public class QueryResult<T> : List<T>, IQueryResult
    {
        public QueryResult(IEnumerable items)
            : base(items.Cast<T>())
        {
        }

        public IEnumerable<T> GetItems()
        {
            return this;
        }

        IEnumerable IQueryResult.GetItems()
        {
            return this;
        }
    }
}
