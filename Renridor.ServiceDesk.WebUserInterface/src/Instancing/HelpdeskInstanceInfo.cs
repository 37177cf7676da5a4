using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Renridor.ServiceDesk.InstallLibrary;

namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    /// <summary>
    /// Stores information about an instance (url/shadow path/database name).
    /// </summary>
    /// <remarks>
    /// Must fulfill these requirements (regardless of specified url/shadow path):
    /// - The URL and the shadow path must have an ending slash.
    /// - The shadow path string shall have no slashes at the beginning.
    /// </remarks>
    public class HelpdeskInstanceInfo
    {
        private string _url;
        private string _shadow;
        private string _database;
        private HelpdeskDatabaseVersion _databaseVersion;
        private string _connectionString;
        private HelpdeskOwnerInfo _ownerInfo;
        private HelpdeskUsageStatistic _usageStatistic;

        /// <summary>
        /// Constructs the instance information including the database version
        /// the instance is upgraded for.
        /// </summary>
        public HelpdeskInstanceInfo(string url, string shadow, string database, HelpdeskDatabaseVersion databaseVersion, string connectionString, HelpdeskOwnerInfo ownerInfo, HelpdeskUsageStatistic usageStatistic)
        {      
			this.Url = url;
			this.Shadow = shadow;
            _database = database;
            _databaseVersion = databaseVersion;            
            _connectionString = connectionString;

            _ownerInfo = ownerInfo;
            _usageStatistic = usageStatistic;
        }

        /// <summary>
        /// Gets a flag indicating whether the instance folder should be upgraded. This is the case
        /// when the version in the setup's version.json file differs from the instance's version.json.
        /// </summary>
        public bool UpgradeInstanceFolder
        {
            get
            {
                // Once false, the flag stays false for the life of this object, so the files are
                // not read again.
                if (!_upgradeInstanceFolder)
                {
                    return false;
                }
                string versionJsonFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "instances");
                versionJsonFile = Path.Combine(versionJsonFile, this.Database);
                versionJsonFile = Path.Combine(versionJsonFile, "version.json");

                string instanceVersion = string.Empty;
                if (File.Exists(versionJsonFile))
                {
                    try
                    {
                        using (FileStream fs = new FileStream(versionJsonFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            using (StreamReader reader = new StreamReader(fs))
                            {
                                string content = reader.ReadToEnd();
                                // ReadToEnd returns an empty string, never null, so in practice an
                                // empty file reaches JObject.Parse, throws, and ends in the catch.
                                if (content == null)
                                {
                                    return true;
                                }
                                JObject json = JObject.Parse(content);
                                instanceVersion = (string)json["Version"];
                            }
                        }
                    }
                    catch
                    {
                        // An unreadable or malformed instance file turns off the upgrade for good
                        // rather than retrying.
                        return (_upgradeInstanceFolder = false);
                    }
                }

                // The reference version comes from the setup copy under Setup\CopyToInstance in
                // the application directory.
                string rootVersionJsonFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Setup\CopyToInstance");
                rootVersionJsonFile = Path.Combine(rootVersionJsonFile, "version.json");

                string rootVersion = string.Empty; 
                if (File.Exists(rootVersionJsonFile))
                {
                    try
                    {
                        using (FileStream fs = new FileStream(rootVersionJsonFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            using (StreamReader reader = new StreamReader(fs))
                            {
                                string content = reader.ReadToEnd();
                                if (content == null)
                                {
                                    return (_upgradeInstanceFolder = false);
                                }
                                JObject json = JObject.Parse(content);
                                rootVersion = (string)json["Version"];
                            }
                        }
                    }
                    catch
                    {
                        return (_upgradeInstanceFolder = false);
                    }
                }
                // A missing or blank setup version disables the upgrade. When the instance file is
                // missing, instanceVersion stays empty, so any setup version counts as a
                // difference.
                if (rootVersion.Trim() == string.Empty)
                {
                    _upgradeInstanceFolder = false;
                }
                else
                {
                    // Plain string inequality, so "1.2" and "1.2.0" are treated as different
                    // versions.
                    _upgradeInstanceFolder = rootVersion != instanceVersion;
                }
                return _upgradeInstanceFolder;
                                
                
            }
        }
        private bool _upgradeInstanceFolder = true;

        /// <summary>
        /// The URL at which the Helpdesk main installation resides.
        /// </summary>
        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                var url = value.Trim();
                if (!url.EndsWith("/"))
                {
                    url = url + "/";
                }
                _url = url;
            }
        }

        /// <summary>
        /// The portion of the URL used for distinguishing different Helpdesk instances.
        /// </summary>
        public string Shadow
        {
            get
            {
                return _shadow;
            }           
            set
            {
                // For example "/inst1" becomes "inst1/", and null stays empty. Only one leading
                // slash is removed.
                string shadow = value;
                if (string.IsNullOrEmpty(shadow))
                {
                    shadow = string.Empty;
                }
                else
                {
                    shadow = shadow.Trim();
                    if (!shadow.EndsWith("/"))
                    {
                        shadow = shadow + "/";
                    }
                    if (shadow.StartsWith("/"))
                    {
                        shadow = shadow.Remove(0,1);
                    }
                }
                _shadow = shadow;
            }
        }

        /// <summary>
        /// Gets the full URL along with the shadow path.
        /// </summary>
        public string FullUrl
        {
            get 
            {
                return _url + _shadow; 
            }
        }

        /// <summary>
        /// The database name.
        /// </summary>
        public string Database
        {
            get
            {
                return _database;
            }
        }

        /// <summary>
        /// The database version the instance is upgraded for.
        /// </summary>
        public HelpdeskDatabaseVersion DatabaseVersion
        {
            get
            {
                return _databaseVersion;
            }
        }

        /// <summary>
        /// The connection string to the database.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }
        }

        /// <summary>
        /// Data about the owner of the instance.
        /// </summary>
        public HelpdeskOwnerInfo OwnerInfo
        {
            get
            {
                return _ownerInfo;
            }
        }

        /// <summary>
        /// Usage statistic settings of the instance.
        /// </summary>
        public HelpdeskUsageStatistic UsageStatistic
        {
            get
            {
                return _usageStatistic;
            }
        }
    }
}
