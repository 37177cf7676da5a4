using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using NHibernate;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// Repository of soft-deleted entities listed by the query variables of a request URI.
    /// Subclasses turn the variables they know into conditions; "maxresults" limits a list that
    /// is not also filtered by "category" (the representations apply both together).
    /// </summary>
    [Serializable]
    public abstract class FilteredRepository<T> : RepositoryBase<T> where T : IEntity
    {
        protected FilteredRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        /// <summary>
        /// The entities whose Deleted flag is as given, that meet every condition, newest change
        /// first. Conditions are HQL on alias "e" with their parameters as name, value pairs.
        /// </summary>
        protected IQueryResult Find(bool deleted, NameValueCollection filter, IList<string> conditions, IList<object> parameters)
        {
            string hql = "from " + _entityClass.Name + " e where " + DeletedProperty + " = :deleted";
            foreach (string condition in conditions)
            {
                hql += " and (" + condition + ")";
            }
            hql += " order by " + OrderBy;
            List<object> pairs = new List<object> { "deleted", deleted };
            pairs.AddRange(parameters);

            int maxResults = 0;
            if (filter != null && string.IsNullOrEmpty(filter.Get("category")))
            {
                int.TryParse(filter.Get("maxresults"), out maxResults);
            }
            return DataRepository.Find(new LimitedHqlQuery(hql, maxResults, pairs.ToArray()));
        }

        /// <summary>
        /// The flag a list of deleted or not deleted entities is chosen by.
        /// </summary>
        protected virtual string DeletedProperty
        {
            get { return "e.Deleted"; }
        }

        /// <summary>
        /// The order of the lists, newest first.
        /// </summary>
        protected virtual string OrderBy
        {
            get { return "e.ID desc"; }
        }

        protected IQueryResult Find(bool deleted, NameValueCollection filter)
        {
            return Find(deleted, filter, new string[0], new object[0]);
        }

        /// <summary>
        /// Adds "(property = :p0 or property = :p1 ...)" for the given IDs; no IDs match nothing.
        /// </summary>
        protected static void AddIdsCondition(string property, long[] ids, IList<string> conditions, IList<object> parameters)
        {
            List<string> parts = new List<string>();
            foreach (long id in ids)
            {
                string name = "p" + parameters.Count / 2;
                parts.Add(property + " = :" + name);
                parameters.Add(name);
                parameters.Add(id);
            }
            conditions.Add(parts.Count == 0 ? "1 = 0" : string.Join(" or ", parts.ToArray()));
        }

        /// <summary>
        /// Adds "property = :pN" when the filter holds the variable as a number.
        /// </summary>
        protected static void AddFilterCondition(NameValueCollection filter, string variable, string property, IList<string> conditions, IList<object> parameters)
        {
            long id;
            if (filter != null && long.TryParse(filter.Get(variable), out id))
            {
                AddIdsCondition(property, new long[] { id }, conditions, parameters);
            }
        }

        protected static System.Collections.IList ToList(System.Collections.IEnumerable items)
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            foreach (object item in items) list.Add(item);
            return list;
        }

        class LimitedHqlQuery : HqlQuery
        {
            readonly int _maxResults;

            public LimitedHqlQuery(string hql, int maxResults, params object[] nameValuePairs) : base(hql, nameValuePairs)
            {
                _maxResults = maxResults;
            }

            protected override IQuery Create(ISession session, string query)
            {
                IQuery result = base.Create(session, query);
                if (_maxResults > 0) result.SetMaxResults(_maxResults);
                return result;
            }
        }
    }
}
