/*
 * Runs as a Windows Forms dialog that prepares a local IIS 5, 5.1 or 6 server and the local SQL
 * Server instances for the help desk web application. On load it reads the IIS version from the
 * registry, starts the web service, lists the IIS sites and proposes a physical path. Pressing
 * Continue runs Setup, which creates the folder, registers ASP.NET, creates or reuses the virtual
 * directory, works out the account the site runs under and grants that account file and SQL
 * rights. It then either offers an upgrade tool, when a local database holds an older help desk
 * schema, or opens the install page in the browser. Most failures are shown in a message box and
 * Setup carries on; only a folder that can't be created or a site that can't be found stops it
 * early.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.DirectoryServices;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceProcess;

using Microsoft.Win32;
using Renridor.ServiceDesk.InstallLibrary;

using System.Windows.Forms;

using System.Security.AccessControl;
using System.Security.Principal;

namespace iis6setup
{
	/// <summary>
	/// Form whose Load handler fills in defaults and whose Setup method, started from the Continue
	/// button, performs every configuration step in order.
	/// </summary>
	public class IISSetup : System.Windows.Forms.Form
	{
		/// <summary>
		/// InitializeComponent wires the Load and button Click handlers, so the form's work only
		/// begins once it loads.
		/// </summary>
		public IISSetup()
		{
			InitializeComponent();
		}
		
		private string _log = string.Empty;
		
		/// <summary>
		/// Shows each message in a modal box, so every report pauses the running step until the
		/// user dismisses it.
		/// </summary>
		public void Log(string text)
		{
            System.Windows.Forms.MessageBox.Show(text);
		}

        // Enable init
        private void IISSetup_Load(object sender, EventArgs e)
        {
            // Runs when the form loads. It decides whether IIS is usable, starts the web service,
            // lists the sites and proposes a physical path, and leaves all real changes to Setup.
            helpLabel.Text =
                "Internet Information Services Configuration and SQL configuration\r\n\r\n" +
                "This application will configure IIS and MSSQL for Renridor HelpDesk. You can also perform this task manually by following the instructions provided in help files.\r\n\r\n" +
                "If you prefer to perform the server configuration manually, you can cancel this dialog and follow the help file instructions.";

		    // find the IIS version

		    IISVersion iisVersion =  GetIISVersion();
            // GetIISVersion returns None only when the InetStp registry key can't be opened. Any
            // version other than 5, 5.1 or 6, including Unknown, IIS4 and IIS7, closes the dialog
            // without a message.
            if (IISVersion.None == iisVersion)
		    {
                System.Windows.Forms.MessageBox.Show("No IIS web server detected. Internet Information Services need to be installed in order to continue.");
		        this.Close();
		    }
            else if (
                (iisVersion != IISVersion.IIS6) &&
                (iisVersion != IISVersion.IIS51) &&
                (iisVersion != IISVersion.IIS5) )
            {
                this.Close();
            }

            // try to start IIS
            try
            {
                // W3SVC is the service name of the IIS web publishing service. A service that is
                // already running or starting is left alone. WaitForStatus has no timeout, so the
                // dialog blocks until the service reports Running.
                ServiceController iisServiceController = new ServiceController("W3SVC");
                if (iisServiceController != null &&
                    (ServiceControllerStatus.Running != iisServiceController.Status && ServiceControllerStatus.StartPending != iisServiceController.Status ))
                {
                    iisServiceController.Start();

                    iisServiceController.WaitForStatus(ServiceControllerStatus.Running);
                }
            }
            catch (Exception ex)
            {
                this.Log("Attempt to start IIS has failed. Setup process cannot continue unless IIS is running. Exception: " + ex.Message);
            }

            // attempt to populate the web servers list
            try
            {

                // Children of the w3svc metabase node include sites, whose SchemaClassName is
                // IIsWebServer, and other nodes such as the application pool container. Only sites
                // with a ServerComment are listed, and Setup later matches the chosen text against
                // that same property.
                DirectoryEntry w3svc = new DirectoryEntry(@"IIS://localhost/w3svc");
                
                // enumerate all sites
                foreach (DirectoryEntry site in w3svc.Children)
                {
                    if (site.SchemaClassName == "IIsWebServer" && site.Properties["ServerComment"].Value != null)
                    {
                        this.siteComboBox.Items.Add(site.Properties["ServerComment"].Value.ToString());
                    }
                }

                // select the first entry
                this.siteComboBox.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // If no site was added, setting SelectedIndex to 0 throws and ends up here,
                // leaving the combo box empty.
                this.Log("Exception occured while trying to enumerate available IIS web sites. Exception: " + ex.Message);
            }

            // populate the physical path textbox
            string path = Application.ExecutablePath.ToLowerInvariant();
            // The path is lower-cased first, so the EndsWith test below ignores case. For an
            // executable at C:\App\Setup\tool.exe, the directory c:\app\setup ends in setup, so
            // the proposed path becomes c:\app.
            path = Path.GetDirectoryName(path); ;
            // if we're in the setup folder
            if (path.EndsWith("setup"))
            {
                path = Path.GetDirectoryName(path);
            }
            // This is only a default; the user may edit it or pick another folder through
            // selectPhysicalPathButton_Click before pressing Continue.
            this.physicalPathTextBox.Text = path;
        }

        /// <summary>
        /// Setup runs synchronously on the UI thread, so the dialog doesn't respond until every
        /// step and every external process it waits for has finished.
        /// </summary>
        private void goButton_Click(object sender, EventArgs e)
        {
            this.Setup();
        }

        /// <summary>
        /// Performs the steps in a fixed order because later steps use values found by earlier
        /// ones. serverId from the site lookup feeds every metabase path and the aspnet_regiis
        /// call, browsePath from the bindings feeds the final browser launch, and httpUser from the
        /// identity lookup feeds both the folder ACL and the SQL logins. Each step has its own
        /// try/catch, so one failure is reported and the rest still run.
        /// </summary>
        private void Setup()
        {
            // get all the parameters

            string serverName = this.siteComboBox.SelectedItem as string;
            // SelectedItem is null when the combo box is empty. The site lookup below then matches
            // nothing and Setup stops.
            string physicalPath = this.physicalPathTextBox.Text;
            string virtualDir = this.virtualDirectoryTextBox.Text;
            // Leading and trailing slashes and spaces are removed so the name can be joined into
            // metabase paths. For example, " /helpdesk/ " becomes helpdesk, and a blank entry
            // becomes empty, which means the site root itself is configured.
            virtualDir = virtualDir.Trim('/',' ');
            
            // make sure the physical path exists

            try
            {
                // CreateDirectory also creates any missing parent folders. A path that can't be
                // created stops Setup, because the virtual directory, ACL and ASP.NET steps all
                // point at it.
                if (!Directory.Exists(physicalPath))
                {
                    Directory.CreateDirectory(physicalPath);
                }
            }
            catch (Exception ex)
            {
                this.Log("Attempt to create the physical path [" + physicalPath + "] has failed. Setup process cannot continue. Exception: " + ex.Message);
                return;
            }

            // attempt to install asp.net on iis
            try
            {
                // GetRuntimeDirectory is the folder of the CLR running this tool, so aspnet_regiis
                // -i installs the ASP.NET version that matches that runtime. WaitForExit makes the
                // next step start only after registration has finished.
                string systemInfoPath = RuntimeEnvironment.GetRuntimeDirectory();
                string aspnet_regiisPath = Path.Combine(systemInfoPath, "aspnet_regiis.exe");
                string aspnet_regiisArgs = "-i";
                ProcessStartInfo startInfo = new ProcessStartInfo(aspnet_regiisPath, aspnet_regiisArgs);
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                Process.Start(startInfo).WaitForExit();
            }
            catch (Exception ex)
            {
                this.Log("Attempt to install ASP.NET on IIS has failed. The setup will attempt to continue. Exception: " + ex.Message);
            }

            // Zero means no site has been found yet. Site entries under w3svc are named by their
            // numeric id, which the loop parses. The outer catch reads serverId to tell whether
            // the site was never found, which stops Setup, or a later step failed, which doesn't.
            int serverId = 0;
            string browsePath = string.Empty;
            try
            {
                using (DirectoryEntry w3svc = new DirectoryEntry(@"IIS://localhost/w3svc"))
                { 
                    // find the required server id
                    foreach (DirectoryEntry site in w3svc.Children)
                    {
                        if (site.SchemaClassName == "IIsWebServer" &&
                            site.Properties["ServerComment"].Value != null &&
                            site.Properties["ServerComment"].Value.ToString() == serverName)
                        {
                            // found the site
                            serverId = int.Parse(site.Name);
                            // start it if it isn't already
                            site.Invoke("Start", null);
                            // Stops at the first site whose ServerComment equals the chosen name,
                            // after asking IIS to start it, so any later sites with the same name
                            // are ignored.
                            break;
                        }
                    }
                    // make sure a site is found, return if it isn't
                    if (serverId == 0)
                    {
                        this.Log("Web site [" + serverName + "] was not found. The setup cannot continue.");
                        return;
                    }
                }


                // When a virtual directory name is given, an existing IIsWebVirtualDir child of
                // the site root is reused; otherwise a new one is added. With an empty name, the
                // root entry itself receives the settings below.
                using (DirectoryEntry web = new DirectoryEntry(@"IIS://localhost/w3svc/" + serverId + @"/root"))
                {
                    // see if the virtual directory already exists ?
                    DirectoryEntry virtualDirectory = null;
                    if (virtualDir != string.Empty)
                    {
                        foreach (DirectoryEntry vDir in web.Children)
                        {
                            if (vDir.SchemaClassName == "IIsWebVirtualDir" &&
                                vDir.Name == virtualDir)
                            {
                                virtualDirectory = vDir;
                            }
                        }

                        // create the virtual directory
                        if (virtualDirectory == null)
                        {
                            virtualDirectory = web.Children.Add(virtualDir, "IIsWebVirtualDir");
                        }
                    }
                    else
                    {
                        virtualDirectory = web; 
                    }

                    // set the values and commit changes ...

                    // set the physical path
                    virtualDirectory.Invoke("Put", "Path", physicalPath);
                    // set the security
                    virtualDirectory.Invoke("Put", "AuthFlags", 1);
                    // set the permissions
                    virtualDirectory.Invoke("Put", "AccessRead", true);
                    // save changes
                    virtualDirectory.Invoke("SetInfo");

                    // set the directory to application
                    virtualDirectory.Invoke("AppCreate", true);

                    // commit the changes
                    virtualDirectory.CommitChanges();
                    // commit the changes
                    web.CommitChanges();
                }


                // we know the id, let's get the properties ...
                using (DirectoryEntry site = new DirectoryEntry(@"IIS://localhost/w3svc/" + serverId))
                {

                    // get the server bindings
                    PropertyValueCollection serverBindings = site.Properties["ServerBindings"];
                    // ServerBindings entries have the form IP:port:host-header. The property's
                    // Value is a single string for one binding and an object array for several, in
                    // which case only the first binding is used.
                    string[] browseSettings = null;
                    if (serverBindings.Value is string)
                    {
                        string serverBinding = serverBindings.Value as string;
                        browseSettings = serverBinding.Split(':');
                    }
                    else if (serverBindings.Value is object[])
                    {
                        object[] serverBinding = (object[])serverBindings.Value;
                        string server = serverBinding[0] as string;
                        browseSettings = server.Split(':');
                    }

                    if (browseSettings == null)
                    {
                        browsePath = @"http://" + "localhost" + @"/" + virtualDir;
                    }
                    else
                    {
                        string ip = browseSettings[2];
                        if (browseSettings[2] == string.Empty)
                        {
                            ip = "localhost";
                        }

                        if (browseSettings[1] != "80")
                        {
                            browsePath = "http://" + ip + ":" + browseSettings[1];
                        }
                        else
                        {
                            browsePath = "http://" + ip;
                        }
                        if ( string.Empty != virtualDir )
                        {
                            browsePath += @"/" + virtualDir;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // A failure before serverId is assigned, such as opening w3svc or parsing a site
                // name, stops Setup. Once the id is known, failures in the virtual directory or
                // binding steps are only reported, and browsePath may stay empty.
                if (serverId == 0)
                {
                    this.Log("Attempt to create/find the IIS web site has failed. Setup process cannot continue. Exception: " + ex.Message);
                    return;
                }
                else
                {
                    this.Log("An exception occured while attempting to configure the IIS web site. The setup will attempt to continue. Exception: " + ex.Message);
                }
            }

            // register asp.net on the web site
            try
            {
                string systemInfoPath = RuntimeEnvironment.GetRuntimeDirectory();
                string aspnet_regiisPath = Path.Combine(systemInfoPath, "aspnet_regiis.exe");
                // -s registers ASP.NET for the given metabase path. For site 1 and virtual
                // directory helpdesk the argument is -s w3svc/1/root/helpdesk; with an empty name
                // it ends at root/.
                string aspnet_regiisArgs = "-s w3svc/" + serverId + "/root/" + virtualDir;
                ProcessStartInfo startInfo = new ProcessStartInfo(aspnet_regiisPath, aspnet_regiisArgs);
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                Process.Start(startInfo).WaitForExit();
            }
            catch (Exception ex)
            {
                this.Log("Attempt to install ASP.NET on IIS has failed. The setup will attempt to continue. Exception: " + ex.Message);
            }

            // For Windows Server 2003
            if (this.GetIISVersion() == IISVersion.IIS6)
            {
                // The string passed below must match the exact name under which ASP.NET 2.0
                // appears in the IIS 6 web service extension list. If this call fails, the message
                // tells the user to enable it by hand, and Setup continues.
                try
                {
                    using (DirectoryEntry web = new DirectoryEntry(@"IIS://localhost/w3svc"))
                    {
                        // enable ASP service extension
                        web.Invoke("EnableWebServiceExtension", "ASP.NET v2.0.50727");
                    }
                }
                catch (Exception ex )
                {
                    this.Log("An exception occured while attempting to enable IIS ASP web service extension. You will need to manually enable ASP.NET for IIS by folowing help file instructions. Exception: " + ex.Message);
                }
            }


            // get the user under which IIS is running
            string httpUser = string.Empty;
            // httpUser stays empty if detection fails, and the ACL step then does nothing because
            // it checks for an empty name. domainName comes from the Winlogon DefaultDomainName
            // value and is only used to qualify a custom pool identity given without a domain.
            string domainName = string.Empty; ;
            try
            {
                domainName = GetDomainName();

                
                // On IIS 5 and 5.1 the web runtime account is the local ASPNET account, prefixed
                // with the local machine name.
                if (this.GetIISVersion() == IISVersion.IIS5 || this.GetIISVersion() == IISVersion.IIS51)
                {
                    // IIS 5 runs everything under aspnet user account
                    httpUser = Environment.MachineName + @"\ASPNET";
                }
                else
                {
                    
                    // get the app pool
                    using (DirectoryEntry iisService = new DirectoryEntry("IIS://localhost/w3svc/" + serverId + @"/root"))
                    {
                        // AppPoolId on the site root names the pool serving the site. When it is
                        // missing or blank, the account of the user running this tool is used
                        // instead.
                        string appPool = iisService.Properties["AppPoolId"].Value as string;
                        if (appPool == null || appPool.Trim()==string.Empty )
                        {
                            // this is IIS 6, when running in native mode under XP it doesn't enumerate Application Pools
                            // so the fake app pool will be empty, so we search in IIS for user which normally runs the ASP.NET
                            httpUser = WindowsIdentity.GetCurrent().Name;
                        }
                        else
                        {
                            // Re-pointing the same entry at w3svc lets its children be searched
                            // for the IIsApplicationPools container, which has one child per pool,
                            // named by its id. The outer break stops after that container whether
                            // or not the pool matched, leaving httpUser empty when none did.
                            iisService.Path = @"IIS://localhost/w3svc";

                            // find the app pools node
                            foreach (DirectoryEntry iisServiceNode in iisService.Children)
                            {
                                if (iisServiceNode.SchemaClassName == "IIsApplicationPools")
                                {
                                    DirectoryEntries appPools = iisServiceNode.Children;
                                    foreach (DirectoryEntry pool in appPools)
                                    {
                                        if (pool.Name.Trim() == appPool.Trim())
                                        {
                                            // Only identity types 0 to 3 are handled. Any other
                                            // value throws, is reported by the catch below, and
                                            // leaves httpUser empty.
                                            int appIdentityType = (int)pool.Properties["AppPoolIdentityType"].Value;
                                            switch (appIdentityType)
                                            {
                                                case 0:
                                                    // LocalSystem
                                                    httpUser = @"NT AUTHORITY\SYSTEM";
                                                    break;
                                                case 1:
                                                    // LocalService
                                                    httpUser = @"NT AUTHORITY\LOCAL SERVICE";
                                                    break;
                                                case 2:
                                                    // NetworkService
                                                    httpUser = @"NT AUTHORITY\NETWORK SERVICE";
                                                    break;
                                                // WAMUserName is used as it is when it already
                                                // contains a backslash. A bare name such as svc
                                                // becomes domainName\svc.
                                                case 3:
                                                    // Custom Identity
                                                    httpUser = Convert.ToString(pool.Properties["WAMUserName"].Value).Contains(@"\")
                                                    ? Convert.ToString(pool.Properties["WAMUserName"].Value)
                                                    : domainName + @"\" + pool.Properties["WAMUserName"].Value;
                                                    break;
                                                default:
                                                    throw new Exception("Failed to detect IIS App Pool user. Unknown AppPoolIdentityType: " + appIdentityType);
                                            }
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                this.Log("An exception occured while attempting to detect the user IIS web site is running under. You may need to manually configure the SQL settings by following SQL configuration procedure described in the help. The setup will attempt to continue. Exception: " + ex.Message);
            }


            // set the expiry for web files by IIS
            try
            {
                // Only metabase child entries directly under the configured directory named
                // Javascripts or Images, in any letter case, get an expiry setting; everything
                // else keeps its current headers.
                using (DirectoryEntry virtualDirectory = new DirectoryEntry())
                {
                    if (string.Empty != virtualDir)
                    {
                        virtualDirectory.Path = @"IIS://localhost/w3svc/" + serverId + @"/root/" + virtualDir;
                    }
                    else
                    {
                        virtualDirectory.Path = @"IIS://localhost/w3svc/" + serverId + @"/root";
                    }

                    foreach (DirectoryEntry subDir in virtualDirectory.Children)
                    {
                        if (string.Compare(subDir.Name, "Javascripts", true) == 0 ||
                            string.Compare(subDir.Name, "Images", true) == 0)
                        {
                            // 124 days in seconds is 124 × 24 × 60 × 60 = 10713600, so the stored
                            // string is "D, 10713600". Each matching entry is committed
                            // separately.
                            subDir.Properties["HttpExpires"].Value = "D, " + (124 * 24 * 60 * 60) + "";
                            subDir.CommitChanges();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                this.Log("An exception occured while attempting to set expire date for IIS files. You may need to manually configure the expire date in IIS settings by following SQL configuration procedure described in the help. The setup will attempt to continue. Exception: " + ex.Message);
            }

            // map all requests to the asp.net isapi
            try
            {
                // Existing wildcard mappings, entries starting with * or .*, are removed before
                // one wildcard mapping to the ASP.NET ISAPI DLL is added. This leaves a single
                // mapping that sends every request through ASP.NET.
                using (DirectoryEntry virtualDirectory = new DirectoryEntry())
                {
                    try
                    {
                        if (string.Empty != virtualDir)
                        {
                            virtualDirectory.Path = @"IIS://localhost/w3svc/" + serverId + @"/root/" + virtualDir;
                        }
                        else
                        {
                            virtualDirectory.Path = @"IIS://localhost/w3svc/" + serverId + @"/root";
                        }

                        // Matches are collected first and removed in a second loop, because
                        // removing items from ScriptMaps while enumerating it would change the
                        // collection under the enumerator.
                        List<string> toRemove = new List<string>();

                        // remove anonymous and wildcards from scriptmaps
                        foreach (string script in virtualDirectory.Properties["ScriptMaps"])
                        {
                            if (script.StartsWith(".*") ||
                                script.StartsWith("*")
                                )
                            {
                                toRemove.Add(script);
                            }
                        }

                        foreach (string script in toRemove)
                        {
                            virtualDirectory.Properties["ScriptMaps"].Remove(script);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure during cleanup is reported, but the mapping below is still
                        // added to the same entry.
                        this.Log("Exception was thrown while attempting to remove ISAPI filters: " + virtualDirectory.Path + " Exception: " + ex.Message);
                    }

                    // add asp.net script
                    string aspNetScript = string.Empty;
                    // On IIS 6 the mapping gets a fourth field, ALL; on other versions it ends
                    // after the third. If the ASP.NET registry key is missing, the DLL path is
                    // empty, which gives "*,,1".
                    if (this.GetIISVersion() == IISVersion.IIS6)
                    {
                        aspNetScript = "*," + GetAspNetIsapiDllFullPath() + ",1,ALL";
                    }
                    else
                    {
                        aspNetScript = "*," + GetAspNetIsapiDllFullPath() + ",1";
                    }
                    virtualDirectory.Properties["ScriptMaps"].Add(aspNetScript);

                    // This single commit writes both the removals and the added mapping.
                    virtualDirectory.CommitChanges();
                }
            }
            catch (Exception ex)
            {
                this.Log("An exception occured while attempting to set ISAPI filters. Because HelpDesk users UrlReqriting it requires the ISAPI filter to process all files [aspnet_isapi.dll *]. This will need to be set manually in order for HelpDesk to work. Exception: " + ex.Message);
            }

            // add write permissions to the disk ...
            try
            {
                // add write access for the IIS App Pool 
                if (!string.IsNullOrEmpty(httpUser) )
                { 
                    // The first rule grants full control on the folder itself. The second uses
                    // inherit-only propagation with both inheritance flags, so it applies to
                    // subfolders and files but not the folder itself; together the two cover the
                    // whole tree. An account name that can't be resolved throws and is reported
                    // below.
                    DirectoryInfo dInfo = new DirectoryInfo(physicalPath);
                    DirectorySecurity dSecurity = dInfo.GetAccessControl();
 
                    dSecurity.AddAccessRule(new FileSystemAccessRule(
                        httpUser,
                        FileSystemRights.FullControl,
                        AccessControlType.Allow));
                    dSecurity.AddAccessRule(new FileSystemAccessRule(
                        httpUser,
                        FileSystemRights.FullControl,
                        InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                        PropagationFlags.InheritOnly,
                        AccessControlType.Allow));

                    dInfo.SetAccessControl(dSecurity);
                }

            }
            catch (Exception ex)
            {
                this.Log(string.Format(
                    "An exception occured while attempting to set file write permissions for user [{0}] on physical path [{1}]. These permissions are required for HelpDesk to function and will need to be set manually. Exception: {2}", 
                    httpUser,
                    physicalPath,
                    ex.Message)
                    );
            }

            // set write permissions on SQL

            try
            {
                // {0} receives the account with single quotes doubled, for use inside string
                // literals, and {1} receives it with ] doubled, for use inside [...] identifiers.
                // For O'Neil the batch gets 'O''Neil' and [O'Neil]. The first branch creates a
                // Windows login and the second enables an existing one; both then add the sysadmin
                // and dbcreator roles.
                string permissionSql = @"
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

                // find osql.exe
                string sqlCmd = GetOSQLPath();

                // enumerate the SQL Servers
                foreach (string server in EnumerateSqlServers())
                {
                    // Each instance has its own try, so one unreachable server doesn't stop the
                    // others. osql runs with -E for a Windows-authenticated connection as the
                    // current user, -Q to run the batch and exit, and -o to write output to the
                    // same file for every server.
                    try
                    {
                        string args = " -E -S " + server + " -Q \"" + 
                            string.Format(permissionSql, httpUser.Replace("'", "''"), httpUser.Replace("]", "]]")) + 
                            "\" -o c:\\helpdesk_sql_errors.txt";

                        ProcessStartInfo startInfo = new ProcessStartInfo(sqlCmd, args);
                        startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        startInfo.UseShellExecute = false;
                        startInfo.CreateNoWindow = true;
                        Process.Start(startInfo).WaitForExit();
                    }
                    catch (Exception ex)
                    {
                        this.Log("Attempt to set user permissions [" + httpUser + "] for SQL Server [" + server + "] has failed. Details can be found in [c:\\helpdesk_sql_errors.txt]. Exception: " + ex.Message);
                    }

                }

            }
            catch (Exception ex)
            {
                this.Log("An exception while attempting to enumerate and configure SQL servers has occured. You will need to configure SQL permissions manually by following help file instructions. Exception: " + ex.Message);
            }

            // open helpdesk for website in default browser
            try
            {
                // RunUpgradeIfRequired returns true as soon as any local database holds an
                // upgradable help desk schema. In that case the browser isn't opened: on Yes the
                // upgrade tool next to this executable is started, and on No nothing further
                // happens.
                if (RunUpgradeIfRequired())
                {
                    if (System.Windows.Forms.MessageBox.Show("Upgradable database was found. Would you like to run the upgrade application first?", "Upgrade", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        string path = Application.ExecutablePath.ToLowerInvariant();
                        path = Path.GetDirectoryName(path);
                        path = Path.Combine(path, "UpgradePHD4ToPHD5.exe");
                        Process.Start(path);
                    }
                }
                else
                {
                    browsePath = browsePath.TrimEnd('/') + "/install?database=RenridorHelpDesk";
                    Process.Start(browsePath);
                }
            }
            catch (Exception ex)
            {
                this.Log("An exception while attempting to open help desk in a browser has occured. Exception: " + ex.Message);
            }

            // The dialog closes after the last step whether or not earlier steps failed.
            this.Close();
        }

        /// <summary>
        /// Replaces the proposed path only when the user confirms the folder dialog.
        /// </summary>
        private void selectPhysicalPathButton_Click(object sender, EventArgs e)
        {
            if (this.physicalPathFolderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                this.physicalPathTextBox.Text = this.physicalPathFolderBrowserDialog.SelectedPath;
            }
        }


        /// <summary>
        /// Closes without any changes, since all configuration happens in Setup.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// Tries every database on every locally registered instance and returns true at the first
        /// one IsValidDatabase accepts. Errors from opening a connection aren't caught here and go
        /// to the caller; Setup reports them and then skips both the upgrade prompt and the
        /// browser.
        /// </summary>
        private bool RunUpgradeIfRequired()
        {

            // enumerate the SQL Servers
            foreach (string server in EnumerateSqlServers())
            {
                // enumerate the databases
                string[] databases = EnumerateDatabases(server);
                foreach (string database in databases)
                {
                    // see if the database is valid for upgrade
                    string connS = this.ConnectionString(server, database);
                    using (IDbConnection connection = new SqlConnection(connS))
                    {
                        try
                        {
                            connection.Open();
                            if (IsValidDatabase(connection))
                            {
                                return true;
                            }
                        }
                        finally { }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Uses Windows authentication and names no database, so the login's default database is
        /// used. EnumerateDatabases uses this form to read the server-wide database list.
        /// </summary>
        public string ConnectionString(string server)
        {
            string format = @"data source={0};Integrated Security=SSPI;";

            return string.Format(format, server);
        }

        /// <summary>
        /// Same as the one-argument form but selects the given database, as RunUpgradeIfRequired
        /// does when probing each database.
        /// </summary>
        public string ConnectionString(string server, string database)
        {
            string format = @"data source={0};Integrated Security=SSPI;database={1};";

            return string.Format(format, server, database);
        }

        // Enumerate all accessible databases
        private string[] EnumerateDatabases(string server)
        {
            // Returns the names of all databases on the server except model, master, msdb and
            // tempdb. Any failure, such as an unreachable instance, ends the read silently and
            // returns the names collected so far, which may be none.
            List<string> list = new List<string>();

            // enumerate the names
            try
            {
                using (IDbConnection connection = new SqlConnection(this.ConnectionString(server)))
                {
                    connection.Open();

                    using (IDbCommand command = new SqlCommand("SELECT name FROM master.dbo.sysdatabases", (SqlConnection)connection))
                    {
                        using (IDataReader reader = command.ExecuteReader())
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
                                        break;
                                    default:
                                        list.Add(name);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch { } // ignore for now

            return list.ToArray();
        }

        // Is Valid database
        public bool IsValidDatabase(string server, string username, string password, string database)
        {
            // Takes explicit credentials; a blank username means Windows authentication. It
            // returns false when the connection can't be opened, instead of throwing as
            // RunUpgradeIfRequired does.
            string connS = this.ConnectionString(server, username, password, database);

            using (IDbConnection connection = new SqlConnection(connS))
            {
                try
                {
                    connection.Open();
                }
                catch
                {
                    return false;
                }
                
                if (this.IsValidDatabase(connection))
                {
                    return true;
                }
            }

            return false;
        }

        // IsValidDatabase
        private bool IsValidDatabase(IDbConnection connection)
        {
            // A database qualifies only when the DatabaseVersion, Users and Options tables all
            // exist and a version can be read from it. A missing or unreadable version gives
            // false.
            if (this.TableExists("DatabaseVersion", connection) &&
                this.TableExists("Users", connection) && 
                this.TableExists("Options", connection))
            {
                // check version: at least 4.0.7.0 and below 5.0.11.0
                HelpdeskDatabaseVersion dbVersion = this.ReadDatabaseVersion(connection);
                return
                    dbVersion != null &&
                    0 > dbVersion.CompareTo(new HelpdeskDatabaseVersion("5.0.11.0")) &&
                    0 <= dbVersion.CompareTo(new HelpdeskDatabaseVersion("4.0.7.0"))
                    ;
            }
            return false;
        }

        // Get the connection string
        public string ConnectionString(string server, string username, string password, string database)
        {
            // A whitespace-only username counts as blank and falls back to integrated security.
            // Otherwise the user id and password are inserted as given.
            if (string.IsNullOrEmpty(username) || username.Trim() == string.Empty)
            {
                return this.ConnectionString(server, database);
            }

            string format = @"data source={0};uid={1};pwd={2};database={3};";

            return string.Format(format, server, username, password, database);
        }

        // TableExists
        private bool TableExists(string tableName, IDbConnection connection)
        {
            try
            {
                // The table name is passed as a parameter, and only base tables count, so a view
                // with that name gives false. Any error also gives false.
                string sql = @" IF EXISTS (SELECT 1 
                                FROM INFORMATION_SCHEMA.TABLES 
                                WHERE TABLE_TYPE='BASE TABLE' 
                                AND TABLE_NAME=@tableName) 
                                    SELECT 1 
                            ELSE 
                                SELECT 0";
                using (SqlCommand command = new SqlCommand(sql, (SqlConnection)connection))
                {
                    command.Parameters.AddWithValue("@tableName", tableName);
                    return (int)command.ExecuteScalar() == 1;
                }
            }
            catch { }
            return false;
        }

        // Read the the database version
        private HelpdeskDatabaseVersion ReadDatabaseVersion(IDbConnection connection)
        {
            try
            {
                // Only the first row of DatabaseVersion is used. A null or empty VersionNumber
                // returns null; otherwise the trimmed text is passed to HelpdeskDatabaseVersion.
                // No rows, a missing column or any other error also return null.
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT * FROM DatabaseVersion";
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string version = reader["VersionNumber"] as string;
                            if (!string.IsNullOrEmpty(version))
                            {
                                version = version.Trim();
                            }
                            else
                            {
                                return null;
                            }
                            return new HelpdeskDatabaseVersion(version);
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Checks the client tools keys in a fixed order, higher numbers first, and returns the
        /// first osql.exe that exists on disk. It returns null when none is found.
        /// </summary>
        private string GetOSQLPath()
        {
            string path = this.GetOSQLPath(@"SOFTWARE\Microsoft\Microsoft SQL Server\110\Tools\ClientSetup");
            if (path != null)
            {
                return path;
            }

            path = this.GetOSQLPath(@"SOFTWARE\Microsoft\Microsoft SQL Server\100\Tools\ClientSetup");
            if (path != null)
            {
                return path;
            }

            path = this.GetOSQLPath(@"SOFTWARE\Microsoft\Microsoft SQL Server\90\Tools\ClientSetup");
            if (path != null)
            {
                return path;
            }

            path = this.GetOSQLPath(@"SOFTWARE\Microsoft\Microsoft SQL Server\80\Tools\ClientSetup");
            if (path != null)
            {
                return path;
            }
            
            return null;
        }


        /// <summary>
        /// Appends Binn\osql.exe to SQLPath after trimming trailing backslashes, so both C:\Tools\
        /// and C:\Tools give C:\Tools\Binn\osql.exe. A missing key, a non-string value or a missing
        /// file gives null.
        /// </summary>
        private string GetOSQLPath(string key)
        {
            RegistryKey registryKey = GetLocalMachineKey(key);
            if (registryKey != null)
            {
                object installedInstances = registryKey.GetValue("SQLPath");
                if (installedInstances is string)
                {
                    string path = (installedInstances as string).TrimEnd('\\') + @"\Binn\osql.exe";

                    if (File.Exists(path))
                    {
                        return path;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// OpenSubKey returns null for a missing key, which callers treat as not installed. An
        /// exception, such as denied access, is shown to the user and also yields null. The caller
        /// owns the returned key.
        /// </summary>
        private RegistryKey GetLocalMachineKey(string subkey)
        {
            RegistryKey registryKey = null;
            try
            {
                registryKey = Registry.LocalMachine.OpenSubKey(subkey);
            }
            catch
            {
                Log("Failed to open " + subkey + ". Please make sure you are running as Administrator or that you have sufficient permissions to read Windows Registry.");
            }
            return registryKey;
        }

        // Enumerate all sql servers on the registry of local computer
        private string[] EnumerateSqlServers()
        {
            // Turns each InstalledInstances entry into a data source name. MSSQLSERVER becomes
            // (local), and any other name N becomes (local)\N, so {MSSQLSERVER, SQLEXPRESS} gives
            // {(local), (local)\SQLEXPRESS}. A missing key or value gives an empty array.
            List<string> names = new List<string>();
            // get all instances
            using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server"))
            {
                object installedInstances = registryKey == null ? null : registryKey.GetValue("InstalledInstances");
                if (installedInstances is Array)
                {
                    foreach (string name in installedInstances as string[])
                    {
                        if (string.Compare(name, "MSSQLSERVER", true) == 0)
                        {
                            names.Add(@"(local)");
                        }
                        else
                        {
                            names.Add(@"(local)\" + name);
                        }
                    }
                    return names.ToArray();
                }
            }
            return names.ToArray();
        }

        // Get domain name
        private string GetDomainName()
        {
            // Returns the Winlogon DefaultDomainName value, or an empty string when the key is
            // missing or the value isn't a string.
            using (RegistryKey registryKey = this.GetLocalMachineKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon"))
            {
                if (registryKey == null)
                {
                    return string.Empty;
                }
                object value = registryKey.GetValue("DefaultDomainName");
                if (value is string)
                {
                    return value as string;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the DllFullPath value of the ASP.NET 2.0 key, or an empty string when it is
        /// missing. The wildcard script map in Setup then has no DLL path.
        /// </summary>
        private string GetAspNetIsapiDllFullPath()
        {
            using (RegistryKey registryKey = this.GetLocalMachineKey(@"Software\Microsoft\ASP.NET\2.0.50727.0"))
            {
                if (registryKey == null)
                {
                    return string.Empty;
                }
                object value = registryKey.GetValue("DllFullPath");
                if (value is string)
                {
                    return value as string;
                }
            }
            return string.Empty;
        }

        // Determine the IIS version
        private IISVersion GetIISVersion()
        {
            // Maps the InetStp MajorVersion value: 4, 6 and 7 map directly, while 5 needs
            // MinorVersion 0 or 1 to give IIS5 or IIS51. A missing key gives None; any other major
            // number, a 5 with another minor, or non-integer values give Unknown. Setup calls this
            // several times and reads the registry each time.
            RegistryKey registryKey = this.GetLocalMachineKey(@"SOFTWARE\Microsoft\InetStp");
            if (registryKey == null)
            {
                return IISVersion.None;
            }
            object version = registryKey.GetValue("MajorVersion");
            if (version is int)
            {
                int ver = (int)version;
                switch (ver)
                {
                    case 4:
                        return IISVersion.IIS4;
                    case 5:
                        version = registryKey.GetValue("MinorVersion");
                        if (version is int)
                        {
                            switch ((int)version)
                            {
                                case 0:
                                    return IISVersion.IIS5;
                                case 1:
                                    return IISVersion.IIS51;
                            }
                        }
                        break;
                    case 6:
                        return IISVersion.IIS6;
                    case 7:
                        return IISVersion.IIS7;
                }
            }
            return IISVersion.Unknown;
        }

        /// <summary>
        /// Returns true when a listener can be started and stopped on the port on all local
        /// addresses, and false when binding throws a SocketException. Other exceptions are not
        /// caught.
        /// </summary>
        private bool IsPortUsed(int port)
        {
            try
            {
                TcpListener server = new TcpListener(port);
                server.Start();
                server.Stop();
                return true;
            }
            catch (SocketException)
            {
            }
            return false;
        }

        // dispose resources
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container when one exists, then lets the base form dispose its
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Initialize components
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
            this.ClientSize = new System.Drawing.Size(356, 364);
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
        // components
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Continue button; clicking it runs Setup.
        /// </summary>
        private System.Windows.Forms.Button goButton;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Holds the ServerComment text of each site found at load. Setup looks up the site whose
        /// ServerComment equals the selected text.
        /// </summary>
        private System.Windows.Forms.ComboBox siteComboBox;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Optional. When left blank, the site root is configured instead of a virtual directory.
        /// </summary>
        private System.Windows.Forms.TextBox virtualDirectoryTextBox;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Target folder: created if missing, set as the directory's path, and given full control
        /// for the detected site account.
        /// </summary>
        private System.Windows.Forms.TextBox physicalPathTextBox;
        /// <summary>
        /// Shows the introductory text set when the form loads.
        /// </summary>
        private Label helpLabel;
        /// <summary>
        /// Opened by the ... button so the user can pick a different physical path.
        /// </summary>
        private FolderBrowserDialog physicalPathFolderBrowserDialog;
        private Button selectPhysicalPathButton;
        private Button cancelButton;
    }
}
