using NHibernate.Dialect;
using Renridor.ServiceDesk.Infrastructure.DataAccess;

namespace Renridor.ServiceDesk.DataAccess
{
    /// <summary>
    /// Extends PostgreSQL dialect and marks it as case sensitive
    /// </summary>
    public class PostgresDatabaseDialect : PostgreSQL82Dialect, ICaseSensitiveDatabaseDialect
    {
        #region constructors

        #region member: PostgresDatabaseDialect

        /// <summary>
        /// Adds no behaviour of its own; the ICaseSensitiveDatabaseDialect marker is what callers
        /// test for when this dialect is configured.
        /// </summary>
        public PostgresDatabaseDialect()
            : base()
        {
        }

        #endregion

        #endregion
    }
}
