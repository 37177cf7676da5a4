/*
 * Declares two internal contracts for the setup wizard: one exposes a form's FormDataEx, the other
 * lists the IIS, ASP.NET, permission and SQL setup steps.
 */
namespace Renridor.ServiceDesk.Setup
{
    using System.Windows.Forms;

    internal interface ISetupForm
    {
        FormDataEx FormData { get; }
    }

    internal interface SetupRulesInterface
    {
        void GetIISVersion();

        void TryRunIISIfNotRunYet();

        /// <summary>
        /// The combo box passed in receives the enumerated IIS web sites.
        /// </summary>
        void TryToEnumerateIISWebSite(ComboBox siteComboBox);

        void GetphysicalPath();

        void InstallAspNetOnIIS();

        void SetWritePermissionForUser(string user, string anonUser, string physicalPath);

        void SetSQLPermission(string user);
    }
}
