// Stand-in for NHibernate.Search, not served: only the members Renridor.ServiceDesk.DataAccess calls.
using NHibernate;

namespace NHibernate.Search
{
    public static class Search
    {
        /// <summary>
        /// No full-text query is made through the session, so the session itself serves; the
        /// index is kept by <see cref="Event.FullTextIndexEventListener"/>.
        /// </summary>
        public static ISession CreateFullTextSession(ISession session)
        {
            return session;
        }
    }
}

namespace NHibernate.Search.Store
{
    /// <summary>
    /// Names the file-system index store (hibernate.search.default.directory_provider): the index
    /// of each entity is kept in a folder under hibernate.search.default.indexBase.
    /// </summary>
    public class FSDirectoryProvider
    {
    }
}
