/*
 * Queries the local machine for SQL Server facts used by setup: where the osql tool lives, which
 * instances are installed, and whether a reachable database looks like an upgradeable Helpdesk
 * database. Instance discovery reads the InstalledInstances registry value, first in the native
 * view and then under Wow6432Node, and falls back to test connections. Database checks share one
 * path: enumerate servers, list user databases, open each with integrated security, then require
 * three tables and a stored version inside a fixed range. Most helpers swallow errors and return
 * null, false or an empty list, so failure usually looks like absence.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data;
using System.Net.Sockets;
using System.IO;

namespace Renridor.ServiceDesk.InstallLibrary
{
    public static class SQLInfo
    {
        /// <summary>
        /// Probes SQL Server client tool keys from newest to oldest, 64-bit view before
        /// Wow6432Node, and returns the first key number whose SQLPath leads to an existing
        /// osql.exe, or 0 when none does.
        /// </summary>
        public static int GetOSQLVersion()
        {
            //SQL 2012 64-bit
            string path = GetOSQLPath(@"SOFTWARE\Microsoft\Microsoft SQL Server\110\Tools\ClientSetup");
            if (path != null)
            {
                return 110;
            }

            //SQL 2012 32-bit
            path = GetOSQLPath(@"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server\110\Tools\ClientSetup");
            if (path != null)
            {
                return 110;
            }

            //SQL 2008 R2 64-bit
            path = GetOSQLPath(@"SOFTWARE\Microsoft\Microsoft SQL Server\100\Tools\ClientSetup");
            if (path != null)
            {
                return 100;
            }

            //SQL 2008 R2 32-bit
            path = GetOSQLPath(@"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server\100\Tools\ClientSetup");
            if (path != null)
            {
                return 100;
            }

            //SQL 2005 64-bit
            path = GetOSQLPath(@"SOFTWARE\Microsoft\Microsoft SQL Server\90\Tools\ClientSetup");
            if (path != null)
            {
                return 90;
            }

            //SQL 2005 32-bit
            path = GetOSQLPath(@"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server\90\Tools\ClientSetup");
            if (path != null)
            {
                return 90;
            }

            //SQL 2000 64-bit
            path = GetOSQLPath(@"SOFTWARE\Microsoft\Microsoft SQL Server\80\Tools\ClientSetup");
            if (path != null)
            {
                return 80;
            }

            //SQL 2000 32-bit
            path = GetOSQLPath(@"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server\80\Tools\ClientSetup");
            if (path != null)
            {
                return 80;
            }

            return 0;
        }

        /// <summary>
        /// Walks the same keys in the same order as GetOSQLVersion, so the two agree on which
        /// installation wins; returns its full osql.exe path, or null.
        /// </summary>
        public static string GetOSQLPath()
        {
            //SQL 2012 64-bit
            string path = GetOSQLPath(@"SOFTWARE\Microsoft\Microsoft SQL Server\110\Tools\ClientSetup");
            if (path != null)
            {
                return path;
            }

            //SQL 2012 32-bit
            path = GetOSQLPath(@"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server\110\Tools\ClientSetup");
            if (path != null)
            {
                return path;
            }
            
            //SQL 2008 R2 64-bit
            path = GetOSQLPath(@"SOFTWARE\Microsoft\Microsoft SQL Server\100\Tools\ClientSetup");
            if (path != null)
            {
                return path;
            }

            //SQL 2008 R2 32-bit
            path = GetOSQLPath(@"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server\100\Tools\ClientSetup");
            if (path != null)
            {
                return path;
            }
            
            //SQL 2005 64-bit
            path = GetOSQLPath(@"SOFTWARE\Microsoft\Microsoft SQL Server\90\Tools\ClientSetup");
            if (path != null)
            {
                return path;
            }

            //SQL 2005 32-bit
            path = GetOSQLPath(@"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server\90\Tools\ClientSetup");
            if (path != null)
            {
                return path;
            }
            
            //SQL 2000 64-bit
            path = GetOSQLPath(@"SOFTWARE\Microsoft\Microsoft SQL Server\80\Tools\ClientSetup");
            if (path != null)
            {
                return path;
            }
            
            //SQL 2000 32-bit
            path = GetOSQLPath(@"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server\80\Tools\ClientSetup");
            if (path != null)
            {
                return path;
            }

            return null;
        }

        /// <summary>
        /// Builds the tool path from SQLPath: a value ending in "\Tools\" is trimmed to "...\Tools"
        /// and becomes "...\Tools\Binn\osql.exe". A missing key, a non-string value or a file that
        /// does not exist all give null.
        /// </summary>
        private static string GetOSQLPath(string key)
        {
            RegistryKey rkey = GetLocalMachineKey(key);
            if (rkey != null)
            {
                object oSQLPath = rkey.GetValue("SQLPath");
                if (oSQLPath is string)
                {
                    string path = (oSQLPath as string).TrimEnd('\\') + @"\Binn\osql.exe";
                    if (File.Exists(path))
                    {
                        return path;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Any exception from opening the key, such as a permission error, is swallowed, so null
        /// means either missing or unreadable. The returned key is left open for the caller to
        /// dispose.
        /// </summary>
        public static RegistryKey GetLocalMachineKey(string subkey)
        {
            RegistryKey key = null;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(subkey);
            }
            catch
            {
            }
            return key;
        }

        /// <summary>
        /// Order: native registry list, then Wow6432Node only if that read throws, then test
        /// connections when the list is still empty. Only one probe result is ever added, default
        /// instance first and SQLEXPRESS only if that fails; if both fail this throws instead of
        /// returning an empty array.
        /// </summary>
        public static string[] EnumerateSqlServers()
        {
            List<string> serverList = new List<string>();
            try
            {
                // A registry read that succeeds with zero instances does not trigger the
                // Wow6432Node attempt; it falls through to the connection probes.
                serverList.AddRange(EnumerateServersFromRegistry());
            }
            catch
            {
                try
                {
                    serverList.AddRange(EnumerateSqlServersWow6432Node());
                }
                catch
                {}
            }

            if (serverList.Count == 0)
            {
                try
                {
                    // Uses Windows authentication with no database, so a successful Open only
                    // shows the instance accepts the current user.
                    using (SqlConnection c = new SqlConnection(SQLInfo.ConnectionString("(local)")))
                    {
                        c.Open();
                        serverList.Add("(local)");
                    }
                }
                catch
                {
                    try
                    {
                        using (SqlConnection c = new SqlConnection(SQLInfo.ConnectionString(@"(local)\SQLEXPRESS")))
                        {
                            c.Open();
                            serverList.Add(@"(local)\SQLEXPRESS");
                        }
                    }
                    catch
                    {
                        throw new Exception("No SQL servers found or we can not find in registry RegistryKey 'InstalledInstances'. Please try write SQL connection string to 'web.config' as described in help od Renridor Help Desk.");
                    }
                }
            }

            return serverList.ToArray();
        }

        /// <summary>
        /// Maps each name in InstalledInstances to a data source: "MSSQLSERVER" in any case becomes
        /// "(local)", any other name such as "SQLEXPRESS" becomes "(local)\SQLEXPRESS". A missing
        /// key (mkey null), a value that is not an array, or any other error is rethrown as one
        /// generic Exception.
        /// </summary>
        private static string[] EnumerateServersFromRegistry()
        {
            List<string> serverList;
            object oInstalledInstances;
            string[] installedInstances;
            try
            {
                serverList = new List<string>();

                using (RegistryKey mkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server"))
                {
                    oInstalledInstances = mkey.GetValue("InstalledInstances");
                    if (oInstalledInstances is Array)
                    {
                        // A multi-string registry value arrives as string[]; an array of another
                        // type makes this null, the foreach then throws, and the catch rethrows it
                        // as the generic message.
                        installedInstances = oInstalledInstances as string[];
                        foreach (string instanceName in installedInstances)
                        {
                            if (string.Compare(instanceName, "MSSQLSERVER", true) == 0)
                            {
                                serverList.Add("(local)");
                            }
                            else
                            {
                                serverList.Add("(local)\\" + instanceName);
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("No SQL servers found or we can not find in registry RegistryKey 'InstalledInstances'.");
                    }
                }
            }
            catch
            {
                throw new Exception("No SQL servers found or we can not find in registry RegistryKey 'InstalledInstances'.");
            }
            return serverList.ToArray();
        }

        /// <summary>
        /// Same mapping as EnumerateServersFromRegistry, read from the Wow6432Node copy of the key;
        /// it is called only when the native read throws.
        /// </summary>
        private static string[] EnumerateSqlServersWow6432Node()
        {
            List<string> serverList;
            object oInstalledInstances;
            string[] installedInstances;
            try
            {
                serverList = new List<string>();

                using (RegistryKey mkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server"))
                {
                    oInstalledInstances = mkey.GetValue("InstalledInstances");
                    if (oInstalledInstances is Array)
                    {
                        installedInstances = oInstalledInstances as string[];
                        foreach (string instanceName in installedInstances)
                        {
                            if (string.Compare(instanceName, "MSSQLSERVER", true) == 0)
                            {
                                serverList.Add("(local)");
                            }
                            else
                            {
                                serverList.Add("(local)\\" + instanceName);
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("No SQL servers found or we can not find in registry RegistryKey 'InstalledInstances'.");
                    }
                }
            }
            catch (Exception)
            {
                throw new Exception("No SQL servers found or we can not find in registry RegistryKey 'InstalledInstances'.");
            }
            return serverList.ToArray();
        }

        // Return true if upgrade was required.
        // Return false if upgrade was not required.
        public static bool RunUpgradeIfRequired()
        {
            // EnumerateSqlServers throws when nothing is found, so this method throws rather than
            // returning false on a machine with no reachable instance.
            foreach (string server in EnumerateSqlServers())
            {
                string[] dbs = EnumerateDatabases(server);

                foreach (string db in dbs)
                {
                    string cs = ConnectionString(server, db);

                    // Open failures are not caught here, so one unreachable database ends the
                    // whole search with an exception; the finally still disposes the connection,
                    // also on the early return true.
                    IDbConnection connection = new SqlConnection(cs);
                    try
                    {
                        connection.Open();
                        // is valid Helpdesk database
                        if (IsValidDatabase(connection))
                        {
                            // Returns at the first database that passes IsValidDatabase, so later
                            // servers and databases are not examined.
                            return true;
                        }
                    }
                    finally
                    {
                        if (connection != null)
                        {
                            connection.Dispose();
                            connection = null;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Without a database keyword the login's default database is used, which suits
        /// server-level queries such as listing databases.
        /// </summary>
        public static string ConnectionString(string server)
        {
            string format = "data source={0};Integrated Security=SSPI;";
            return string.Format(format, server);
        }

        public static string ConnectionString(string server, string database)
        {
            string format = "data source={0};Integrated Security=SSPI;database={1};";
            return string.Format(format, server, database);
        }

        /// <summary>
        /// Returns the names of non-system databases: model, master, msdb and tempdb are skipped.
        /// Any failure (connect, query, read) is swallowed and whatever was collected so far is
        /// returned, so an unreachable server yields an empty array.
        /// </summary>
        private static string[] EnumerateDatabases(string server)
        {
            List<string> list = new List<string>();
            try
            {
                using (SqlConnection c = new SqlConnection(ConnectionString(server)))
                {
                    c.Open();
                    using (SqlCommand dbCommand = new SqlCommand("SELECT name FROM master.dbo.sysdatabases", c))
                    {
                        using (SqlDataReader dbReader = dbCommand.ExecuteReader())
                        {
                            while (dbReader.Read())
                            {
                                string dbname = dbReader[0] as string;
                                switch (dbname)
                                {
                                    case "model":
                                    case "master":
                                    case "msdb":
                                    case "tempdb":
                                        break;
                                    default:
                                        list.Add(dbname);
                                        break;
                                }
                            }                             
                        }
                    }
                }
            }
            catch
            {
            }
            return list.ToArray();
        }

        /// <summary>
        /// Chooses SQL or Windows authentication through the four-argument ConnectionString; a
        /// failed Open returns false instead of throwing.
        /// </summary>
        public static bool IsValidDatabase(string server, string username, string password, string database)
        {
            string cs = SQLInfo.ConnectionString(server, username, password, database);
            using (IDbConnection connection = new SqlConnection(cs))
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

        private static bool IsValidDatabase(IDbConnection connection)
        {
            if (TableExists("DatabaseVersion", connection) &&
                TableExists("Users", connection) &&
                TableExists("Options", connection))
            {
                HelpdeskDatabaseVersion v = ReadDatabaseVersion(connection);
                if (v != null &&
                    0 > v.CompareTo(new HelpdeskDatabaseVersion("5.0.11.0")) &&
                    0 <= v.CompareTo(new HelpdeskDatabaseVersion("4.0.7.0")))
                {
                    return true;
                }
            }
            return false;
        }

        public static string ConnectionString(string server, string username, string password, string database)
        {
            // A null, empty or whitespace-only name such as "  " falls back to Windows
            // authentication, and the password is then ignored.
            if (string.IsNullOrEmpty(username) || username.Trim() == string.Empty)
            {
                return ConnectionString(server, database);
            }
            else
            {
                // DbConnectionStringBuilder quotes values that contain separators such as ';', so
                // a password with special characters stays one value.
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
                builder["data source"] = server;
                builder["uid"] = username;
                builder["pwd"] = password;
                builder["database"] = database;
                return builder.ConnectionString;
            }
        }

        /// <summary>
        /// Checks for a base table (views do not count) with the given name in any schema of the
        /// connection's current database, passing the name as a parameter. Any error, including a
        /// connection that is not a SqlConnection, returns false.
        /// </summary>
        private static bool TableExists(string tableName, IDbConnection connection)
        {
            try
            {
                string query =
                    @" IF EXISTS (SELECT 1 
                                FROM INFORMATION_SCHEMA.TABLES 
                                WHERE TABLE_TYPE='BASE TABLE' 
                                AND TABLE_NAME=@tableName) 
                                    SELECT 1 
                            ELSE 
                                SELECT 0";
                using (SqlCommand command = new SqlCommand(query, (SqlConnection)connection))
                {
                    command.Parameters.AddWithValue("@tableName", tableName);
                    // The query always yields the integer 1 or 0, so the cast to int matches the
                    // scalar type.
                    return (int)command.ExecuteScalar() == 1;
                }
            }
            catch
            {
                return false;
            }
        }
      
        /// <summary>
        /// Reads only the first row of DatabaseVersion. No rows, a null, empty or non-string
        /// VersionNumber, an unparsable version string or any query error all give null; a
        /// non-empty value is trimmed before parsing.
        /// </summary>
        private static HelpdeskDatabaseVersion ReadDatabaseVersion(IDbConnection connection)
        {
            try
            {
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT * FROM DatabaseVersion";
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string v = reader["VersionNumber"] as string;
                            if (!string.IsNullOrEmpty(v))
                            {
                                v = v.Trim();
                            }
                            else
                            {
                                return null;
                            }
                            return new HelpdeskDatabaseVersion(v);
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
    }
}
