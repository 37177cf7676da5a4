using System.Windows.Forms;
using Microsoft.Win32;
using Renridor.ServiceDesk.InstallLibrary;

namespace Renridor.ServiceDesk.Setup
{
    /// <summary>
    /// Base of SetupRulesIIS6 and SetupRulesIIS7: the registry reads they share, as iis6setup's form
    /// makes them. Empty when the key or value is missing.
    /// </summary>
    public class SetupRules
    {
        protected string GetDomainName()
        {
            using (RegistryKey registryKey = SQLInfo.GetLocalMachineKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon"))
            {
                object value = registryKey == null ? null : registryKey.GetValue("DefaultDomainName");
                return value as string ?? string.Empty;
            }
        }

        protected string GetAspNetIsapiDllFullPath()
        {
            using (RegistryKey registryKey = SQLInfo.GetLocalMachineKey(@"Software\Microsoft\ASP.NET\2.0.50727.0"))
            {
                object value = registryKey == null ? null : registryKey.GetValue("DllFullPath");
                return value as string ?? string.Empty;
            }
        }
    }

    /// <summary>
    /// The first commit declares this interface in Setup_Forms_Interface.cs beside ISetupForm, which
    /// needs the missing step forms, so that file stays out of the build and the interface stands here.
    /// </summary>
    internal interface SetupRulesInterface
    {
        void GetIISVersion();

        void TryRunIISIfNotRunYet();

        void TryToEnumerateIISWebSite(ComboBox siteComboBox);

        void GetphysicalPath();

        void InstallAspNetOnIIS();

        void SetWritePermissionForUser(string user, string anonUser, string physicalPath);

        void SetSQLPermission(string user);
    }
}
