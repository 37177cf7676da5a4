/*
 * Holds a fixed set of database upgrade scripts and finds the one that matches a given version.
 * The set is filled once, at construction, from the subclass's GetUpgradeScripts. The PostgreSQL
 * collection supplies no scripts, so its lookups return null.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    using System.Collections.Generic;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
    using Renridor.ServiceDesk.InstallLibrary;

    public abstract class DatabaseUpgradeScriptsCollection
    {
        DatabaseUpgradeScript[] _scripts;

        protected abstract DatabaseUpgradeScript[] GetUpgradeScripts();

        protected DatabaseUpgradeScriptsCollection()
        {
            // The override runs from the base constructor, before the derived constructor body, so
            // it must not rely on fields the subclass sets there.
            this._scripts = this.GetUpgradeScripts();
        }

        public DatabaseUpgradeScript FindByVersion(HelpdeskDatabaseVersion version)
        {
            foreach (var script in this._scripts)
            {
                if (script.Version.CompareTo(version) == 0)
                {
                    return script;
                }
            }
            return null;
        }
    }

     [Component(Scope = ObjectScope.Prototype)]
    public class PostgresUpgradeScriptCollection : DatabaseUpgradeScriptsCollection
    {
        protected override DatabaseUpgradeScript[] GetUpgradeScripts()
        {
            List<DatabaseUpgradeScript> scripts = new List<DatabaseUpgradeScript>();

            return scripts.ToArray();
        }
    }
}
