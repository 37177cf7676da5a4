/*
 * Creates the service desk's SQL Server database objects on a given connection by running two SQL
 * scripts embedded in this assembly as manifest resources, through a single shared instance.
 */
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    [Component(Scope = ObjectScope.Singleton)]
    public class MsSqlDatabaseCreationScripts : DatabaseCreationScripts
    {
        public MsSqlDatabaseCreationScripts(MsSqlDatabaseExplorer databaseExplorer)
            : base(databaseExplorer)
        {
        }

        /// <summary>
        /// The scripts run in the order shown: object creation first, then initialization, both on
        /// the same connection string.
        /// </summary>
        public override void Execute(string connectionString)
        {
            LoadEmbeddedResourceAndExecuteDatabaseScript(
                "Renridor.ServiceDesk.WebUserInterface.Instancing.DatabaseScripts.RenridorServiceDesk_Database_CreateObjects.sql",
                connectionString);
            LoadEmbeddedResourceAndExecuteDatabaseScript("Renridor.ServiceDesk.WebUserInterface.Instancing.DatabaseScripts.RenridorServiceDesk_Database_Initialize.sql", connectionString);
        }
    }
}
