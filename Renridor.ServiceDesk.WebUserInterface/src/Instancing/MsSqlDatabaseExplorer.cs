/*
 * Implements the DatabaseExplorer operations for SQL Server with Windows integrated security.
 * Servers come from the instance names the local registry lists. Listing databases, checking that
 * one exists and creating one each open a connection of their own to master and close it on
 * return, while TableExists uses a connection the caller passes in. ExecuteScript splits a script
 * at GO lines, so that each batch goes through the base class's single-command ExecuteScript.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.Infrastructure.DataAccess
{
    /// <summary>
    /// The SQL Server instances installed on this machine, reached with Windows authentication.
    /// </summary>
    [Component(Scope = ObjectScope.Singleton)]
    public class MsSqlDatabaseExplorer : DatabaseExplorer
    {
        public override string[] EnumerateServers()
        {
            var servers = new List<string>();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server"))
            {
                // When the SQL Server key is absent, or its InstalledInstances value is not a
                // string array, no server is added and an empty array is returned.
                var instances = key == null ? null : key.GetValue("InstalledInstances") as string[];
                if (instances != null)
                {
                    // The default instance, matched regardless of case, is addressed as (local),
                    // and a named instance such as SQLEXPRESS becomes (local)\SQLEXPRESS.
                    foreach (string instance in instances)
                        servers.Add(String.Compare(instance, "MSSQLSERVER", true) == 0 ? "(local)" : "(local)\\" + instance);
                }
            }
            return servers.ToArray();
        }

        public override string[] EnumerateDatabases(string server)
        {
            var databases = new List<string>();
            using (var connection = GetConnection(ConnectionString(server, "master")))
            {
                connection.Open();
                using (var command = GetSqlCommand("SELECT name FROM sys.databases", connection))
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
            return String.Format("data source={0};Integrated Security=SSPI;database={1};", server, database);
        }

        public override IDbConnection GetConnection(string connectionString)
        {
            return new SqlConnection(connectionString);
        }

        public override IDbCommand GetSqlCommand(string sql, IDbConnection connection)
        {
            return new SqlCommand(sql, (SqlConnection)connection);
        }

        public override string NamedParameterList(params string[] names)
        {
            // Each name gets an @ prefix, so the names a and b give "@a, @b"; with no names at all
            // the result is a lone "@".
            return "@" + String.Join(", @", names);
        }

        public override IDbDataParameter CreateSqlParameter(string name, DbType type, object value)
        {
            return new SqlParameter(name, type) { Value = value };
        }

        public override bool DatabaseExists(string server, string database)
        {
            using (var connection = GetConnection(ConnectionString(server, "master")))
            {
                connection.Open();
                using (var command = GetSqlCommand("SELECT COUNT(*) FROM sys.databases WHERE name = @name", connection))
                {
                    command.Parameters.Add(CreateSqlParameter("name", DbType.String, database));
                    return Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
            }
        }

        public override void CreateDatabase(string server, string database)
        {
            using (var connection = GetConnection(ConnectionString(server, "master")))
            {
                connection.Open();
                // The database name goes into square brackets with each ] doubled, so a]b becomes
                // [a]]b] and is read as one identifier.
                ExecuteScript("CREATE DATABASE [" + database.Replace("]", "]]") + "]", connection);
            }
        }

        public override bool TableExists(string table, IDbConnection connection)
        {
            // The table is matched by name alone, in any schema of the connection's current
            // database.
            using (var command = GetSqlCommand("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @name", connection))
            {
                command.Parameters.Add(CreateSqlParameter("name", DbType.String, table));
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// The scripts are T-SQL batches separated by GO lines; each batch runs on its own.
        /// </summary>
        public override void ExecuteScript(string script, IDbConnection connection)
        {
            // Multiline makes ^ and $ match at every line, so only a line holding GO by itself, in
            // any case and with surrounding whitespace, separates batches; a GO inside other text
            // stays in its batch. Batches that are empty or only whitespace, such as the text
            // after a final GO, are skipped.
            foreach (string batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                if (batch.Trim().Length != 0)
                    base.ExecuteScript(batch, connection);
            }
        }
    }
}
