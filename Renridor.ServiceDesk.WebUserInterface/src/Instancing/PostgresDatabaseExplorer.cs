/*
 * Implements the DatabaseExplorer operations for PostgreSQL through Npgsql, taking the host, port,
 * user and password from the injected PostgresServerInfoProvider. The configured host is the only
 * server listed. Listing databases, checking that one exists and creating one each connect to the
 * postgres database with a connection of their own, while TableExists uses the caller's
 * connection. Scripts run through the base ExecuteScript as a single command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Instancing;

namespace Renridor.ServiceDesk.Infrastructure.DataAccess
{
    /// <summary>
    /// The PostgreSQL server of the configuration (PostgresServerInfoProvider) is the only server.
    /// </summary>
    [Component(Scope = ObjectScope.Singleton)]
    public class PostgresDatabaseExplorer : DatabaseExplorer
    {
        private readonly PostgresServerInfoProvider _serverInfo;

        public PostgresDatabaseExplorer(PostgresServerInfoProvider serverInfo)
        {
            _serverInfo = serverInfo;
        }

        public override string[] EnumerateServers()
        {
            // Only the host is returned, without the port; ConnectionString adds the port back
            // from the same settings.
            return new[] { _serverInfo.Server };
        }

        public override string[] EnumerateDatabases(string server)
        {
            var databases = new List<string>();
            using (var connection = GetConnection(ConnectionString(server, "postgres")))
            {
                connection.Open();
                // Template databases such as template0 and template1 are left out of the list.
                using (var command = GetSqlCommand("SELECT datname FROM pg_database WHERE datistemplate = false", connection))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        databases.Add(reader.GetString(0));
                }
            }
            return databases.ToArray();
        }

        public override string ConnectionString(string server, string database)
        {
            // The builder composes the connection string, so it handles a value that holds
            // characters such as ; or = itself.
            var builder = new NpgsqlConnectionStringBuilder();
            builder.Host = server;
            builder.Port = _serverInfo.Port;
            builder.Username = _serverInfo.User;
            builder.Password = _serverInfo.Password;
            builder.Database = database;
            return builder.ConnectionString;
        }

        public override IDbConnection GetConnection(string connectionString)
        {
            return new NpgsqlConnection(connectionString);
        }

        public override IDbCommand GetSqlCommand(string sql, IDbConnection connection)
        {
            return new NpgsqlCommand(sql, (NpgsqlConnection)connection);
        }

        public override string NamedParameterList(params string[] names)
        {
            // Parameters are written with a colon prefix, so the names a and b give ":a, :b"; with
            // no names the result is a lone ":".
            return ":" + String.Join(", :", names);
        }

        public override IDbDataParameter CreateSqlParameter(string name, DbType type, object value)
        {
            return new NpgsqlParameter(name, type) { Value = value };
        }

        public override bool DatabaseExists(string server, string database)
        {
            using (var connection = GetConnection(ConnectionString(server, "postgres")))
            {
                connection.Open();
                using (var command = GetSqlCommand("SELECT COUNT(*) FROM pg_database WHERE datname = :name", connection))
                {
                    command.Parameters.Add(CreateSqlParameter("name", DbType.String, database));
                    // PostgreSQL's COUNT(*) is a bigint, which is why Convert.ToInt64 is used
                    // here, where the SQL Server explorer uses ToInt32.
                    return Convert.ToInt64(command.ExecuteScalar()) > 0;
                }
            }
        }

        public override void CreateDatabase(string server, string database)
        {
            // A database name can't be a parameter: it is written as a quoted identifier.
            using (var connection = GetConnection(ConnectionString(server, "postgres")))
            {
                connection.Open();
                // Each double quote in the name is doubled, so a"b becomes "a""b". Copying
                // template0 allows ENCODING 'UTF8' even when template1 has another encoding, which
                // PostgreSQL refuses when it copies template1.
                ExecuteScript("CREATE DATABASE \"" + database.Replace("\"", "\"\"") + "\" ENCODING 'UTF8' TEMPLATE template0", connection);
            }
        }

        public override bool TableExists(string table, IDbConnection connection)
        {
            // Unquoted names are folded to lower case by PostgreSQL.
            using (var command = GetSqlCommand("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = current_schema() AND table_name = lower(:name)", connection))
            {
                command.Parameters.Add(CreateSqlParameter("name", DbType.String, table));
                return Convert.ToInt64(command.ExecuteScalar()) > 0;
            }
        }
    }
}
