/*
 * Starts a local directory server through slapd.sh. Then it sets up a contact template and an
 * import schema pointing at that server, runs the import and expects the directory's user among
 * the contacts.
 */
using System;
using System.Diagnostics;
using System.Net;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace WebUserInterface.Tests
{
    /// <summary>
    /// Active Directory import, with the slapd of slapd.sh standing in for the directory.
    /// </summary>
    [TestFixture]
    public class LdapImportTest : AdminFixture
    {
        [Test]
        public void UserOfTheDirectoryIsImportedAsContact()
        {
            // The script runs with sh in the test output folder and must exit with 0 before the
            // import can reach the directory.
            Process slapd = Process.Start(new ProcessStartInfo("sh", "slapd.sh") { WorkingDirectory = TestContext.CurrentContext.TestDirectory, UseShellExecute = false });
            slapd.WaitForExit();
            Assert.AreEqual(0, slapd.ExitCode, "slapd.sh");

            long template = (long)Api("POST", "contacttemplate", new { Name = "Directory", Accounts = new object[0], Categories = new object[0] }, HttpStatusCode.Created)["ID"];
            // The port comes from LDAPPORT, or 3890 if it is unset. Each Translation line maps a
            // contact field to a directory attribute, as in Email=mail.
            long schema = (long)Api("POST", "activedirectoryimportschema", new
            {
                Name = "Directory",
                Path = "LDAP://127.0.0.1:" + (Environment.GetEnvironmentVariable("LDAPPORT") ?? "3890") + "/ou=People,dc=example,dc=org",
                Filter = "(objectClass=inetOrgPerson)",
                Username = "cn=admin,dc=example,dc=org",
                Password = "secret",
                Translation = "Username=uid\nFirstName=givenName\nLastName=sn\nEmail=mail",
                Enabled = true,
                ContactTemplate = new { ID = template }
            }, HttpStatusCode.Created)["ID"];
            // Posting to the schema's own address runs the import.
            Api("POST", "activedirectoryimportschema/" + schema, new { });

            StringAssert.Contains("ann.ldap@example.org", Api("GET", "contacts").ToString());
        }
    }
}
