/*
 * Creates the PostgreSQL schema for a new instance by running three embedded SQL scripts against
 * the given connection string: object creation, then full-text search indexing, then
 * initialization.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    using Renridor.ServiceDesk.Infrastructure.Core;
    using Renridor.ServiceDesk.Infrastructure.DataAccess;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

    [Component(Scope = ObjectScope.Prototype)]
    public class PostgresDatabaseCreationScripts : DatabaseCreationScripts
    {
        public PostgresDatabaseCreationScripts(PostgresDatabaseExplorer databaseExplorer) : base(databaseExplorer)
        { }

        public override void Execute(string connectionString)
        {
            #region Scripts order

                // These strings are manifest resource names, so renaming or moving a script file
                // or its folder means updating them here. The calls run one after another, in this
                // order.
                LoadEmbeddedResourceAndExecuteDatabaseScript("Renridor.ServiceDesk.WebUserInterface.Instancing.DatabaseScripts.JalroRio_Database_CreateObjects_PostgreSQL.sql", connectionString);

                LoadEmbeddedResourceAndExecuteDatabaseScript("Renridor.ServiceDesk.WebUserInterface.Instancing.DatabaseScripts.JalroRio_Database_FullTextSearchIndexing_PostgreSQL.sql", connectionString);

                LoadEmbeddedResourceAndExecuteDatabaseScript("Renridor.ServiceDesk.WebUserInterface.Instancing.DatabaseScripts.JalroRio_Database_Initialize_PostgreSQL.sql", connectionString);
            #endregion
        }
    }
}
