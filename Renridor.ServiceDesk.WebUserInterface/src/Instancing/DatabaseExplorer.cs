/*
 * Sets out the operations the instancing code needs from a database engine, and each engine's
 * subclass supplies servers, connection strings, connections, commands, parameters and existence
 * checks. Only ExecuteScript has a body here. The string overload opens a connection of its own,
 * runs the script through the other overload and disposes of the connection afterwards. The
 * connection overload, which subclasses may override, runs the whole script as one non-query
 * command on a connection the caller has already opened and still owns.
 */
using System.Data;

namespace Renridor.ServiceDesk.Infrastructure.DataAccess
{
    /// <summary>
    /// Finds database servers and help-desk databases, creates databases and runs scripts on them.
    /// </summary>
    public abstract class DatabaseExplorer
    {
        public abstract string[] EnumerateServers();

        public abstract string[] EnumerateDatabases(string server);

        public abstract string ConnectionString(string server, string database);

        public abstract IDbConnection GetConnection(string connectionString);

        public abstract IDbCommand GetSqlCommand(string sql, IDbConnection connection);

        /// <summary>
        /// The parameter placeholders of the given names, separated by commas.
        /// </summary>
        public abstract string NamedParameterList(params string[] names);

        public abstract IDbDataParameter CreateSqlParameter(string name, DbType type, object value);

        public abstract bool DatabaseExists(string server, string database);

        public abstract void CreateDatabase(string server, string database);

        public abstract bool TableExists(string table, IDbConnection connection);

        public void ExecuteScript(string script, string connectionString)
        {
            using (IDbConnection connection = GetConnection(connectionString))
            {
                connection.Open();
                ExecuteScript(script, connection);
            }
        }

        public virtual void ExecuteScript(string script, IDbConnection connection)
        {
            using (IDbCommand command = GetSqlCommand(script, connection))
                command.ExecuteNonQuery();
        }
    }
}
