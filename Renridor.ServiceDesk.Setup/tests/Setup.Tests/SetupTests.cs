/*
 * Tests for the setup programs and their helper classes against a registry and an IIS config file
 * kept in a fresh temporary folder. SetKey resets a LocalMachine key to hold at most one value, so
 * each test seeds only the state it needs. The tests cover several things: the commit custom
 * action starting the setup program that matches the IIS version; the IIS 7 form writing a site
 * into the config file; version ordering; IIS version detection; SQL Server instance naming; and
 * the pre-install check for IIS 7. The STA apartment is needed because Windows Forms controls are
 * created.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Win32;
using NUnit.Framework;
using Renridor.ServiceDesk.InstallLibrary;
using Renridor.ServiceDesk.Setup;

namespace Setup.Tests
{
    /// <summary>
    /// Mono's registry and the IIS stand-in's file are pointed at a temporary folder before first use.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class SetupTests
    {
        private string _dir;

        [OneTimeSetUp]
        public void PointRegistryAndIisAtTemp()
        {
            // A GUID makes the folder unique for each run, so runs do not share registry or config
            // state.
            _dir = Path.Combine(Path.GetTempPath(), "setup-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            // These variables are set before any registry or IIS access in the process, so all
            // later reads and writes go to this folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(_dir, "registry"));
            Environment.SetEnvironmentVariable("IIS_APPLICATIONHOST_CONFIG", Path.Combine(_dir, "applicationHost.config"));
        }

        [OneTimeTearDown]
        public void RemoveTemp()
        {
            // Recursive delete removes the registry files, the config file and the per-test setup
            // folders.
            Directory.Delete(_dir, true);
        }

        private static void SetKey(string subkey, string name, object value)
        {
            // The whole subkey is removed first (false means no error if it is missing), so a null
            // value leaves the key absent and any other value leaves it holding just that one
            // value.
            Registry.LocalMachine.DeleteSubKeyTree(subkey, false);
            if (value != null)
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(subkey))
                {
                    key.SetValue(name, value);
                }
            }
        }

        /// <summary>
        /// MajorVersion 7 should start iis7setup.exe; with no InetStp key at all, iis6setup.exe
        /// should start.
        /// </summary>
        [TestCase(7, "iis7setup.exe")]
        [TestCase(null, "iis6setup.exe")]
        public void Commit_StartsTheSetupForTheIisVersion(object majorVersion, string started)
        {
            SetKey(@"SOFTWARE\Microsoft\InetStp", "MajorVersion", majorVersion);
            // The folder name includes the version (target7 or target), so marks left by one case
            // never appear in the other.
            string setupDir = Path.Combine(_dir, "target" + majorVersion, "setup");
            Directory.CreateDirectory(setupDir);
            foreach (string exe in new[] { "iis6setup.exe", "iis7setup.exe" })
            {
                // A script in place of the form program: it leaves a mark when it is started.
                File.WriteAllText(Path.Combine(setupDir, exe), "#!/bin/sh\ntouch \"$0.started\"\n");
                // The scripts need the execute bit before they can be started as programs.
                Process.Start("chmod", "+x " + Path.Combine(setupDir, exe)).WaitForExit();
            }

            PHDSetupCustom.PHDSetupCustom installer = new PHDSetupCustom.PHDSetupCustom { Context = new InstallContext() };
            // TARGETDIR is the parent of the setup folder; the test expects the programs to be
            // found in its setup subfolder.
            installer.Context.Parameters["TARGETDIR"] = Path.GetDirectoryName(setupDir);
            IDictionary savedState = new Hashtable();
            installer.Install(savedState);
            installer.Commit(savedState);

            // The program is started asynchronously, so the test polls for up to 50 × 100 ms = 5 s
            // for a mark to appear.
            for (int i = 0; i < 50 && Directory.GetFiles(setupDir, "*.started").Length == 0; i++)
            {
                Thread.Sleep(100);
            }
            // Exactly one mark must exist, and it must belong to the expected program.
            Assert.That(Directory.GetFiles(setupDir, "*.started").Select(Path.GetFileName), Is.EqualTo(new[] { started + ".started" }));
        }

        [TestCase(true)]
        [TestCase(false)]
        public void Iis7SetupContinue_LeavesSiteApplicationAndPoolInTheStandInFile(bool pickedFromList)
        {
            string config = Environment.GetEnvironmentVariable("IIS_APPLICATIONHOST_CONFIG");
            // A null value deletes the key, so no SQL Server instances are registered for this
            // test.
            SetKey(@"SOFTWARE\Microsoft\Microsoft SQL Server", "InstalledInstances", null);
            // The config file starts with only the application pool, so every site and application
            // found afterwards was written by the setup.
            File.WriteAllText(config, "<configuration><system.applicationHost><applicationPools><add name=\"Classic .NET AppPool\" /></applicationPools></system.applicationHost></configuration>");
            iis7setup.IISSetup form = new iis7setup.IISSetup();
            // The controls are private fields of the form, so they are reached through reflection
            // and filled as a user would fill them.
            ComboBox site = Field<ComboBox>(form, "siteComboBox");
            if (pickedFromList)
            {
                site.Items.Add("HelpDesk");
                site.SelectedIndex = 0;
            }
            else
            {
                // The name of a new site is typed into the box.
                site.Text = "HelpDesk";
            }
            Field<TextBox>(form, "virtualDirectoryTextBox").Text = "hd";
            Field<TextBox>(form, "physicalPathTextBox").Text = Path.Combine(_dir, "web");

            // Every step that needs Windows reports itself in a message box: close each one.
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                // Windows Forms timer ticks are dispatched on the UI thread, including inside a
                // modal dialog's message loop. Closing each modal form lets the synchronous Setup1
                // call continue.
                timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(f => f.Close());
                timer.Start();
                // Setup1 is private, so it is invoked through reflection and runs to the end
                // before the file is read.
                typeof(iis7setup.IISSetup).GetMethod("Setup1", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
            }

            XElement host = XDocument.Load(config).Root.Element("system.applicationHost");
            // Single demands exactly one HelpDesk site holding exactly one application at "/hd";
            // the virtual directory "hd" gains a leading slash.
            XElement application = host.Element("sites").Elements("site").Single(e => (string)e.Attribute("name") == "HelpDesk")
                .Elements("application").Single(e => (string)e.Attribute("path") == "/hd");
            Assert.That((string)application.Attribute("applicationPool"), Is.EqualTo("Classic .NET AppPool"));
            Assert.That((string)application.Element("virtualDirectory").Attribute("physicalPath"), Is.EqualTo(Path.Combine(_dir, "web")));
            // The pool ran as ApplicationPoolIdentity, which setup switches to Network Service.
            Assert.That((string)host.Element("applicationPools").Element("add").Element("processModel").Attribute("identityType"), Is.EqualTo("NetworkService"));
        }

        private static T Field<T>(object target, string name)
        {
            // Reads a private instance field by its exact name from the target's runtime type.
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        [Test]
        public void HelpdeskDatabaseVersion_OrdersByNumberPartByPart()
        {
            HelpdeskDatabaseVersion current = HelpdeskDatabaseVersion.CurrentVersion;
            Assert.That(new HelpdeskDatabaseVersion("4.0.7.0").CompareTo(new HelpdeskDatabaseVersion(4, 1, 0, 0)), Is.EqualTo(-1));
            Assert.That(new HelpdeskDatabaseVersion("5.0.10.9").CompareTo(current), Is.EqualTo(-1));
            Assert.That(new HelpdeskDatabaseVersion("5.0.11.0").CompareTo(current), Is.EqualTo(0));
            Assert.That(new HelpdeskDatabaseVersion("5.0.100.0").CompareTo(current), Is.EqualTo(1));
            // A string with only three parts is rejected with an exception.
            Assert.Throws<Exception>(() => new HelpdeskDatabaseVersion("5.0.11"));
        }

        /// <summary>
        /// Only 5.1 maps to a known value here; both 5.2 and 8.0 give Unknown.
        /// </summary>
        [TestCase(5, 1, IISVersion.IIS51)]
        [TestCase(5, 2, IISVersion.Unknown)]
        [TestCase(8, 0, IISVersion.Unknown)]
        public void GetIISVersion_ReadsTheSeededRegistry(int major, int minor, IISVersion expected)
        {
            SetKey(@"SOFTWARE\Microsoft\InetStp", "MajorVersion", major);
            // MinorVersion is written after SetKey, because SetKey clears the key and keeps only
            // MajorVersion.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\InetStp"))
            {
                key.SetValue("MinorVersion", minor);
            }

            Assert.That(IISInfo.GetIISVersion(), Is.EqualTo(expected));
        }

        [Test]
        public void GetIISVersion_WithoutInetStpKeyIsNone()
        {
            // A null value removes InetStp entirely, and that is reported as None rather than
            // Unknown.
            SetKey(@"SOFTWARE\Microsoft\InetStp", "MajorVersion", null);

            Assert.That(IISInfo.GetIISVersion(), Is.EqualTo(IISVersion.None));
        }

        [Test]
        public void EnumerateSqlServers_NamesTheDefaultInstanceLocal()
        {
            SetKey(@"SOFTWARE\Microsoft\Microsoft SQL Server", "InstalledInstances", new[] { "MSSQLSERVER", "SQLEXPRESS" });

            // The default instance MSSQLSERVER becomes "(local)", and a named instance becomes
            // "(local)\NAME"; the registry order is kept.
            Assert.That(SQLInfo.EnumerateSqlServers(), Is.EqualTo(new[] { "(local)", @"(local)\SQLEXPRESS" }));
        }

        [Test]
        public void CheckPreInstallConfiguration7b_StoresSiteUrlAndPoolUser()
        {
            // The pool runs as LocalSystem, which the check must report as the account NT
            // AUTHORITY\SYSTEM.
            File.WriteAllText(Environment.GetEnvironmentVariable("IIS_APPLICATIONHOST_CONFIG"), "<configuration><system.applicationHost><applicationPools><add name=\"Classic .NET AppPool\"><processModel identityType=\"LocalSystem\" /></add></applicationPools></system.applicationHost></configuration>");
            // A registered instance spares SQLInfo its connection probes; osql is then not found and logged.
            SetKey(@"SOFTWARE\Microsoft\Microsoft SQL Server", "InstalledInstances", new[] { "MSSQLSERVER" });
            SetupData data = new SetupData { siteName = "HelpDesk", virtualPath = " /hd/ ", physicalPath = Path.Combine(_dir, "web7b") };
            TableLayoutPanel panel = new TableLayoutPanel { ColumnCount = 3 };

            new SetupRulesIIS7(new Form(), new LogDataView(panel), data).CheckPreInstallConfiguration7b();

            Assert.That(data.siteUrl, Is.EqualTo("http://localhost/hd"));
            Assert.That(data.user, Is.EqualTo(@"NT AUTHORITY\SYSTEM"));
        }
    }
}
