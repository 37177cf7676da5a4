/*
 * Binds the shared HelpDeskInstanceManager logic to Postgres by handing it that provider's
 * database explorer, creation scripts and upgrade scripts, adding no behavior of its own.
 */
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    /// <summary>
    /// The Component attribute marks this class with singleton scope.
    /// </summary>
    [Component(Scope = ObjectScope.Singleton)]
    public class PostgresHelpdeskInstanceManager : HelpDeskInstanceManager
    {
        /// <summary>
        /// The three Postgres dependencies are forwarded unchanged to the base constructor.
        /// </summary>
        public PostgresHelpdeskInstanceManager(PostgresDatabaseExplorer databaseExplorer, PostgresDatabaseCreationScripts databaseCreationScritps, PostgresUpgradeScriptCollection upgradeScripts)
            : base(databaseExplorer, databaseCreationScritps, upgradeScripts)
        {
        }
    }
}
