/*
 * Configures IIS 7 or later for the web application during setup and records each step as a row in
 * the shared LogDataView. CheckPreInstallConfiguration7a reports the IIS version and starts the
 * W3SVC service. CheckPreInstallConfiguration7b reads the site name, physical path and virtual
 * path from SetupData, then registers ASP.NET and creates or reuses the site, the application and
 * its root virtual directory. It then works out the site URL and the app pool account, and grants
 * that account full control of the folder and login rights on each SQL Server found.
 * GetphysicalPath fills SetupData.physicalPath, and TryToEnumerateIISWebSite lists existing site
 * names in a combo box. Most steps catch their exceptions and log them instead of throwing, so the
 * steps after them still run.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Security.AccessControl;
using System.ServiceProcess;
using System.Runtime.InteropServices;
using Renridor.ServiceDesk.InstallLibrary;
using System.Diagnostics;

namespace Renridor.ServiceDesk.Setup
{
    /// <summary>
    ///     Serves as a module for all rules pertaining to setup
    ///     documentation and validation.
    /// </summary>
    public class SetupRulesIIS7 : SetupRules, SetupRulesInterface
    {
        /// <summary>
        /// Every step writes its success or error rows here.
        /// </summary>
        public LogDataView LogDataView;
        /// <summary>
        /// Holds the inputs for CheckPreInstallConfiguration7b (siteName, physicalPath,
        /// virtualPath) and receives its results (physicalPath from GetphysicalPath, plus siteUrl
        /// and user).
        /// </summary>
        public SetupData setupData;
        public Form winForm;

        /// <summary>
        ///     Default constructor, requires a LogDataView class instance,
        ///     the setup data and the owner setup form for visual effects.
        /// </summary>
        public SetupRulesIIS7(Form inWinForm, LogDataView inLogDataView, SetupData inSetupData)
        {
            LogDataView = inLogDataView;
            setupData = inSetupData;
            winForm = inWinForm;
        }

        /// <summary>
        ///     Attepmt to return the IIS version, if IIS found. Logs the version or error to the log
        ///     data view table.
        /// </summary>
        public void GetIISVersion()
        {
            // IISVersion.None means no IIS was detected, and it is logged as an error row instead
            // of a version.
            IISVersion iisVersion = IISInfo.GetIISVersion();
            if (IISVersion.None == iisVersion)
            {
                LogDataView.AddLoggingLogRow(LogDataType.IISVersionError);
            }
            else
            {
                LogDataView.AddLoggingLogRow(LogDataType.IISVersion, iisVersion.ToString());
            }
        }

        /// <summary>
        ///     Method will run IIS if not running yet. Logs all process to log
        ///     data view.
        /// </summary>
        public void TryRunIISIfNotRunYet()
        {
            bool success = true;

            try
            {
                // W3SVC is the World Wide Web Publishing service that serves IIS sites.
                ServiceController objservice = new ServiceController("W3SVC");
                if (null != objservice)
                {
                    // A service that is already running or starting is left alone, so Start is
                    // called only from a stopped or paused state.
                    if ((ServiceControllerStatus.Running != objservice.Status) &&
                        (ServiceControllerStatus.StartPending != objservice.Status))
                    {
                        objservice.Start();
                        // WaitForStatus has no timeout here, so setup blocks until the service
                        // reports Running.
                        objservice.WaitForStatus(ServiceControllerStatus.Running);
                    }
                }
            }
            catch (Exception ex)
            {
                LogDataView.AddLoggingLogRow(LogDataType.RunISSError, ex.Message);
                success = false;
            }

            // The success row is written only when no exception was caught, so a run logs either
            // RunISS or RunISSError.
            if (success)
            {
                LogDataView.AddLoggingLogRow(LogDataType.RunISS);
            }
        }

        public void TryToEnumerateIISWebSite(ComboBox siteComboBox)
        {
            try
            {
                using (Microsoft.Web.Administration.ServerManager iisManager = new Microsoft.Web.Administration.ServerManager())
                {
                    foreach (var item in iisManager.Sites)
                    {
                        siteComboBox.Items.Add(item.Name);
                    }
                    // If IIS has no sites, setting index 0 throws, and that case is logged as
                    // EnumerateWebSiteError.
                    siteComboBox.SelectedIndex = 0;
                }
                LogDataView.AddLoggingLogRow(LogDataType.EnumerateWebSite);
            }
            catch (Exception ex)
            {
                LogDataView.AddLoggingLogRow(LogDataType.EnumerateWebSiteError, ex.Message);
            }
        }

        /// <summary>
        /// Sets setupData.physicalPath to the folder of the running executable, or its parent when
        /// that folder ends in "setup". For example, C:\App\Setup\setup.exe gives "c:\app\setup",
        /// which ends in "setup", so the stored path is "c:\app".
        /// </summary>
        public void GetphysicalPath()
        {
            // The path is lowercased first so that the "setup" check below ignores case, and the
            // stored path therefore stays lowercase.
            string execPath = Application.ExecutablePath.ToLowerInvariant();

            execPath = Path.GetDirectoryName(execPath);

            if (execPath.EndsWith("setup"))
            {
                execPath = Path.GetDirectoryName(execPath);
            }

            setupData.physicalPath = execPath;
            
        }

        public void CheckPreInstallConfiguration7a()
        {
            GetIISVersion();
            TryRunIISIfNotRunYet();
        }

        public void CheckPreInstallConfiguration7b()
        {
            string siteName = setupData.siteName;
            string physicalPath = setupData.physicalPath;
            string virtualPath = setupData.virtualPath; 
            // Normalises the virtual path to a single leading slash. An empty or blank value
            // becomes the root "/", and " /desk/ " is trimmed of slashes and spaces to "desk",
            // giving "/desk".
            if (string.Empty == virtualPath.Trim())
            {
                virtualPath = "/";
            }
            else
            {
                virtualPath = "/" + virtualPath.Trim(new char[] { '/', ' ' });
            }

            try
            {
                // An empty physical path skips creation, and any error while creating the folder
                // is ignored so the IIS steps still run.
                if (!Directory.Exists(physicalPath) && physicalPath != string.Empty)
                {
                    Directory.CreateDirectory(physicalPath);
                }
            }
            catch (Exception)
            { }

            InstallAspNetOnIIS();

            string webSiteURL = string.Empty;
            string user = string.Empty;
            // Both results are cleared first and assigned only after the IIS work, so a failed
            // step leaves them empty.
            setupData.siteUrl = string.Empty;
            setupData.user = string.Empty;

            using (var mgr = new Microsoft.Web.Administration.ServerManager())
            {
                var site = mgr.Sites.SingleOrDefault(o => o.Name == siteName);
                try
                {
                    if (null == site)
                    {
                        // A missing site is created on port 80 with the physical path as its root.
                        site = mgr.Sites.Add(siteName, physicalPath, 80);
                        LogDataView.AddLoggingLogRow(LogDataType.WebSiteFound, siteName);
                    }
                    else
                    {
                        LogDataView.AddLoggingLogRow(LogDataType.WebSiteFound, siteName);
                    }
                    site.ServerAutoStart = true;
                    

                    var app = site.Applications.SingleOrDefault(o => o.Path == virtualPath);
                    if (null == app)
                    {
                        app = site.Applications.Add(virtualPath, physicalPath);
                        LogDataView.AddLoggingLogRow(LogDataType.VirtualDirCreated7, virtualPath, physicalPath);
                    }
                    else
                    {
                        LogDataView.AddLoggingLogRow(LogDataType.VirtualDirFound7, virtualPath, physicalPath);
                    }

                    // The application's root virtual directory is created if missing, and its
                    // physical path is always reset to the current physicalPath.
                    var vd = app.VirtualDirectories.SingleOrDefault(o => o.Path == "/");
                    if (null == vd)
                    {
                        vd = app.VirtualDirectories.Add("/", physicalPath);
                    }
                    vd.PhysicalPath = physicalPath;

                    // The user lookup further down reads the identity of this pool.
                    app.ApplicationPoolName = "Classic .NET AppPool";
                    // The site and application changes are committed before the anonymous
                    // authentication section is edited. That section is scoped to this site by
                    // passing its name as the location path.
                    mgr.CommitChanges();

                    // Calculate the web site URL
                    var config = mgr.GetApplicationHostConfiguration();
                    var authenticationSection = config.GetSection("system.webServer/security/authentication/anonymousAuthentication", site.Name);
                    authenticationSection["enabled"] = true;
                    // In IIS, an empty anonymous userName makes anonymous requests run under the
                    // application pool identity, which is the account the rest of this method
                    // grants rights to.
                    authenticationSection["userName"] = "";
                    authenticationSection["password"] = "";
                    mgr.CommitChanges();

                    string[] bindingInfo = site.Bindings[0].BindingInformation.Split(':');
                    if (null == bindingInfo)
                    {
                        webSiteURL = "http://localhost/" + virtualPath;
                    }
                    else
                    {
                        string hostName = bindingInfo[2];
                        if (bindingInfo[2] == string.Empty)
                        {
                            hostName = "localhost";
                        }

                        // Port 80 is left out of the URL because it is the HTTP default.
                        if (bindingInfo[1] != "80")
                        {
                            webSiteURL = "http://" + hostName + ":" + bindingInfo[1];
                        }
                        else
                        {
                            webSiteURL = "http://" + hostName;
                        }
                        if (string.Empty != virtualPath)
                        {
                            // For the root path "/", trimming leaves nothing, so the URL simply
                            // ends with a slash.
                            webSiteURL = webSiteURL + "/" + virtualPath.Trim(new char[] { '/' });
                        }
                    }
                    LogDataView.AddLoggingLogRow(LogDataType.WebSiteURL, webSiteURL);
                }
                catch (Exception ex)
                {
                    // A null site means the lookup or creation itself failed, which is logged as
                    // WebSiteURLError1. Any later failure is logged as WebSiteURLError2.
                    if (null == site)
                    {
                        LogDataView.AddLoggingLogRow(LogDataType.WebSiteURLError1, ex.Message);
                    }
                    else
                    {
                        LogDataView.AddLoggingLogRow(LogDataType.WebSiteURLError2, ex.Message);
                    }
                
                }

                // Calculate the web site USER
                try
                {
                    // If the site or application could not be resolved above, this lookup throws
                    // and the error is logged, leaving user empty.
                    var app = site.Applications.SingleOrDefault(o => o.Path == virtualPath);
                    var userAppPool = mgr.ApplicationPools[app.ApplicationPoolName];
                    switch (userAppPool.ProcessModel.IdentityType)
                    {
                        case Microsoft.Web.Administration.ProcessModelIdentityType.LocalSystem:
                            user = @"NT AUTHORITY\SYSTEM";
                            break;
                        case Microsoft.Web.Administration.ProcessModelIdentityType.LocalService:
                            user = @"NT AUTHORITY\LOCAL SERVICE";
                            break;
                        case Microsoft.Web.Administration.ProcessModelIdentityType.NetworkService:
                            user = @"NT AUTHORITY\NETWORK SERVICE";
                            break;
                        case Microsoft.Web.Administration.ProcessModelIdentityType.SpecificUser:
                            // The machine name is prefixed only when the pool user name does not
                            // already contain a domain.
                            user = userAppPool.ProcessModel.UserName.Contains(@"\")
                            ? userAppPool.ProcessModel.UserName
                            : Environment.MachineName + @"\"
                            + userAppPool.ProcessModel.UserName;
                            break;
                        case Microsoft.Web.Administration.ProcessModelIdentityType.ApplicationPoolIdentity:
                            // A pool using ApplicationPoolIdentity is switched to NetworkService
                            // and committed, so the folder and SQL grants below go to an account
                            // that the names in this switch can express.
                            userAppPool.ProcessModel.IdentityType = Microsoft.Web.Administration.ProcessModelIdentityType.NetworkService;
                            mgr.CommitChanges();
                            user = @"NT AUTHORITY\NETWORK SERVICE";
                            break;
                    }
                    LogDataView.AddLoggingLogRow(LogDataType.WebSiteUser, user);
                }
                catch (Exception ex)
                {
                    LogDataView.AddLoggingLogRow(LogDataType.WebSiteUserError, ex.Message);
                }

            }

            setupData.siteUrl = webSiteURL;
            setupData.user = user;
            // With an empty user, SetWritePermissionForUser does nothing and logs nothing.
            SetWritePermissionForUser(user, string.Empty, physicalPath);
            SetSQLPermission(user);
        }



        /// <summary>
        /// Runs aspnet_regiis.exe -i from the runtime directory of the running .NET runtime,
        /// hidden, and waits for it to finish. This registers that ASP.NET version with IIS.
        /// </summary>
        public void InstallAspNetOnIIS()
        {
            try
            {
                string runtimeDirectory = RuntimeEnvironment.GetRuntimeDirectory();
                string aspnet_regiisPath = Path.Combine(runtimeDirectory, "aspnet_regiis.exe");
                string aspnet_regiisArgs = "-i";
                ProcessStartInfo processInfo = new ProcessStartInfo(aspnet_regiisPath, aspnet_regiisArgs)
                {
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                var process = Process.Start(processInfo);
                process.WaitForExit();

                // Success is logged once the process has exited. Only a failure to start it, such
                // as a missing executable, leads to the error row.
                LogDataView.AddLoggingLogRow(LogDataType.InstallASPNETOnIss);
            }
            catch (Exception ex)
            {
                LogDataView.AddLoggingLogRow(LogDataType.InstallASPNETOnIssError, ex.Message);
            }
        }

        /// <summary>
        /// Grants the user full control over the directory and logs the result.
        /// </summary>
        /// <param name="user">The user name</param>
        /// <param name="anonUser">The anonymous user which is ignored</param>
        /// <param name="physicalPath">The full dir path</param>
        public void SetWritePermissionForUser
        (string user, string anonUser, string physicalPath)
        {
            try
            {
                // Both rules are needed. The first, with no inheritance flags, covers the folder
                // itself. The InheritOnly rule below with container and object inheritance covers
                // only subfolders and files.
                if (!string.IsNullOrEmpty(user))
                {
                    // create a new directory info:
                    DirectoryInfo directoryInfo =
                   new DirectoryInfo(physicalPath);
                    // get the current ACL:
                    DirectorySecurity acl = directoryInfo.GetAccessControl();
                    // add an access rule:
                    acl.AddAccessRule(new FileSystemAccessRule(user,
                   FileSystemRights.FullControl, AccessControlType.Allow));
                    acl.AddAccessRule(new FileSystemAccessRule(user,
                   FileSystemRights.FullControl, InheritanceFlags.ContainerInherit |
                   InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly,
                   AccessControlType.Allow
                   ));
                    // apply the access control list to the directory:
                    directoryInfo.SetAccessControl(acl);

                    LogDataView.AddLoggingLogRow(LogDataType.SetFolderWritePermissionForUser1, user, physicalPath);
                }
            }
            catch (Exception ex)
            {
                LogDataView.AddLoggingLogRow(LogDataType.SetFolderWritePermissionForUserError, user, physicalPath, ex.Message);
            }

        }

        /// <summary>
        /// Grants the user a login and server rights on every SQL Server found.
        /// </summary>
        /// <param name="user">The user name</param>
        public void SetSQLPermission(string user)
        {
            // found stays false only when the server enumeration yields no servers, which gets its
            // own error row at the end.
            bool found = false;
            try
            {
                // We need to loop because we leave to user the option to put a single instance or a instance cluster
                const string setSQLPermissionForUserTemplate =
           @"IF NOT EXISTS(SELECT name FROM master.dbo.syslogins WHERE name='{0}') " +
           "BEGIN " +
               "CREATE LOGIN [{1}] FROM WINDOWS; " +
               "exec sp_addsrvrolemember N'{0}', 'sysadmin'; " +
               "exec sp_addsrvrolemember N'{0}', 'dbcreator'; " +
               "GRANT BACKUP DATABASE, BACKUP LOG, CREATE DATABASE, CREATE DEFAULT, CREATE FUNCTION, CREATE PROCEDURE, CREATE RULE, CREATE TABLE, CREATE VIEW TO [{1}]; " +
               "GRANT CREATE ANY DATABASE TO [{1}]; " +
               "GRANT CONNECT SQL TO [{1}]; " +
           "END " +
           "ELSE BEGIN " +
               "ALTER LOGIN [{1}] ENABLE; " +
               "exec sp_addsrvrolemember N'{0}', 'sysadmin'; " +
               "exec sp_addsrvrolemember N'{0}', 'dbcreator'; " +
               "GRANT BACKUP DATABASE, BACKUP LOG, CREATE DATABASE, CREATE DEFAULT, CREATE FUNCTION, CREATE PROCEDURE, CREATE RULE, CREATE TABLE, CREATE VIEW TO [{1}]; " +
           "END";

                // The user name appears in two SQL contexts. Inside N'...' string literals a
                // single quote is doubled, and inside [...] identifiers a closing bracket is
                // doubled. For example, O'Neil] becomes O''Neil] for {0} and O'Neil]] for {1}.
                string safeUser = user ?? string.Empty;
                string literalUser = safeUser.Replace("'", "''");
                string bracketUser = safeUser.Replace("]", "]]");

                string osqlpath = SQLInfo.GetOSQLPath();
                // Each server gets its own try block, so a failure on one server is logged and the
                // loop moves on to the next.
                foreach (string sqlServerStr in SQLInfo.EnumerateSqlServers())
                {
                    try
                    {
                        Process cmdProcess = new Process();
                        cmdProcess.StartInfo.FileName = osqlpath;
                        // -E uses the installer's own Windows login. Osql output goes to standard
                        // output, which is read below. An empty string is treated as success.
                        cmdProcess.StartInfo.Arguments = " -E -S \"" + sqlServerStr + "\" -Q \"" + String.Format(setSQLPermissionForUserTemplate, literalUser, bracketUser) + "\"";

                        cmdProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        cmdProcess.StartInfo.UseShellExecute = false;
                        cmdProcess.StartInfo.CreateNoWindow = true;
                        cmdProcess.StartInfo.RedirectStandardOutput = true;
                        cmdProcess.Start();
                        // Standard output is read to the end before WaitForExit, so a full output
                        // pipe cannot leave osql waiting on a reader that is itself waiting for
                        // the exit.
                        string exitError = cmdProcess.StandardOutput.ReadToEnd();
                        cmdProcess.WaitForExit();

                        if (exitError == string.Empty)
                        {
                            LogDataView.AddLoggingLogRow(LogDataType.SetSQLCreatePermToWebAppUser1);
                        }
                        else
                        {
                            LogDataView.AddLoggingLogRow(LogDataType.SetSQLCreatePermToWebAppUser2, "Message: " + exitError);
                        }

                        found = true;
                    }
                    catch (Exception ex)
                    {
                        LogDataView.AddLoggingLogRow(LogDataType.SetSQLCreatePermToWebAppUserError1, user, sqlServerStr, ex.Message, ex.StackTrace);
                        // A server that threw still counts as found, so the final no-server error
                        // row is not added.
                        found = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // This outer catch covers failures in finding osql or enumerating servers.
                LogDataView.AddLoggingLogRow(LogDataType.SetSQLCreatePermToWebAppUserError2, ex.Message, ex.StackTrace);
                found = true;
            }

            if (!found)
            {
                LogDataView.AddLoggingLogRow(LogDataType.SetSQLCreatePermToWebAppUserError3);
            }
        }
    }
}
