using System.Collections;
using System.Configuration.Install;

namespace PHDSetupCustomExample
{
    /// <summary>
    /// Plays Windows Installer's part for the commit custom action: passes the install folder as
    /// TARGETDIR (the custom action data) and runs Install and Commit.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            PHDSetupCustom.PHDSetupCustom installer = new PHDSetupCustom.PHDSetupCustom();
            installer.Context = new InstallContext();
            installer.Context.Parameters["TARGETDIR"] = args[0];

            IDictionary savedState = new Hashtable();
            installer.Install(savedState);
            installer.Commit(savedState);
        }
    }
}
