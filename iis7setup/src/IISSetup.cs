/*
 * A Windows Forms wizard that prepares a local IIS server and the local SQL Server instances for a
 * web application. On load it reads the IIS version from the registry, starts the W3SVC service,
 * lists the IIS sites and proposes a physical path taken from the executable's folder. The
 * Continue button runs Setup1. Setup1 creates the folder, registers ASP.NET, creates or updates
 * the site, application and virtual directory, and gives the pool identity rights on the folder.
 * It then grants that identity a SQL login on each registered instance through osql. Last, it
 * either offers an upgrade tool or opens the install page in a browser. Every error is shown in a
 * message box.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Security.AccessControl;
using System.ServiceProcess;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using Microsoft.Win32;
using Microsoft.Web.Administration;

namespace iis7setup
{
    public class IISSetup : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button goButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox siteComboBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox virtualDirectoryTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox physicalPathTextBox;
        private System.Windows.Forms.Label helpLabel;
        private System.Windows.Forms.FolderBrowserDialog physicalPathFolderBrowserDialog;
        private System.Windows.Forms.Button selectPhysicalPathButton;
        private System.Windows.Forms.Button cancelButton;

        string _log = String.Empty;
        #region Setup Entry Logic


        public IISSetup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows each message in a modal box, so every problem reported during setup pauses the
        /// work until the user dismisses it.
        /// </summary>
        public void Log(string text)
        {
            MessageBox.Show(text);
        }

        private void IISSetup_Load(object sender, EventArgs e)
        {
            helpLabel.Text = @"Internet Information Services Configuration and SQL configuration

This application will configure IIS and MSSQL for Renridor HelpDesk. You can also perform this task manually by following the instructions provided in help files.

If you prefer to perform the server configuration manually, you can cancel this dialog and follow the help file instructions.";

            // check IIS version and installation
            IISVersion iisVersion = GetIISVersion();

            // Only None and the three older versions named below close the form. IIS4, IIS7 and
            // Unknown, which covers any major version above 7, go on to setup.
            if (IISVersion.None == iisVersion)
            {
                MessageBox.Show("No IIS web server detected. Internet Information Services need to be installed in order to continue.");
                this.Close();
            }

            else if (iisVersion == IISVersion.IIS6 || iisVersion == IISVersion.IIS51 || iisVersion == IISVersion.IIS5)
            {
                // close this setup app and log to help file instructions for version 6
                this.Close();
            }
            try
            {
                // Any status other than Running or StartPending triggers Start. WaitForStatus has
                // no timeout here, so the form blocks until the service reports Running.
                ServiceController service = new ServiceController("W3SVC");

                if (service != null
                    && service.Status != ServiceControllerStatus.Running
                    && service.Status != ServiceControllerStatus.StartPending)
                {
                    service.Start();
                    service.WaitForStatus(ServiceControllerStatus.Running);
                }
            }
            catch (Exception ex)
            {
                Log("Attempt to start IIS has failed. Setup process cannot continue unless IIS is running. Exception: " + ex.Message);
            }
            try
            {
                // Fills the combo with every site name and selects the first one. With no sites,
                // setting index 0 throws into the catch and leaves the combo empty, and Setup1
                // then uses whatever text the user types.
                using (ServerManager serverMgr = new ServerManager())
                {
                    
                    foreach (Site webSite in serverMgr.Sites)
                    {
                        siteComboBox.Items.Add(webSite.Name);
                    }

                    siteComboBox.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Log("Exception occured while trying to enumerate available IIS web sites. Exception: " + ex.Message);
            }

            // The path is lower-cased before its folder is taken, so the EndsWith test below also
            // matches a folder named Setup. The proposed path is shown in lower case. For example,
            // C:\Apps\HD\Setup\iis7setup.exe becomes c:\apps\hd.
            string physicalPath = System.Windows.Forms.Application.ExecutablePath.ToLowerInvariant();
            physicalPath = Path.GetDirectoryName(physicalPath);
          

            // are we running in ./setup folder? if so strip it off
            if (physicalPath.EndsWith("setup"))
            {
                physicalPath = Path.GetDirectoryName(physicalPath);
            }

            physicalPathTextBox.Text = physicalPath;
        }

        #endregion

        #region IIS Site and SQL server configurartion logic
        private void goButton_Click(object sender, EventArgs e)
        {
            

            Setup1();

           
            
        }

        /// <summary>
        /// Each stage has its own try/catch so that later stages still run. Only failing to create
        /// the physical path, or to find or create the site, stops the sequence.
        /// </summary>
        private void Setup1()
        {
            // Reads the three form fields. Port 80 is used only when a new site has to be created.
            string siteName = siteComboBox.Text;
            string physicalPath = physicalPathTextBox.Text;
            string virtualPath = virtualDirectoryTextBox.Text;
            int portNumber = 80;

            // Normalises the virtual path to one leading slash with no trailing slash or spaces. A
            // blank value or "/" becomes "/", " /help/ " becomes "/help", and "a/b" becomes
            // "/a/b".
            if (String.Empty == virtualPath.Trim())
            {
                virtualPath = "/";
            }
            else
            {
                virtualPath = "/" + virtualPath.Trim(new char[] { '/', ' ' });
            }

            // The folder must exist before IIS points at it and before its ACL is read later.
            // Failing here is one of the two stops.
            try
            {
                if (!Directory.Exists(physicalPath))
                {
                    Directory.CreateDirectory(physicalPath);
                }
            }
            catch (Exception ex)
            {
                Log("Attempt to create the physical path [" + physicalPath + "] has failed. Setup process cannot continue. Exception: " + ex.Message);
                return;
            }

            // One ServerManager is shared by every stage below and disposed in the finally, so
            // each CommitChanges call writes through the same instance.
            ServerManager serverMgr = new ServerManager();
            try
            {
                // install asp.net
                try
                {
                    // Runs aspnet_regiis.exe -i from the folder of the runtime this process is
                    // running on. The call blocks until the tool exits, and its exit code is not
                    // checked.
                    string netfxFolder = RuntimeEnvironment.GetRuntimeDirectory();
                    string aspnet_regiis_path = Path.Combine(netfxFolder, "aspnet_regiis.exe");
                    string aspnet_regiis_args = "-i";
                    ProcessStartInfo pi = new ProcessStartInfo(aspnet_regiis_path, aspnet_regiis_args);
                    pi.WindowStyle = ProcessWindowStyle.Hidden;
                    pi.UseShellExecute = false;
                    pi.CreateNoWindow = true;

                    // start the process
                    Process.Start(pi).WaitForExit();
                }
                catch(Exception ex)
                {
                    Log("Attempt to install ASP.NET on IIS has failed. The setup will attempt to continue. Exception: " + ex.Message);
                }

                // A null result here means the site is created in the next stage.
                Site webSite = serverMgr.Sites.SingleOrDefault(o => o.Name == siteName);

                // configure IIS web site
                string websiteUrl = String.Empty;
                try
                {


                    #region website configuration

                    // A missing site is created on port 80 with the chosen folder as its root. An
                    // existing site keeps its bindings and root.
                    if (webSite == null)
                    {
                        webSite = serverMgr.Sites.Add(siteName, physicalPath, portNumber);
                    }


                    webSite.ServerAutoStart = true;

                    // The application is matched by the normalised virtual path, so "/" reuses the
                    // site's root application. The root virtual directory inside it is then
                    // pointed at the chosen folder, even when it already existed.
                    Microsoft.Web.Administration.Application application = webSite.Applications.SingleOrDefault(o => o.Path == virtualPath);

                    if (application == null)
                    {
                        application = webSite.Applications.Add(virtualPath, physicalPath);
                    }

                    VirtualDirectory virtualDirectory = application.VirtualDirectories.SingleOrDefault(o => o.Path == "/");

                    if (virtualDirectory == null)
                    {
                        virtualDirectory = application.VirtualDirectories.Add("/", physicalPath);
                    }

                    virtualDirectory.PhysicalPath = physicalPath;
                    // The pool is set by name. If that pool cannot be read later, the identity
                    // lookup in the permissions stage fails into its catch and user stays empty.
                    application.ApplicationPoolName = "Classic .NET AppPool";

                    // Commits the site, application and directory changes before the bindings are
                    // read. The pool identity stage may commit again.
                    serverMgr.CommitChanges();

                    string[] bindings = webSite.Bindings[0].BindingInformation.Split(':');

                    // if localhost - fill it in
                    if (bindings == null)
                    {
                        websiteUrl = "http://localhost/" + virtualPath;
                    }

                    else
                    {
                        string host_name = bindings[2];

                        if (bindings[2] == string.Empty)
                        {
                            host_name = "localhost";
                        }

                        // Port 80 is left out of the URL. Any other port is written after a colon.
                        if (bindings[1] != "80")
                        {
                            websiteUrl = "http://" + host_name + ":" + bindings[1];
                        }

                        else
                        {

                            websiteUrl = "http://" + host_name;
                        }

                        // virtualPath always starts with a slash here, so this branch always runs.
                        // "/help" appends "/help", while "/" appends a bare slash that is trimmed
                        // before the install page is opened.
                        if (String.Empty != virtualPath)
                        {
                            websiteUrl = websiteUrl + "/" + virtualPath.Trim(new char[] { '/' });
                        }
                    }

                    #endregion
                }
                catch (Exception ex)
                {
                    // webSite is null only if the site could be neither found nor created, which
                    // is the second stop. Any other failure is reported and setup goes on, with
                    // websiteUrl possibly still empty.
                    if (webSite == null)
                    {
                        Log("Attempt to create/find the IIS web site has failed. Setup process cannot continue. Exception: " + ex.Message);
                        return;
                    }

                    else
                    {
                        Log("An exception occured while attempting to configure the IIS web site. The setup will attempt to continue. Exception: " + ex.Message);
                    }
                }

                #region permissions to file system
                // find out the process user for the application pool
                string user = String.Empty;

                try
                {
                    // Looks up the application again by path. If it was never created, the null
                    // application throws, the catch leaves user empty, and the folder permission
                    // stage is skipped.
                    Microsoft.Web.Administration.Application application = webSite.Applications.SingleOrDefault(o => o.Path == virtualPath);

                    ApplicationPool applicationPool = serverMgr.ApplicationPools[application.ApplicationPoolName];

                    // Turns the pool identity into a Windows account name, which is used both for
                    // the folder ACL and for CREATE LOGIN FROM WINDOWS. A specific-user name
                    // without a backslash is qualified with the current user's domain, so "svc"
                    // becomes DOMAIN\svc.
                    switch (applicationPool.ProcessModel.IdentityType)
                    {
                        case ProcessModelIdentityType.LocalSystem:
                            user = "NT AUTHORITY\\SYSTEM"; break;
                        case ProcessModelIdentityType.LocalService:
                            user = "NT AUTHORITY\\LOCAL SERVICE"; break;
                        case ProcessModelIdentityType.NetworkService:
                            user = "NT AUTHORITY\\NETWORK SERVICE"; break;
                        case ProcessModelIdentityType.SpecificUser:
                            user = applicationPool.ProcessModel.UserName.Contains("\\")
                                ? applicationPool.ProcessModel.UserName
                                : Environment.UserDomainName + "\\" + applicationPool.ProcessModel.UserName;
                            break;
                        case ProcessModelIdentityType.ApplicationPoolIdentity:
                            {
                                // this is a new IIS 7.5 option where a user named appoolidentity is created
                                // this requires a valid login to be added to the SQL server
                                // for now we will handle it by switching to NetworkService account
                                applicationPool.ProcessModel.IdentityType = ProcessModelIdentityType.NetworkService;
                                serverMgr.CommitChanges();
                                user = "NT AUTHORITY\\NETWORK SERVICE";
                                break;
                            }
                    }
                }
                catch (Exception ex)
                {
                    Log("An exception occured while attempting to detect the user IIS web site is running under. You may need to manually configure the SQL settings by following SQL configuration procedure described in the help. The setup will attempt to continue. Exception: " + ex.Message);
                }

                try
                {
                    // set user permissions on the file system for the physical path
                    if (!String.IsNullOrEmpty(user))
                    {
                        // Adds two full-control allow rules. The first applies to the folder
                        // itself; the second is inherit-only and flows to child folders and files,
                        // so content added later gets the same rights. The ACL is read, changed
                        // and written back as a whole.
                        DirectoryInfo info = new DirectoryInfo(physicalPath);
                        DirectorySecurity sec = info.GetAccessControl();
                        sec.AddAccessRule(new FileSystemAccessRule(user, FileSystemRights.FullControl, AccessControlType.Allow));
                        sec.AddAccessRule(new FileSystemAccessRule(user, FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly, AccessControlType.Allow));
                        info.SetAccessControl(sec);
                    }
                }
                catch (Exception ex)
                {
                    Log(String.Format("An exception occured while attempting to set file write permissions for user [{0}] on physical path [{1}]. These permissions are required for HelpDesk to function and will need to be set manually. Exception: {2}", user, physicalPath, ex.Message));
                }
                #endregion

                // configure sql server
                try
                {
                    // {0} sits inside string literals and {1} inside bracketed identifiers, which
                    // is why the user name is escaped two ways below: single quotes are doubled
                    // for {0} and closing brackets for {1}. Both branches end with the login in
                    // the sysadmin and dbcreator roles, so running setup again on the same
                    // instance repeats the grants instead of failing on an existing login.
                    string createLoginStatement = @"
IF NOT EXISTS(SELECT name FROM master.dbo.syslogins WHERE name = '{0}')
    BEGIN
        CREATE LOGIN [{1}] FROM WINDOWS;
        exec sp_addsrvrolemember N'{0}', 'sysadmin';
        exec sp_addsrvrolemember N'{0}', 'dbcreator';
        GRANT ALL TO [{1}];
        GRANT CREATE ANY DATABASE TO [{1}];
        GRANT CONNECT SQL TO [{1}];
    END
ELSE
    BEGIN
        ALTER LOGIN [{1}] ENABLE;
        exec sp_addsrvrolemember N'{0}', 'sysadmin';
        exec sp_addsrvrolemember N'{0}', 'dbcreator';
        GRANT ALL TO [{1}];
        GRANT CREATE ANY DATABASE TO [{1}];
        GRANT CONNECT SQL TO [{1}];
    END
";
                    // osqlPath is null when no client tools key leads to an existing osql.exe.
                    // Process.Start then throws for each instance, and each instance is reported
                    // on its own.
                    string osqlPath = GetOSQLPath();

                    string loginLiteral = user.Replace("'", "''");
                    string loginIdentifier = user.Replace("]", "]]");

                    // EnumerateSqlServers returns null when no instances are registered. The
                    // foreach then throws, and the outer catch tells the user to configure SQL
                    // manually.
                    foreach (string instance in this.EnumerateSqlServers())
                    {
                        try
                        {
                            // osql connects with Windows authentication (-E) to the instance and
                            // runs the whole formatted statement as one quoted -Q query. Its
                            // output goes to a fixed file on drive C.
                            ProcessStartInfo pi = new ProcessStartInfo(osqlPath, " -E -S " + instance + " -Q \"" + String.Format(createLoginStatement, loginLiteral, loginIdentifier) + "\" -o c:\\helpdesk_sql_errors.txt");
                            pi.WindowStyle = ProcessWindowStyle.Hidden;
                            pi.UseShellExecute = false;
                            pi.CreateNoWindow = true;

                            // start the process
                            Process.Start(pi).WaitForExit();
                        }

                        catch (Exception ex)
                        {
                            Log("Attempt to set user permissions [" + user + "] for SQL Server [" + instance + "] has failed. Details can be found in [c:\\helpdesk_sql_errors.txt]. Exception: " + ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log("An exception while attempting to enumerate and configure SQL servers has occured. You will need to configure SQL permissions manually by following help file instructions. Exception: " + ex.Message);
                }

                // start the website and open it in the browser
                try
                {
                    // The site is started first in this stage. If Start throws, neither the
                    // upgrade prompt nor the browser runs.
                    webSite.Start();

                    // check if we need to run upgrade
                    if (this.RunUpgradeIfRequired())
                    {
                        DialogResult result = MessageBox.Show("Upgradable database was found. Would you like to run the upgrade application first?", "Upgrade", MessageBoxButtons.YesNo);

                        if (result == DialogResult.Yes)
                        {
                            // start upgrade appliaction
                            string upgradeToolPath = System.Windows.Forms.Application.ExecutablePath.ToLowerInvariant();
                            upgradeToolPath = Path.GetDirectoryName(upgradeToolPath);
                            upgradeToolPath = Path.Combine(upgradeToolPath, "UpgradePHD4ToPHD5.exe");
                            Process.Start(upgradeToolPath);
                        }
                    }

                    else
                    {
                        // start the browser
                        websiteUrl = websiteUrl.TrimEnd(new char[] { '/' }) + "/install?database=RenridorHelpDesk";
                        Process.Start(websiteUrl);
                    }
                }
                catch(Exception ex)
                {
                    Log("An exception while attempting to start the website and open help desk in a browser has occured. Exception: " + ex.Message);
                }
            }
            finally
            {
                // cleanup
                if (serverMgr != null)
                {
                    serverMgr.Dispose();
                }
            }

            // The form closes on every path except the two early returns, which leave it open for
            // another try.
            this.Close();
        }

        private void selectPhysicalPathButton_Click(object sender, EventArgs e)
        {
            if (physicalPathFolderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                physicalPathTextBox.Text = physicalPathFolderBrowserDialog.SelectedPath;
            }
        }

        #endregion

        #region Database connection utilities

        /// <summary>
        /// Only detects, it does not upgrade. It returns true at the first database, on any local
        /// instance, that passes IsValidDatabase; no registered instance means nothing to upgrade. A
        /// failed Open is not caught here and lands in the caller's catch, so the install page is
        /// not opened.
        /// </summary>
        private bool RunUpgradeIfRequired()
        {
            foreach (string instance in this.EnumerateSqlServers() ?? new string[0])
            {
                // enumerate db's
                string[] databaseNames = this.EnumerateDatabases(instance);
                
                foreach (string database in databaseNames)
                {
                    string cs = ConnectionString(instance, database);

                    // Each database gets its own Windows-authenticated connection, which the using
                    // block closes before the next one opens.
                    using (IDbConnection connection = new SqlConnection(cs))
                    {
                        connection.Open();

                        // check for valid HD tables and version
                        if (IsValidDatabase(connection))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        // returns connection string without user ccredentials
        public string ConnectionString(string server)
        {
            string connectionString = "data source={0};Integrated Security=SSPI;";
            return String.Format(connectionString, server);
        }

        // returns connection string without user ccredentials
        public string ConnectionString(string server, string database)
        {
            string connectionString = "data source={0};Integrated Security=SSPI;database={1};";
            return String.Format(connectionString, server, database);
        }

        /// <summary>
        /// Lists every database on the server except the four system ones. On any failure,
        /// including a failed connection, it returns the names read so far, which may be none.
        /// </summary>
        private string[] EnumerateDatabases(string server)
        {
            List<string> databases = new List<string>();

            try
            {
                using (SqlConnection connection = new SqlConnection(ConnectionString(server)))
                {
                    connection.Open();

                    using (SqlCommand command = new SqlCommand("SELECT name FROM master.dbo.sysdatabases", connection))
                    {
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string name = reader[0] as string;

                                switch (name)
                                {
                                    case "model":
                                    case "master":
                                    case "msdb":
                                    case "tempdb":
                                        // This continue goes to the next reader row and skips Add,
                                        // because the switch has no loop of its own.
                                        continue;
                                }

                                databases.Add(name);
                                
                            }
                        }
                    }
                }
            }

            catch
            {
            }

            return databases.ToArray();
        }

        // test if the database represents a valid helpdesk database
        public bool IsValidDatabase(string server, string username, string password, string database)
        {
            string connectionString = ConnectionString(server, username, password, database);

            using (IDbConnection connection = new SqlConnection(connectionString))
            {
                try
                {
                    // A connection that cannot be opened counts as not valid rather than as an
                    // error. Failures in the table and version checks are caught inside those
                    // methods.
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

        // test if the database represents a valid helpdesk database
        // NOTE: assume connection is already open
        private bool IsValidDatabase(IDbConnection connection)
        {
            // check for existence of core tables
            if (this.TableExists("DatabaseVersion", connection) &&
                this.TableExists("Users", connection) &&
                this.TableExists("Options", connection))
            {
                // check database version
                HelpdeskDatabaseVersion databaseVersion = this.ReadDatabaseVersion(connection);
                if (databaseVersion != null && 0 > databaseVersion.CompareTo(HelpdeskDatabaseVersion.CurrentVersion) && 0 <= databaseVersion.CompareTo(new HelpdeskDatabaseVersion("4.0.7.0")))
                {
                    // tests have passed - this database represents a valid upgradable helpdesk database
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses Windows authentication when the user name is null, empty or whitespace. Otherwise
        /// it uses SQL authentication with the given user and password.
        /// </summary>
        public string ConnectionString(string server, string username, string password, string database)
        {
            if (String.IsNullOrEmpty(username) || username.Trim() == string.Empty)
            {
                return this.ConnectionString(server, database);
            }

            string s = "data source={0};uid={1};pwd={2};database={3};";
            return String.Format(s, new object[] { server, username, password, database });
        }

        /// <summary>
        /// Counts only base tables, not views, and matches the name in any schema. Any error,
        /// including a connection that is not a SqlConnection and so fails the cast, reads as
        /// absent.
        /// </summary>
        private bool TableExists(string tableName, IDbConnection connection)
        {
            try
            {
                string sql = 
                                @" IF EXISTS (SELECT 1 
                                FROM INFORMATION_SCHEMA.TABLES 
                                WHERE TABLE_TYPE='BASE TABLE' 
                                AND TABLE_NAME=@tableName) 
                                    SELECT 1 
                            ELSE 
                                SELECT 0";

                using (SqlCommand command = new SqlCommand(sql, (SqlConnection)connection))
                {
                    command.Parameters.AddWithValue("@tableName", tableName);
                    return ((int)command.ExecuteScalar() == 1);
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads only the first row of DatabaseVersion and trims its value before parsing. An empty
        /// table, a missing, null or empty VersionNumber, or a value that does not parse all give
        /// null.
        /// </summary>
        private HelpdeskDatabaseVersion ReadDatabaseVersion(IDbConnection connection)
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
                            string versionNumber = reader["VersionNumber"] as string;

                            if (!String.IsNullOrEmpty(versionNumber))
                            {
                                versionNumber = versionNumber.Trim();
                            }

                            else
                            {
                                return null;
                            }

                            return new HelpdeskDatabaseVersion(versionNumber);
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

        /// <summary>
        /// Tries four client tools registry keys in the fixed order shown. It returns the first
        /// osql.exe that exists on disk, or null if none does.
        /// </summary>
        private string GetOSQLPath()
        {
            // check what verisons are installed
            // SQL 2012
            string path = GetOSQLPath(@"SOFTWARE\Microsoft\Microsoft SQL Server\110\Tools\ClientSetup");

            if (path != null)
                return path;            

            // SQL 2008
            path = GetOSQLPath(@"SOFTWARE\Microsoft\Microsoft SQL Server\100\Tools\ClientSetup");
            
            if (path != null)
                return path;

            // SQL 2005
            path = GetOSQLPath(@"SOFTWARE\Microsoft\Microsoft SQL Server\90\Tools\ClientSetup");
            
            if (path != null)
                return path;
            
            // SQL 2000
            path = GetOSQLPath(@"SOFTWARE\Microsoft\Microsoft SQL Server\80\Tools\ClientSetup");
            
            if (path != null)
                return path;

            // not installed
            return null;
        }

        /// <summary>
        /// SQLPath names the tools folder. A trailing backslash is dropped before \Binn\osql.exe is
        /// added, so "C:\Tools" and "C:\Tools\" both give C:\Tools\Binn\osql.exe.
        /// </summary>
        private string GetOSQLPath(string key)
        {
            RegistryKey SQLKey = GetLocalMachineKey(key);

            if (SQLKey != null)
            {
                object SQLPathObj = SQLKey.GetValue("SQLPath");

                if (SQLPathObj is string)
                {
                    string path = (SQLPathObj as string).TrimEnd('\\') + @"\Binn\osql.exe";

                    if (File.Exists(path))
                    {
                        return path;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null both when the key does not exist and when opening it throws. Only the
        /// thrown case shows a message.
        /// </summary>
        private RegistryKey GetLocalMachineKey(string subkey)
        {
            RegistryKey key = null;

            try
            {
                key = Registry.LocalMachine.OpenSubKey(subkey);
            }
            catch
            {
                Log("Failed to open " + subkey + ". Please make sure you are running as Administrator or that you have sufficient permissions to read Windows Registry.");
            }

            return key;
        }

        /// <summary>
        /// Maps the default instance MSSQLSERVER, in any case, to "(local)" and a named instance to
        /// "(local)\NAME". Returns null when the key is missing or InstalledInstances is not an array.
        /// </summary>
        private string[] EnumerateSqlServers()
        {
            List<string> instances = new List<string>();

            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server"))
            {
                // A multi-string registry value arrives as a string array, which passes the Array
                // test below. A missing key leaves o null and leads to the null return.
                object o = k?.GetValue("InstalledInstances");
                if (o is System.Array)
                {
                    // check if standard installation exists
                    foreach (string s in o as string[])
                    {
                        if (String.Compare(s, "MSSQLSERVER", true) == 0)
                        {
                            instances.Add(@"(local)");
                        }
                        else
                        {
                            instances.Add(@"(local)\" + s);
                        }
                    }

                    return instances.ToArray();
                }
            }

            return null;
        }

        /// <summary>
        /// Reads MajorVersion from the InetStp key. 4, 6 and 7 map directly, while 5 also needs
        /// MinorVersion 0 or 1. Any other value, or a value that is not an integer, gives Unknown.
        /// A missing key gives None.
        /// </summary>
        private IISVersion GetIISVersion()
        {
            RegistryKey iisKey = GetLocalMachineKey(@"SOFTWARE\Microsoft\InetStp");

            if (iisKey == null)
            {
                return IISVersion.None;
            }

            object o = iisKey.GetValue("MajorVersion");

            if (o is int)
            {
                int iis = (int)o;

                if (iis == 4)
                {
                    return IISVersion.IIS4;
                }
                else if (iis == 5)
                {
                    o = iisKey.GetValue("MinorVersion");

                    if (o is int)
                    {
                        int iisSub = (int)o;

                        if (iisSub == 0)
                        {
                            return IISVersion.IIS5;
                        }

                        else if (iisSub == 1)
                        {
                            return IISVersion.IIS51;
                        }
                    }
                }

                else if (iis == 6)
                {
                    return IISVersion.IIS6;
                }

                else if (iis == 7)
                {
                    // IIS 7, IIS 7.5
                    return IISVersion.IIS7;
                }
            }

            return IISVersion.Unknown;
        }

        /// <summary>
        /// Binds a listener on the port and releases it at once. A SocketException, such as when
        /// the port is already bound, means the port is in use. Other exceptions propagate to the
        /// caller.
        /// </summary>
        private bool IsPortUsed(int port)
        {
            try
            {
                TcpListener tcpListener = new TcpListener(port);
                tcpListener.Start();
                tcpListener.Stop();
            }
            catch (SocketException)
            {
                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Disposes the designer components only on an explicit Dispose, not during finalization.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed-size form with the help text, site combo, virtual directory field,
        /// physical path field with its folder picker button, and the Continue and Cancel buttons.
        /// It also wires the Load handler and the three click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.goButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.siteComboBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.virtualDirectoryTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.physicalPathTextBox = new System.Windows.Forms.TextBox();
            this.helpLabel = new System.Windows.Forms.Label();
            this.physicalPathFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.selectPhysicalPathButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // goButton
            // 
            this.goButton.Location = new System.Drawing.Point(136, 313);
            this.goButton.Name = "goButton";
            this.goButton.Size = new System.Drawing.Size(98, 30);
            this.goButton.TabIndex = 0;
            this.goButton.Text = "Continue";
            this.goButton.UseVisualStyleBackColor = true;
            this.goButton.Click += new System.EventHandler(this.goButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 140);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(28, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Site:";
            // 
            // siteComboBox
            // 
            this.siteComboBox.FormattingEnabled = true;
            this.siteComboBox.Location = new System.Drawing.Point(15, 157);
            this.siteComboBox.Name = "siteComboBox";
            this.siteComboBox.Size = new System.Drawing.Size(323, 21);
            this.siteComboBox.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 190);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(84, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Virtual Directory:";
            // 
            // virtualDirectoryTextBox
            // 
            this.virtualDirectoryTextBox.Location = new System.Drawing.Point(15, 207);
            this.virtualDirectoryTextBox.Name = "virtualDirectoryTextBox";
            this.virtualDirectoryTextBox.Size = new System.Drawing.Size(323, 20);
            this.virtualDirectoryTextBox.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 239);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(71, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Physical Path";
            // 
            // physicalPathTextBox
            // 
            this.physicalPathTextBox.Location = new System.Drawing.Point(15, 256);
            this.physicalPathTextBox.Name = "physicalPathTextBox";
            this.physicalPathTextBox.Size = new System.Drawing.Size(282, 20);
            this.physicalPathTextBox.TabIndex = 6;
            // 
            // helpLabel
            // 
            this.helpLabel.Location = new System.Drawing.Point(13, 13);
            this.helpLabel.Name = "helpLabel";
            this.helpLabel.Size = new System.Drawing.Size(331, 127);
            this.helpLabel.TabIndex = 7;
            // 
            // selectPhysicalPathButton
            // 
            this.selectPhysicalPathButton.Location = new System.Drawing.Point(304, 256);
            this.selectPhysicalPathButton.Name = "selectPhysicalPathButton";
            this.selectPhysicalPathButton.Size = new System.Drawing.Size(34, 23);
            this.selectPhysicalPathButton.TabIndex = 8;
            this.selectPhysicalPathButton.Text = "...";
            this.selectPhysicalPathButton.UseVisualStyleBackColor = true;
            this.selectPhysicalPathButton.Click += new System.EventHandler(this.selectPhysicalPathButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(240, 313);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(98, 30);
            this.cancelButton.TabIndex = 9;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // IISSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(356, 365);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.selectPhysicalPathButton);
            this.Controls.Add(this.helpLabel);
            this.Controls.Add(this.physicalPathTextBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.virtualDirectoryTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.siteComboBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.goButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "IISSetup";
            this.Text = "IIS Setup";
            this.Load += new System.EventHandler(this.IISSetup_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
