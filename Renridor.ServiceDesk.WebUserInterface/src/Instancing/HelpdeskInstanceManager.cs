/*
 * Keeps an in-memory list of help desk instances, gathered from the configuration file and, when
 * autodetection is on, by scanning every database server for databases holding the help desk
 * tables; it also creates, upgrades and renames those instances. GetInstance and Find fill the
 * list on first use through SearchForInstances, which clears it, adds the configured instances
 * first and then the detected ones, skipping any whose Url plus Shadow already equals a cached
 * FullUrl. The scan also records the server with the most instances, and CreateInstance falls back
 * to that server when none is given. Creating an instance runs in a fixed order: the database is
 * created, the creation scripts are run, then InstanceConfiguration, OwnerInfo and option rows are
 * written, the instance is cached, and setup files are copied into its folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;
using Renridor.ServiceDesk.InstallLibrary;


namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    /// <summary>
    /// This class is responsible for detecting existing helpdesk instances and creating new ones.
    /// </summary>
    public abstract class HelpDeskInstanceManager
    {
        /// <summary>
        /// Guards the instance cache. GetInstance, Find, SearchForInstances, UpdateInstance and
        /// AddInstance take it, but the search helpers do not, so they depend on their caller
        /// holding it.
        /// </summary>
        private readonly object _locker = new object();
        /// <summary>
        /// Kept sorted by FullUrl length, longest first, after every add or update, so Find meets
        /// the longest matching prefix before any shorter one.
        /// </summary>
        private readonly List<HelpdeskInstanceInfo> _instances = new List<HelpdeskInstanceInfo>();
        /// <summary>
        /// Every server listing, connection, command, parameter and script run below goes through
        /// this explorer.
        /// </summary>
        private readonly DatabaseExplorer _databaseExplorer;
        private readonly DatabaseCreationScripts _databaseCreationScripts;
        private readonly DatabaseUpgradeScriptsCollection _upgradeScripts;
        /// <summary>
        /// Set by the autodetect scan to the server that yielded the most instances; it stays null
        /// when autodetection is off or no scan has run, and CreateInstance then throws if no
        /// server is passed.
        /// </summary>
        private string _activeDatabaseServer;

        /// <summary>
        /// Derived managers pass in the explorer and script sets that every database step in this
        /// class uses.
        /// </summary>
        protected HelpDeskInstanceManager(DatabaseExplorer databaseExplorer, DatabaseCreationScripts databaseCreationScripts, DatabaseUpgradeScriptsCollection upgradeScripts)
        {
            _databaseExplorer = databaseExplorer;
            _databaseCreationScripts = databaseCreationScripts;
            _upgradeScripts = upgradeScripts;
        }

        #region Public Methods

        public string[] EnumerateDatabaseServers()
        {
            return _databaseExplorer.EnumerateServers();
        }

        /// <summary>
        /// Opens each database on the server in turn and keeps those IsDatabaseUpgradeable accepts;
        /// a database that cannot be opened or read is skipped without error.
        /// </summary>
        public string[] EnumerateUpgradeableDatabases(string server)
        {
            List<string> upgradeableDatabases = new List<string>();
            string[] databases = _databaseExplorer.EnumerateDatabases(server);
            foreach (string database in databases)
            {
                try
                {
                    var connectionString = _databaseExplorer.ConnectionString(server, database);
                    using (var connection = _databaseExplorer.GetConnection(connectionString))
                    {
                        connection.Open();
                        if (IsDatabaseUpgradeable(connection))
                            upgradeableDatabases.Add(database);
                    }
                }
                catch { }
            }

            return upgradeableDatabases.ToArray();
        }

        /// <summary>
        /// Matches only on the whole FullUrl, ignoring case. While the cache is empty every call
        /// repeats the full search.
        /// </summary>
        public HelpdeskInstanceInfo GetInstance(InstanceIdentificationProvider instanceIdentificationProvider)
        {
            lock (_locker)
            {
                if (_instances.Count == 0)
                    SearchForInstances();

                foreach (HelpdeskInstanceInfo instance in _instances)
                {
                    if (String.Compare(instanceIdentificationProvider.FullUrl, instance.FullUrl, true) == 0)
                        return instance;
                }

                return null;
            }
        }

        /// <summary>
        /// Makes sure that there's a one-to-one correspondence between stored urls and requested url.
        /// </summary>
        /// <param name="url">Url to compare against the stored ones.</param>
        public virtual HelpdeskInstanceInfo Find(string url)
        {
            lock (_locker)
            {
                if (_instances.Count == 0)
                    SearchForInstances();

                foreach (var instance in _instances)
                {
                    if (String.Compare(instance.FullUrl, 0, url, 0, instance.FullUrl.Length - 1, true) == 0)
                    {
                        if (instance.FullUrl.Length - 1 == url.Length || String.Compare(instance.FullUrl, 0, url, 0, instance.FullUrl.Length, true) == 0)
                            return instance;
                    }
                }

                // When nothing matches and exactly one instance is cached, that instance is
                // returned for any url.
                if (_instances.Count == 1)
                    return _instances[0];

                return null;
            }
        }

        /// <summary>
        /// Searches all database servers for Helpdesk instances and returns the url paths.
        /// </summary>
        public HelpdeskInstanceInfo[] SearchForInstances()
        {
            lock (_locker)
            {
                // Clearing first means instances gone from the configuration or the servers drop
                // out of the cache; the helpers called next rely on this lock being held.
                _instances.Clear();
                ReadDatabasesFromConfigurationFile();
                SearchForDatabases();
                return _instances.ToArray();
            }
        }

        /// <summary>
        /// Changes the SMTP server settings for all instances.
        /// </summary>
        public void ChangeSMTPServerSettings(string smtpServerAddress)
        {
            // Walks every database on every server, not only cached instances; a database that
            // fails to open or update is skipped and the loop goes on.
            string[] servers = _databaseExplorer.EnumerateServers();
            foreach (string server in servers)
            {
                string[] databases = _databaseExplorer.EnumerateDatabases(server);
                foreach (string database in databases)
                {
                    try
                    {
                        var connectionString = _databaseExplorer.ConnectionString(server, database);
                        using (var connection = _databaseExplorer.GetConnection(connectionString))
                        {
                            connection.Open();
                            if (IsValidDatabase(connection))
                            {
                                // {0} becomes the provider's parameter name from
                                // NamedParameterList and the address is bound as a parameter; a
                                // null address is stored as an empty string. Being an UPDATE, it
                                // leaves a database without an option 9 row unchanged.
                                var sql = "UPDATE Options SET OptionValue = {0} WHERE OptionID = 9";
                                using (IDbCommand command = _databaseExplorer.GetSqlCommand(String.Format(sql, _databaseExplorer.NamedParameterList("optionvalue")), connection))
                                {
                                    command.Parameters.Add(_databaseExplorer.CreateSqlParameter("optionvalue", DbType.String, smtpServerAddress ?? String.Empty));
                                    command.ExecuteNonQuery();
                                }
                            }
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Brings one database up to CurrentVersion and registers it as an instance, returning its
        /// URL.
        /// </summary>
        public string UpgradeDatabase(string shadow, string database, string server, string name, string email)
        {
            using (var connection = _databaseExplorer.GetConnection(_databaseExplorer.ConnectionString(server, database)))
            {
                connection.Open();
                var version = ReadDatabaseVersion(connection);

                int compareVersion = version.CompareTo(HelpdeskDatabaseVersion.CurrentVersion);
                // Each pass runs the script registered for the version now stored and rereads the
                // version, so the loop ends only once the scripts have moved the stored version up
                // to CurrentVersion.
                while (compareVersion < 0)
                {
                    var upgradeScript = _upgradeScripts.FindByVersion(version);
                    _databaseExplorer.ExecuteScript(upgradeScript.Script, connection);
                    version = ReadDatabaseVersion(connection);
                    compareVersion = version.CompareTo(HelpdeskDatabaseVersion.CurrentVersion);
                }

                // With isBeingCreated false, the URL of an identified request is reused and no
                // HelpDeskUrl option row is written; null comes back only when the database lacks
                // the DatabaseVersion or InstanceConfiguration table.
                HelpdeskInstanceInfo instance = AddInstance(shadow, server, database, name, email, false, null);
                if (instance == null)
                    throw new Exception("Failed to create new application instance. Database scripts might be outdated.");

                return instance.FullUrl;
            }
        }

        public void UpgradeInstance(HelpdeskInstanceInfo instanceInfo)
        {
            // Uses the cached version only to decide whether to upgrade; the loop below rereads
            // the stored version on every pass. A version above CurrentVersion upgrades nothing
            // and copies files only when UpgradeInstanceFolder is set.
            int result = instanceInfo.DatabaseVersion.CompareTo(HelpdeskDatabaseVersion.CurrentVersion);
            if (result < 0)
            {
                using (var connection = _databaseExplorer.GetConnection(instanceInfo.ConnectionString))
                {
                    connection.Open();
                    HelpdeskDatabaseVersion newVersion;
                    // Reads the version before running any script, so an instance already at
                    // CurrentVersion by the time the connection opens runs none.
                    do
                    {
                        newVersion = ReadDatabaseVersion(connection);
                        if (newVersion.CompareTo(HelpdeskDatabaseVersion.CurrentVersion) != 0)
                        {
                            var upgradeScript = _upgradeScripts.FindByVersion(newVersion);
                            _databaseExplorer.ExecuteScript(upgradeScript.Script, connection);
                        }

                    } while (newVersion.CompareTo(HelpdeskDatabaseVersion.CurrentVersion) != 0);
                }

                // Files are refreshed after every schema upgrade, whatever UpgradeInstanceFolder
                // says.
                CopyFilesToInstance(instanceInfo);
            }
            else if (instanceInfo.UpgradeInstanceFolder)
            {
                CopyFilesToInstance(instanceInfo);
            }
        }

        /// <summary>
        /// Creates a new helpdesk instance for the given name and return its url.
        /// </summary>
        public CreateInstanceResponse CreateInstance(string shadow, string database, string server, string name, string email, string instanceUrl, out string url) 
        {
            Logger.Info(this, "Creating a new helpdesk instance. Shadow: " + shadow + " Database: " + database + " Server: " + server);
            
            url = null;
            // An empty shadow places the instance at the detected URL itself and skips the
            // character check.
            shadow = shadow.Trim().ToLower();
            if (shadow != String.Empty)
            {
                // Any character other than a letter, digit or underscore rejects the whole name:
                // "my-desk" gives null and InvalidNameCharacters, while " Sales_2 " is trimmed and
                // lowered to "sales_2" and kept.
                shadow = CreateShadowFromString(shadow);
                if (String.IsNullOrEmpty(shadow))
                    return CreateInstanceResponse.InvalidNameCharacters;
            }

            database = database.Trim().ToLower();
            // Falls back to the server chosen by the last autodetect scan.
            if (String.IsNullOrEmpty(server))
                server = _activeDatabaseServer;

            if (String.IsNullOrEmpty(server))
                throw new Exception("No valid database server has been found.");

            // An existing database name is never re-initialised. It is reported as AlreadyExists
            // with the URL of the instance for the current request, or with no URL when the
            // request belongs to no instance (a sign-up at the root).
            if (!_databaseExplorer.DatabaseExists(server, database))
            {
                // The creation scripts must run before AddInstance, which returns null unless the
                // DatabaseVersion and InstanceConfiguration tables exist.
                _databaseExplorer.CreateDatabase(server, database);

                var connectionString = _databaseExplorer.ConnectionString(server, database);
                _databaseCreationScripts.Execute(connectionString);

                // isBeingCreated true makes AddInstance take its URL from DetectUrl and write the
                // HelpDeskUrl option row.
                HelpdeskInstanceInfo instance = AddInstance(shadow, server, database, name, email, true, instanceUrl);
                if(instance == null)
                    throw new Exception("Failed to create new application instance. Database scripts might be outdated.");  

                url = instance.FullUrl;

                // Sends the notification only when an owner email was given.
                AttemptToSendOptionalEmailNotification(instance);

                Logger.Info(this, "New helpdesk instance has been created " + instance.FullUrl);

                return CreateInstanceResponse.Success;
            }

            var instanceByNameItIsAlreadyPresent = GetInstance(IoC.Container.Resolve<InstanceIdentificationProvider>());
            url = instanceByNameItIsAlreadyPresent?.FullUrl;
            return CreateInstanceResponse.AlreadyExists;
        }
        
        /// <summary>
        /// Replaces an existing url with a new one.
        /// </summary>
        public void UpdateInstance(string oldUrl, string newUrl, string newShadow)
        {
            // Renames every cached instance whose FullUrl equals oldUrl, ignoring case; only the
            // cache changes, not the InstanceConfiguration rows, so the next SearchForInstances
            // restores the stored values.
            lock (_locker)
            {
                foreach (var instance in _instances)
                {
                    if (String.Compare(instance.FullUrl, oldUrl, true) == 0)
                    {
                        instance.Url = newUrl;
                        instance.Shadow = newShadow;
                    }
                }

                // The rename changes FullUrl lengths, so the list is re-sorted to keep
                // longest-first order.
                _instances.Sort(new SortUrlPathsComparer());
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Adds the given instance to the list of managed instances (only one instance per url is possible).
        /// </summary>
        private void AddInstance(HelpdeskInstanceInfo instance)
        {
            // C# locks are re-entrant, so this works both alone and from inside
            // SearchForInstances, which already holds the lock.
            lock (_locker)
            {
                // Duplicates are found by comparing Url plus Shadow against cached FullUrl values,
                // ignoring case; an instance already present is dropped, not replaced.
                if (Contains(instance.Url + instance.Shadow) == false)
                {
                    _instances.Add(instance);
                    _instances.Sort(new SortUrlPathsComparer());
                }
            }
        }

        private void AttemptToSendOptionalEmailNotification(HelpdeskInstanceInfo instance)
        {
            if (String.IsNullOrEmpty(instance.OwnerInfo.Email))
                return;

            var serviceNotification = IoC.Container.Resolve<EmailNotificationService>();
            serviceNotification.SendFreeShadowCreatedNotification(instance.FullUrl, instance.OwnerInfo.Name, instance.OwnerInfo.Email);
        }

        private HelpdeskOwnerInfo SaveOwnerInfo(string name, string email, IDbConnection connection)
        {
            // Owner values are trimmed and stamped with local time, and the returned object
            // carries exactly the values written.
            name = name.Trim();
            email = email.Trim();
            DateTime importDate = DateTime.Now;
            string sql = "INSERT INTO OwnerInfo (Name, Email, CreatedOn) VALUES ({0});";
            sql = String.Format(sql, _databaseExplorer.NamedParameterList("name", "email", "createdon"));
            using (var command = _databaseExplorer.GetSqlCommand(sql, connection))
            {
                command.Parameters.Add(_databaseExplorer.CreateSqlParameter("name", DbType.String, name));
                command.Parameters.Add(_databaseExplorer.CreateSqlParameter("email", DbType.String, email));
                command.Parameters.Add(_databaseExplorer.CreateSqlParameter("createdon", DbType.DateTime, importDate));
                command.ExecuteNonQuery();
            }

            return new HelpdeskOwnerInfo(name, email, importDate);
        }

        private HelpdeskInstanceInfo AddInstance(string shadow, string server, string database, string ownerName, string ownerEmail, bool isBeingCreated, string instanceUrl)
        {
            // Returns null without writing anything when the database lacks either required table;
            // otherwise it writes the rows in order, caches the instance and copies its files.
            string connectionString = _databaseExplorer.ConnectionString(server, database);
            
            using (var connection = _databaseExplorer.GetConnection(connectionString))
            {
                connection.Open();
                if (IsValidDatabase(connection))
                {
                    string url;

                    InstanceIdentificationProvider instanceIdentificationProvider = IoC.Container.Resolve<InstanceIdentificationProvider>();
                    // An upgrade reuses the URL of the request already tied to an instance, while
                    // a new instance always takes the URL detected from the current request.
                    if (instanceIdentificationProvider.IsIdentified && !isBeingCreated)
                        url = instanceIdentificationProvider.Url;
                    else
                        url = instanceIdentificationProvider.DetectUrl();

                    if (String.IsNullOrEmpty(url))
                        throw new Exception(new LiteralLabel("Failed to generate the URL.").ToString());
                
                    var sql = "INSERT INTO InstanceConfiguration (Url, Shadow) VALUES ({0})";
                    sql = String.Format(sql, _databaseExplorer.NamedParameterList("url", "shadow"));
                    using (IDbCommand command = _databaseExplorer.GetSqlCommand(sql, connection))
                    {
                        command.Parameters.Add(_databaseExplorer.CreateSqlParameter("url", DbType.String, url));
                        // A null shadow is stored as an empty string.
                        command.Parameters.Add(_databaseExplorer.CreateSqlParameter("shadow", DbType.String, shadow ?? String.Empty));
                        command.ExecuteNonQuery();
                    }

                    HelpdeskOwnerInfo ownerInfo = SaveOwnerInfo(ownerName, ownerEmail, connection);
                    // Usage statistics start out null for an instance registered here.
                    HelpdeskInstanceInfo newInstance = new HelpdeskInstanceInfo(url, shadow, database, HelpdeskDatabaseVersion.CurrentVersion, connectionString, ownerInfo, null);
                    AddInstance(newInstance);

                    // A new help desk gets its URL as option 2 (HelpDeskUrl), where its mailed links start.
                    if (isBeingCreated)
                        using (IDbCommand command = _databaseExplorer.GetSqlCommand(String.Format("INSERT INTO Options (OptionID, OptionValue) VALUES (2, {0})", _databaseExplorer.NamedParameterList("optionvalue")), connection))
                        {
                            command.Parameters.Add(_databaseExplorer.CreateSqlParameter("optionvalue", DbType.String, newInstance.FullUrl));
                            command.ExecuteNonQuery();
                        }

                    // A caller-supplied URL different from the detected one gets a second
                    // InstanceConfiguration row with no shadow, reusing the same INSERT text. The
                    // option row above already holds the first FullUrl, but the files are copied
                    // for, and the method returns, this second instance, so CreateInstance reports
                    // instanceUrl.
                    if (!String.IsNullOrEmpty(instanceUrl) && instanceUrl != url)
                    {
                        using (IDbCommand command = _databaseExplorer.GetSqlCommand(sql, connection))
                        {
                            command.Parameters.Add(_databaseExplorer.CreateSqlParameter("url", DbType.String, instanceUrl));
                            command.Parameters.Add(_databaseExplorer.CreateSqlParameter("shadow", DbType.String, String.Empty));
                            command.ExecuteNonQuery();
                        }

                        newInstance = new HelpdeskInstanceInfo(instanceUrl, String.Empty, database, HelpdeskDatabaseVersion.CurrentVersion, connectionString, ownerInfo, null);
                        AddInstance(newInstance);
                    }

                    // The target folder depends only on the database name, so both entries of one
                    // database share a folder.
                    CopyFilesToInstance(newInstance);
                    return newInstance;
                }
            }

            return null;
        }

        private void CopyFilesToInstance(HelpdeskInstanceInfo instanceInfo)
        {
            // Files come from Setup\CopyToInstance under the application base and land in
            // instances\<database name> under the same base.
            string directoryContainingFiles = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Setup\\CopyToInstance");
            string rootDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "instances");
            rootDirectory = Path.Combine(rootDirectory, instanceInfo.Database);

            // Existing .js files in the instance's configuration folder are deleted before the
            // copy, so none that are missing from the setup folder remain; failures while deleting
            // are ignored.
            try
            {
                string configurationDirectory = Path.Combine(rootDirectory, "configuration");
                if (Directory.Exists(configurationDirectory))
                {
                    string[] filePaths = Directory.GetFiles(configurationDirectory, "*.js");
                    foreach (string filePath in filePaths)
                        File.Delete(filePath);
                }
            }
            catch { }

            CopyDirectory(directoryContainingFiles, rootDirectory);
        }

        /// <summary>
        /// Recursively copies src into dest, creating folders as needed and overwriting existing
        /// files; a file that fails to copy is skipped, while a missing src throws.
        /// </summary>
        private void CopyDirectory(string src, string dest)
        {
            // dest must end with a separator because child paths below are built by plain
            // concatenation.
            if (dest[dest.Length - 1] != Path.DirectorySeparatorChar)
                dest += Path.DirectorySeparatorChar;
            
            if (Directory.Exists(dest) == false)
                Directory.CreateDirectory(dest);
            
            string[] entries = Directory.GetFileSystemEntries(src);
            foreach (string entry in entries)
            {
                if (Directory.Exists(entry))
                {
                    CopyDirectory(entry, dest + Path.GetFileName(entry));
                }
                else
                {
                    try
                    {
                        File.Copy(entry, dest + Path.GetFileName(entry), true);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Returns the text unchanged when every character is a letter, digit or underscore, and
        /// null at the first other character. Char.IsLetter and Char.IsNumber accept Unicode
        /// letters and numerals, not only ASCII; empty input gives an empty string.
        /// </summary>
        private string CreateShadowFromString(string text)
        {
            StringBuilder sb = new StringBuilder();

            var chars = text.ToCharArray();
            foreach (var character in chars)
            {
                if (Char.IsLetter(character))
                    sb.Append(character);
                else if (Char.IsNumber(character))
                    sb.Append(character);
                else if (character == '_')
                    sb.Append(character);
                else
                    return null;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Exact FullUrl match ignoring case; it takes no lock, so callers must hold _locker.
        /// </summary>
        private bool Contains(string url)
        {
            foreach (var instance in _instances)
            {
                if (String.Compare(instance.FullUrl, url, true) == 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the database information from the config file.
        /// </summary>
        private void ReadDatabasesFromConfigurationFile()
        {
            // Each configured connection string is a template whose {0} is filled with a database
            // name; a connection that cannot be opened here throws out of SearchForInstances,
            // since nothing catches it.
            ConfigurationProvider configuration = IoC.Container.Resolve<ConfigurationProvider>();
            HelpdeskConfigurationSection section = configuration.Config;

            foreach (HelpdeskInstanceElement instanceElement in section.Instances)
            {
                var connectionString = String.Format(instanceElement.ConnectionString, instanceElement.Database);
                using (var connection = _databaseExplorer.GetConnection(connectionString))
                {
                    connection.Open();
                    // The version is read once from the main database and given to its shadows as
                    // well.
                    var version = ReadDatabaseVersion(connection);
                    // The main entry is looked up by Url alone, each shadow by Url plus its Path,
                    // and both are registered with empty owner info and a zero usage statistic.
                    if (Contains(instanceElement.Url) == false)
                        AddInstance(new HelpdeskInstanceInfo(instanceElement.Url, String.Empty, instanceElement.Database, version, connectionString, new HelpdeskOwnerInfo(String.Empty, String.Empty, DateTime.MinValue), new HelpdeskUsageStatistic(0, null, null, DateTime.MinValue, DateTime.MinValue)));

                    foreach (HelpdeskInstanceShadowElement shadowElement in instanceElement.Shadows)
                    {
                        // A shadow's own connection string is used as it stands; otherwise the
                        // instance template is filled with the shadow's database name.
                        if (String.IsNullOrEmpty(shadowElement.ConnectionString) == false)
                            connectionString = shadowElement.ConnectionString;
                        else
                            connectionString = String.Format(instanceElement.ConnectionString, shadowElement.Database);

                        if (Contains(instanceElement.Url + shadowElement.Path) == false)
                            AddInstance(new HelpdeskInstanceInfo(instanceElement.Url, shadowElement.Path, shadowElement.Database, version, connectionString, new HelpdeskOwnerInfo(String.Empty, String.Empty, DateTime.MinValue), new HelpdeskUsageStatistic(0, null, null, DateTime.MinValue, DateTime.MinValue)));
                    }
                }
            }
        }

        /// <summary>
        /// Read all helpdesk instances from the given database server
        /// </summary>
        /// <param name="server">Server to search for helpdesk databases</param>
        private HelpdeskInstanceInfo[] FindValidDatabases(string server)
        {
            // Yields one entry per InstanceConfiguration row, so a database listing two URLs
            // appears twice, with both entries sharing its version, owner and usage data.
            var results = new List<HelpdeskInstanceInfo>();
            string[] databases = _databaseExplorer.EnumerateDatabases(server);
            foreach (string database in databases)
            {
                try
                {
                    var connectionString = _databaseExplorer.ConnectionString(server, database);
                    using (var connection = _databaseExplorer.GetConnection(connectionString))
                    {
                        connection.Open();
                        if (IsValidDatabase(connection))
                        {
                            var version = ReadDatabaseVersion(connection);
                            // ReadDatabaseOwnerInfo has no catch of its own, so a failure there,
                            // such as a missing OwnerInfo table, drops the whole database through
                            // the catch below.
                            HelpdeskOwnerInfo ownerInfo = ReadDatabaseOwnerInfo(connection);
                            HelpdeskUsageStatistic usageStatistic = ReadDatabaseUsageStatistic(connection);
                            using (IDbCommand command = _databaseExplorer.GetSqlCommand("SELECT * FROM InstanceConfiguration", connection))
                            using (IDataReader reader = command.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    // DBNull turns into null through "as string", and null values
                                    // skip trimming.
                                    string url = reader["Url"] as string;
                                    if (!String.IsNullOrEmpty(url))
                                        url = url.Trim();

                                    string shadow = reader["Shadow"] as string;
                                    if (!String.IsNullOrEmpty(shadow))
                                        shadow = shadow.Trim();

                                    results.Add(new HelpdeskInstanceInfo(url, shadow, database, version, _databaseExplorer.ConnectionString(server, database), ownerInfo, usageStatistic));
                                }
                            }
                        }
                    }
                }
                catch { }
            }

            return results.ToArray();
        }

        /// <summary>
        /// Uses only the first row; returns null when there are no rows, the value is empty or
        /// DBNull, or the query fails, for example when the table is missing.
        /// </summary>
        private HelpdeskDatabaseVersion ReadDatabaseVersion(IDbConnection connection)
        {
            try
            {
                using (IDbCommand command = _databaseExplorer.GetSqlCommand("SELECT * FROM DatabaseVersion", connection))
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string version = reader["VersionNumber"] as string;
                        if (!String.IsNullOrEmpty(version))
                            version = version.Trim();
                        else
                            return null;
                        return new HelpdeskDatabaseVersion(version);
                    }
                }
            }
            catch
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Returns the first row as owner info, or null when the table is empty; a DBNull CreatedOn
        /// makes the cast throw to the caller.
        /// </summary>
        private HelpdeskOwnerInfo ReadDatabaseOwnerInfo(IDbConnection connection)
        {
            using (IDbCommand command = _databaseExplorer.GetSqlCommand("SELECT * FROM OwnerInfo", connection))
            using (IDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    string ownerName = reader["Name"] as string;
                    if (!String.IsNullOrEmpty(ownerName))
                        ownerName = ownerName.Trim();
                    string ownerEmail = reader["Email"] as string;
                    if (!String.IsNullOrEmpty(ownerEmail))
                        ownerEmail = ownerEmail.Trim();
                    DateTime createdOn = (DateTime)reader["CreatedOn"];
                    return new HelpdeskOwnerInfo(ownerName, ownerEmail, createdOn);
                }
            }

            return null;
        }

        private HelpdeskUsageStatistic ReadDatabaseUsageStatistic(IDbConnection connection)
        {
            try
            {
                using (IDbCommand command = _databaseExplorer.GetSqlCommand("SELECT * FROM UsageStatistic", connection))
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Unboxing to long only succeeds when the provider returns a 64-bit
                        // integer for this column; any failure here makes the method return null.
                        long incidentCount = (long)reader["IncidentCount"];
                        object objValue = reader["LastLogin"];
                        // DBNull dates become null, while other values are unboxed as DateTime.
                        DateTime? lastLogin = objValue.GetType() != typeof(DBNull) ? (DateTime?)objValue : null;
                        objValue = reader["LastIncidentCreatedOn"];
                        DateTime? lastIncidentCreatedOn = objValue.GetType() != typeof(DBNull) ? (DateTime?)objValue : null;
                        DateTime modifiedOn = (DateTime)reader["ModifiedOn"];
                        DateTime createdOn = (DateTime)reader["CreatedOn"];
                        return new HelpdeskUsageStatistic(incidentCount, lastLogin, lastIncidentCreatedOn, modifiedOn, createdOn);
                    }
                }
            }
            catch { return null; }

            return null;
        }

        private void SearchForDatabases()
        {
            ConfigurationProvider configuration = IoC.Container.Resolve<ConfigurationProvider>();
            // Without autodetection only configured instances are known and _activeDatabaseServer
            // stays unset.
            if (configuration.Config.Database.Autodetect)
            {
                int activeInstances = 0;

                string[] servers = _databaseExplorer.EnumerateServers();
                foreach (string server in servers)
                {
                    try
                    {
                        HelpdeskInstanceInfo[] instances = FindValidDatabases(server);
                        foreach (HelpdeskInstanceInfo instance in instances)
                            AddInstance(instance);

                        // Because the test is >= and the count starts at 0, the first server
                        // scanned is chosen even with no instances, and ties go to the later
                        // server: with A and B both yielding 2, B becomes active. A server whose
                        // scan throws is never chosen.
                        if (instances.Length >= activeInstances)
                        {
                            _activeDatabaseServer = server;
                            activeInstances = instances.Length;
                        }
                    }
                    catch { }
                }
            }
        }

        private bool IsDatabaseUpgradeable(IDbConnection connection)
        {
            if (_databaseExplorer.TableExists("DatabaseVersion", connection))
            {
                var version = ReadDatabaseVersion(connection);
                if (version != null && version.CompareTo(HelpdeskDatabaseVersion.CurrentVersion) == -1 && version.CompareTo(new HelpdeskDatabaseVersion("5.0.10.0")) >= 0)
                    return true;
            }
            return false;
        }

        private bool IsValidDatabase(IDbConnection connection)
        {
            // Both tables must exist; this is what AddInstance, FindValidDatabases and
            // ChangeSMTPServerSettings use to tell help desk databases from others.
            return (_databaseExplorer.TableExists("DatabaseVersion", connection) && _databaseExplorer.TableExists("InstanceConfiguration", connection));
        }

        #endregion

        #region SortUrlPathsComparer

        /// <summary>
        /// Compares two url paths.
        /// </summary>
        private class SortUrlPathsComparer : IComparer<HelpdeskInstanceInfo>
        {
            /// <summary>
            /// Orders by FullUrl length only, longest first; URLs of equal length compare as 0, and
            /// since List.Sort is not stable their relative order may change on each sort.
            /// </summary>
            public int Compare(HelpdeskInstanceInfo x, HelpdeskInstanceInfo y)
            {
                int xLength = x.FullUrl.Length;
                int yLength = y.FullUrl.Length;
                if (xLength > yLength)
                    return -1;
                
                if (xLength < yLength)
                    return 1;
                
                return 0;
            }
        }

        #endregion
    }
}
