/*
 * Reads the PostgreSQL connection settings once, when the singleton is built, and exposes them as
 * read-only properties. A setting missing from appSettings falls back to a default host, port,
 * user or password.
 */
using System;
using System.Configuration;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    /// <summary>
    /// The PostgreSQL server of the instances, from the Postgres* application settings of Web.config.
    /// </summary>
    [Component(Scope = ObjectScope.Singleton)]
    public class PostgresServerInfoProvider : IPostgresServerInfoProvider
    {
        public PostgresServerInfoProvider()
        {
            // The flag is true only when the setting equals true, ignoring case; a missing setting
            // compares as null and gives false.
            PostgresServerEnabled = String.Compare(ConfigurationManager.AppSettings["PostgresServerEnabled"], "true", true) == 0;
            Server = ConfigurationManager.AppSettings["PostgresServer"] ?? "127.0.0.1";
            // A PostgresPort value that is not an integer makes Int32.Parse throw, so the provider
            // cannot be built.
            Port = Int32.Parse(ConfigurationManager.AppSettings["PostgresPort"] ?? "5432");
            User = ConfigurationManager.AppSettings["PostgresUser"] ?? "postgres";
            Password = ConfigurationManager.AppSettings["PostgresPassword"] ?? String.Empty;
        }

        public bool PostgresServerEnabled { get; private set; }

        public string Server { get; private set; }

        public int Port { get; private set; }

        public string User { get; private set; }

        public string Password { get; private set; }
    }
}
