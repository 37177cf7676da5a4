/*
 * Supplies the SQL upgrade scripts for the DatabaseUpgradeScriptsCollection base, each paired with
 * a database version and read from resources embedded in the assembly that defines
 * HelpdeskDatabaseVersion.
 */
using System;
using System.Collections.Generic;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Resources;
using Renridor.ServiceDesk.InstallLibrary;

namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    /// <summary>
    /// Registered as a singleton, yet the scripts are read again on every GetUpgradeScripts call.
    /// </summary>
    [Component(Scope = ObjectScope.Singleton)]
    public class MsSqlUpgradeScriptCollection : DatabaseUpgradeScriptsCollection
    {
        protected override DatabaseUpgradeScript[] GetUpgradeScripts()
        {
            return new List<DatabaseUpgradeScript>
            {
                new DatabaseUpgradeScript(new HelpdeskDatabaseVersion("5.0.10.0"), EmbeddedResourceLoader.LoadFile("Renridor.ServiceDesk.WebUserInterface.Instancing.DatabaseScripts.UpgradeScripts.DatabaseUpdate_5.0.11.0.sql", typeof(HelpdeskDatabaseVersion).Assembly)),
                new DatabaseUpgradeScript(new HelpdeskDatabaseVersion("5.0.11.0"), EmbeddedResourceLoader.LoadFile("Renridor.ServiceDesk.WebUserInterface.Instancing.DatabaseScripts.UpgradeScripts.DatabaseUpdate_5.0.12.0.sql", typeof(HelpdeskDatabaseVersion).Assembly)),
                new DatabaseUpgradeScript(new HelpdeskDatabaseVersion("5.0.12.0"), EmbeddedResourceLoader.LoadFile("Renridor.ServiceDesk.WebUserInterface.Instancing.DatabaseScripts.UpgradeScripts.DatabaseUpdate_5.0.13.0.sql", typeof(HelpdeskDatabaseVersion).Assembly)),
                new DatabaseUpgradeScript(new HelpdeskDatabaseVersion("5.0.13.0"), EmbeddedResourceLoader.LoadFile("Renridor.ServiceDesk.WebUserInterface.Instancing.DatabaseScripts.UpgradeScripts.DatabaseUpdate_5.0.14.0.sql", typeof(HelpdeskDatabaseVersion).Assembly))
            }.ToArray();
        }
    }

    /// <summary>
    /// An immutable pair of a version and its SQL text. Both values are fixed in the constructor
    /// and exposed read-only.
    /// </summary>
    public class DatabaseUpgradeScript
    {
        private HelpdeskDatabaseVersion _version;
        private string _script;

        public DatabaseUpgradeScript(HelpdeskDatabaseVersion version, string script)
        {
            _version = version;
            _script = script;
        }

        public HelpdeskDatabaseVersion Version { get { return _version; } }

        public string Script { get { return _script; } }
    }
}
