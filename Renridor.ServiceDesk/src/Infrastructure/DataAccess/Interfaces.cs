using System;

namespace Renridor.ServiceDesk.Infrastructure.DataAccess
{
    /// <summary>
    /// Marks a database dialect whose string comparisons are case sensitive.
    /// </summary>
    public interface ICaseSensitiveDatabaseDialect
    {
    }

    public interface IPostgresServerInfoProvider
    {
        bool PostgresServerEnabled { get; }
    }

    /// <summary>
    /// The help-desk instance the current request belongs to.
    /// </summary>
    public interface IGatherInstanceInfo
    {
        string DatabaseName { get; }
        string DataFolder { get; }
        string ConnectionString { get; }
    }

    /// <summary>
    /// Imports the language files of an instance into its database.
    /// </summary>
    public interface IRequestLanguageImport
    {
        void ImportIfNeeded(string instanceLanguageDataDirectory);
    }

    /// <summary>
    /// Thrown when the request URL names no help-desk instance.
    /// </summary>
    public class NoInstanceAssociatedWithUrl : Exception
    {
    }
}
