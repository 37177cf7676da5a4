/*
 * Builds SQL Server connection strings and uses them to find local instances and databases, read
 * group and team names, and create or drop databases from embedded scripts. A blank username
 * always means Windows authentication, and the other overloads fall back to the simpler ones in
 * that case. A database counts as valid when it has three expected tables and a stored version
 * inside a fixed range. Test and GetTeams use a throwaway database in three steps: drop any
 * leftover copy, create it, then drop it again. The private checks expect a connection that is
 * already open and pointed at the database being examined.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data.Common;
using Microsoft.Win32;
using System.Reflection;
using System.Data;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using Renridor.ServiceDesk.Infrastructure.Resources;
using Renridor.ServiceDesk.InstallLibrary;

namespace Wizard
{
    class SQLHelper
    {
        #region Public

        /// <summary>
        /// Uses Windows authentication and names no database, so the connection opens in the
        /// login's default database.
        /// </summary>
        public static string ConnectionString(string server)
        {
            string connectionStr = "data source={0};Integrated Security=SSPI;";

            return String.Format(connectionStr, server);
        }

        public static string ConnectionString(string server, string database)
        {
            string connectionStr = "data source={0};Integrated Security=SSPI;database={1};";

            return String.Format(connectionStr, server, database);
        }

        /// <summary>
        /// Values are quoted where needed, so the server, username and password are used exactly
        /// as given.
        /// </summary>
        public static string ConnectionString(string server, string username, string password)
        {
            // A null, empty or whitespace-only username, such as "  ", selects Windows
            // authentication, and the password is then ignored.
            if (String.IsNullOrEmpty(username) || username.Trim() == String.Empty)
            {
                return ConnectionString(server);
            }

            // "uid" and "pwd" are aliases that SqlConnection accepts for the user ID and password
            // keywords.
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder["data source"] = server;
            builder["uid"] = username;
            builder["pwd"] = password;

            return builder.ConnectionString;
        }

        public static string ConnectionString(string server, string username, string password, string database)
        {
            // Same blank-username rule as the three-argument overload; only the database keyword
            // is added.
            if (String.IsNullOrEmpty(username) || username.Trim() == String.Empty)
            {
                return ConnectionString(server, database);
            }

            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder["data source"] = server;
            builder["uid"] = username;
            builder["pwd"] = password;
            builder["database"] = database;

            return builder.ConnectionString;
        }

        /// <summary>
        /// The result comes only from CreateDatabase, which returns false on any exception,
        /// including a failed login. The first delete clears a copy left by an earlier run, and its
        /// failure is ignored.
        /// </summary>
        public static bool Test(string server, string username, string password)
        {
            // GetTeams uses the same name, so each of these methods drops whatever database of
            // that name exists.
            string temp = "RenridorTestDatabase_DeleteThis";

            DeleteDatabase(server, username, password, temp);

            bool test = CreateDatabase(server, username, password, temp);

            DeleteDatabase(server, username, password, temp);

            //attempt to create a temporary database
            return test;
        }

        /// <summary>
        /// Reads InstalledInstances from the local machine's registry. The default instance
        /// MSSQLSERVER, matched case-insensitively, becomes "(local)", and a named instance "X"
        /// becomes "(local)\X". Returns null, not an empty array, when the key or value is missing
        /// or is not an array.
        /// </summary>
        public static string[] EnumerateServers()
        {
            List<string> versions = new List<string>();

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server"))
            {
                object val = key != null ? key.GetValue("InstalledInstances") : null;

                if (val is Array)
                {
                    foreach (string current in val as string[])
                    {
                        if (String.Compare(current, "MSSQLSERVER", true) == 0)
                        {
                            versions.Add("(local)");
                        }
                        else
                        {
                            versions.Add("(local)" + "\\" + current);
                        }
                    }

                    return versions.ToArray();
                }
            }

            return null;
        }

        /// <summary>
        /// Retrieves a list of groups from the database
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static string[] GetUserGroups(string server, string username, string password, string database)
        {
            // Exceptions from opening or querying are not caught and reach the caller.
            List<string> groups = new List<string>();

            string connectionStr = ConnectionString(server, username, password, database);

            using (SqlConnection connection = new SqlConnection(connectionStr))
            {
                connection.Open();

                // Rows with GroupID 1 or 2 are left out of the list.
                using (SqlCommand command = new SqlCommand("SELECT * FROM Groups WHERE GroupID <> 1 AND GroupID <> 2", connection))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The "as string" cast yields null for a database NULL, so the array
                            // can hold null entries.
                            groups.Add(reader["GroupName"] as string);
                        }
                    }
                }
            }

            return groups.ToArray();
        }

        /// <summary>
        /// Gathers the group IDs used by Incident and by IncidentHistory, merges them, then looks
        /// up each name. For example, Incident IDs {3,5} and history IDs {5,7} give [3,5,7]. The
        /// (long) cast needs a bigint column and throws on a NULL GroupID.
        /// </summary>
        public static string[] GetUserGroupsIncidentsAreAssignedTo(string server, string username, string password, string database)
        {
            List<string> groups = new List<string>();

            string connectionStr = ConnectionString(server, username, password, database);

            using (SqlConnection connection = new SqlConnection(connectionStr))
            {
                connection.Open();

                List<long> ids = new List<long>();

                //first grab group ids from current incidents
                using (SqlCommand command = new SqlCommand("SELECT DISTINCT GroupID FROM Incident", connection))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            long id = (long)reader["GroupID"];

                            // DISTINCT removes repeats only within one query, so this check also
                            // removes IDs seen in the other table.
                            if (!ids.Contains(id))
                            {
                                ids.Add(id);
                            }
                        }
                    }
                }

                //grab group ids from incident history
                using (SqlCommand command = new SqlCommand("SELECT DISTINCT GroupID FROM IncidentHistory", connection))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            long id = (long)reader["GroupID"];

                            if (!ids.Contains(id))
                            {
                                ids.Add(id);
                            }
                        }
                    }
                }

                foreach (long id in ids)
                {
                    // Runs one query per ID on the same connection. Each reader is disposed before
                    // the next command runs, because a connection without MARS allows only one
                    // open reader. An ID with no Groups row adds no name.
                    using (SqlCommand command = new SqlCommand("SELECT GroupName FROM Groups WHERE GroupID = " + id, connection))
                    {
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                groups.Add(reader["GroupName"] as string);
                            }
                        }
                    }
                }
            }

            return groups.ToArray();
        }

        /// <summary>
        /// Retrieves a list of team names from the database
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static string[] GetTeams(string server, string username, string password)
        {
            // Team names come from the BusinessUnit rows that the initialization script seeds into
            // a fresh database, not from any existing database.
            List<string> teams = new List<string>();

            //First we need to create a temporary database so that we can enumerate the available teams

            string temp = "RenridorTestDatabase_DeleteThis";

            DeleteDatabase(server, username, password, temp);

            // The result is ignored. If creation fails, opening the connection below throws, and
            // the finally block still runs before the exception leaves the method.
            CreateDatabase(server, username, password, temp);

            try
            {
                string connectionStr = ConnectionString(server, username, password, temp);

                using (SqlConnection connection = new SqlConnection(connectionStr))
                {
                    connection.Open();

                    // Only business units of type 1 are returned as teams.
                    using (SqlCommand command = new SqlCommand("SELECT * FROM BusinessUnit WHERE BusinessUnitTypeID = 1", connection))
                    {
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                teams.Add(reader["BusinessUnitName"] as string);
                            }

                            reader.Close();
                        }
                    }
                    
                    connection.Close();
                }
            }
            finally
            {
                //ensure temp database is removed
                DeleteDatabase(server, username, password, temp);
            }

            return teams.ToArray();
        }
        
        /// <summary>
        /// EnumerateDatabases returns an empty array on failure, so the loop then does nothing.
        /// Opening each database is not caught, so a database this login cannot open throws out of
        /// this method.
        /// </summary>
        public static string[] GetValidDatabases(string server, string username, string password)
        {
            List<string> databases = new List<string>();

            string[] alldbs = EnumerateDatabases(server, username, password);

            foreach (string current in alldbs)
            {
                string connectionStr = ConnectionString(server, username, password, current);

                using (IDbConnection connection = new SqlConnection(connectionStr))
                {
                    connection.Open();

                    if(IsValidDatabase(connection))
                    {
                        databases.Add(current);
                    }
                }
            }

            return databases.ToArray();
        }

        /// <summary>
        /// Unlike GetValidDatabases, a failure to open the connection returns false here instead of
        /// throwing.
        /// </summary>
        public static bool IsValidDatabase(string server, string username, string password, string database)
        {
            string connectionStr = ConnectionString(server, username, password, database);

            using (IDbConnection connection = new SqlConnection(connectionStr))
            {
                try
                {
                    connection.Open();
                }
                catch
                {
                    return false;
                }

                if (IsValidDatabase(connection))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs the script through an SMO ServerConnection wrapped around the open SqlConnection,
        /// which handles scripts split into batches by GO lines. Reusing the connection keeps the
        /// database chosen by an earlier USE as the current one.
        /// </summary>
        public static void ExecuteScript(string script, IDbConnection connection)
        {
            Server serverMgt = new Server(new ServerConnection(connection as SqlConnection));

            serverMgt.ConnectionContext.ExecuteNonQuery(script);
        }

        /// <summary>
        /// Connects without naming a database, because the target does not exist yet. Any exception
        /// gives false. A database whose scripts failed after CREATE DATABASE stays on the server.
        /// </summary>
        public static bool CreateDatabase(string server, string username, string password, string database)
        {
            try
            {
                string connectionStr = ConnectionString(server, username, password);

                using (IDbConnection connection = new SqlConnection(connectionStr))
                {
                    connection.Open();

                    CreateDatabase(connection, database);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Private

        /// <summary>
        /// Order matters: USE switches the connection to the new database so the script objects
        /// land there, and the object-creation script runs before the initialization script, which
        /// works on the objects the first one made.
        /// </summary>
        private static void CreateDatabase(IDbConnection connection, string database)
        {
            using(IDbCommand command = connection.CreateCommand() )
            {
                // Brackets let names with spaces or reserved words be used as identifiers.
                command.CommandText = "CREATE DATABASE [" + database+"]";
                command.ExecuteNonQuery();

                command.CommandText = "USE [" + database + "]";
                command.ExecuteNonQuery();
            }

            // Resource names are manifest names built from the default namespace, the folder and
            // the file name.
            string createScript = EmbeddedResourceLoader.LoadFile("Wizard.DatabaseScripts.RenridorServiceDesk_Database_CreateObjects.sql", Assembly.GetExecutingAssembly());

            string initScript = EmbeddedResourceLoader.LoadFile("Wizard.DatabaseScripts.RenridorServiceDesk_Database_Initialize.sql", Assembly.GetExecutingAssembly());

            ExecuteScript(createScript, connection);

            ExecuteScript(initScript, connection);
        }

        /// <summary>
        /// Returns false on any failure, including when the database does not exist. Every caller
        /// ignores the result.
        /// </summary>
        private static bool DeleteDatabase(string server, string username, string password, string database)
        {
            try
            {
                string connectionStr = ConnectionString(server, username, password);

                using (IDbConnection connection = new SqlConnection(connectionStr))
                {
                    connection.Open();

                    using (IDbCommand command = connection.CreateCommand())
                    {
                        command.CommandText = "DROP DATABASE [" + database + "]";
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Skips the four system databases. Errors are swallowed, so the result holds whatever
        /// names were read before the failure, which may be none.
        /// </summary>
        private static string[] EnumerateDatabases(string server, string username, string password)
        {
            List<string> databases = new List<string>();

            try
            {
                using (SqlConnection connection = new SqlConnection(ConnectionString(server, username, password)))
                {
                    connection.Open();

                    using (SqlCommand command = new SqlCommand("SELECT name FROM master.dbo.sysdatabases", connection))
                    {
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string value = reader[0] as string;

                                switch (value)
                                {
                                    case "model":
                                    case "master":
                                    case "msdb":
                                    case "tempdb":
                                        break;
                                    default:
                                        databases.Add(value);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                //do nothing
            }

            return databases.ToArray();
        }

        /// <summary>
        /// The name is passed as a parameter and matched against base tables in any schema of the
        /// connection's current database. Any error gives false.
        /// </summary>
        private static bool TableExists(string tableName, IDbConnection connection)
        {
            try
            {
                string script = @" IF EXISTS (SELECT 1 
                                FROM INFORMATION_SCHEMA.TABLES 
                                WHERE TABLE_TYPE='BASE TABLE' 
                                AND TABLE_NAME=@tableName) 
                                    SELECT 1 
                            ELSE 
                                SELECT 0";

                using (SqlCommand command = new SqlCommand(script, connection as SqlConnection))
                {
                    command.Parameters.AddWithValue("@tableName", tableName);

                    // The literal SELECT 1 or SELECT 0 returns an int, so the unboxing cast
                    // matches.
                    int result = (int)command.ExecuteScalar();

                    return (result == 1);
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// /*********DO NOT CHANGE*********/
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        private static bool IsValidDatabase(IDbConnection connection)
        {
            if (TableExists("DatabaseVersion", connection) &&
                TableExists("Users", connection) &&
                TableExists("Options", connection))
            {
                HelpdeskDatabaseVersion version = ReadDatabaseVersion(connection);

                return (version != null && version.CompareTo(new HelpdeskDatabaseVersion("5.0.11.0")) < 0 && version.CompareTo(new HelpdeskDatabaseVersion("4.1.7.1")) >= 0);
            }

            return false;
        }

        private static HelpdeskDatabaseVersion ReadDatabaseVersion(IDbConnection connection)
        {
            try
            {
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT * FROM DatabaseVersion";

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        // Only the first row counts: every path through the loop body returns. No
                        // rows, or a NULL or empty VersionNumber, gives null.
                        while (reader.Read())
                        {
                            string versionString = reader["VersionNumber"] as string;

                            if (!String.IsNullOrEmpty(versionString))
                            {
                                versionString = versionString.Trim();
                            }
                            else
                            {
                                return null;
                            }

                            // The constructor call is inside the try block, so a version string it
                            // rejects by throwing also gives null.
                            return new HelpdeskDatabaseVersion(versionString);
                        }
                    }
                }
            }
            catch
            {
                return null;
            }

            return null;
        }
        #endregion
    }
}
