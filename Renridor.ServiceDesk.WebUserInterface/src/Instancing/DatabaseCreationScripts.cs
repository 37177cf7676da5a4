/*
 * Base class for database setup steps. A subclass implements Execute for a connection string and
 * calls the helper, which loads a named embedded resource and runs it through the DatabaseExplorer
 * passed in at construction.
 */
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.Resources;

namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    public abstract class DatabaseCreationScripts
    {
        readonly DatabaseExplorer _databaseExplorer;

        public abstract void Execute(string connectionString);

        protected DatabaseCreationScripts(DatabaseExplorer databaseExplorer)
        {
            _databaseExplorer = databaseExplorer;
        }

        protected void LoadEmbeddedResourceAndExecuteDatabaseScript(string file, string connectionString)
        {
            // GetType() returns the runtime subclass, so the script must be embedded in the
            // assembly that declares the concrete subclass.
            _databaseExplorer.ExecuteScript(EmbeddedResourceLoader.LoadFile(file, GetType().Assembly), connectionString);
        }
    }
}
