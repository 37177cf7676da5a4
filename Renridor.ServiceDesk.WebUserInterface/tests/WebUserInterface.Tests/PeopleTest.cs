/*
 * Exercises the people side of a help desk over HTTP: accounts, teams, users, contacts, their
 * templates and roles, plus password reset and permission checks. Most calls go through the
 * fixture's administrator session. Call instead sends with a cookie container the test chooses, so
 * a fresh container acts as a visitor with no login. Where the API hides a value, the test reads
 * or writes the database directly, as for stored text or for a team member left out of the member
 * list. Several tests read an entity and put it back unchanged, to show that a save keeps what the
 * read gave.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Npgsql;
using NUnit.Framework;

namespace WebUserInterface.Tests
{
    /// <summary>
    /// Forgotten and reset password, accounts through their templates, contacts, and roles that
    /// decide what a caller may do, on a new help desk whose administrator is logged in.
    /// </summary>
    [TestFixture]
    public class PeopleTest : AdminFixture
    {
        /// <summary>
        /// Sends through WebApplication with the given cookies, not the fixture's session. When the
        /// status differs, it fails with the method, the path and the answer.
        /// </summary>
        private static JObject Call(string method, string path, object body, HttpStatusCode expected, CookieContainer cookies)
        {
            JObject json;
            HttpStatusCode status = WebApplication.Send(method, path, body, cookies, out json);
            Assert.AreEqual(expected, status, method + " " + path + ": " + json);
            return json;
        }

        [Test]
        public void AccountMadeFromTemplateIsReadUpdatedDeletedAndRestored()
        {
            var none = new object[0];
            long template = (long)Api("POST", "accounttemplate", new { Name = "Customers", BusinessUnitName = "New customer", Members = none, Roles = none, Categories = none }, HttpStatusCode.Created)["ID"];
            // An account is made only from an account template, with empty arrays sent for every
            // list.
            long id = (long)Api("POST", "account/template/" + template, new { Name = "ACME", Members = none, Categories = none }, HttpStatusCode.Created)["ID"];
            Assert.AreEqual("ACME", (string)Api("GET", "account/" + id)["Name"]);
            // The seeded anonymous contact is read through the seeded account "Anonymous".
            long anonymous = (long)Api("GET", "accounts")["Items"].Single(item => (string)item["Name"] == "Anonymous")["ID"];
            // Single fails unless the Anonymous account lists exactly one contact with that user
            // name.
            JToken contact = Api("GET", "contacts/account/" + anonymous)["Items"].Single(item => (string)item["UserName"] == "anonymous");
            Assert.AreEqual("anonymous", (string)Api("GET", "contact/" + contact["ID"] + "/account/" + anonymous)["UserName"]);

            Api("PUT", "account/" + id, new { Name = "ACME Ltd", Members = none, Categories = none });
            Api("DELETE", "account/" + id);
            Assert.IsNotEmpty(Api("GET", "account/" + id, null, HttpStatusCode.NotFound)["Errors"]);
            Assert.IsFalse(Api("GET", "accounts")["Items"].Any(item => (string)item["Name"] == "ACME Ltd"));

            // Restoring with an empty body on the /deleted address brings the account back under
            // its last name.
            Api("PUT", "account/" + id + "/deleted", new { });
            Assert.AreEqual("ACME Ltd", (string)Api("GET", "account/" + id)["Name"]);
        }

        [Test]
        public void AccountsTeamsAndTheirTemplatesSavedBackAsReadKeepTheirText()
        {
            var none = new object[0];
            long accountTemplate = (long)Api("POST", "accounttemplate", new { Name = "Shops & Co", BusinessUnitName = "Shop", Members = none, Roles = none, Categories = none }, HttpStatusCode.Created)["ID"];
            long account = (long)Api("POST", "account/template/" + accountTemplate, new { Name = "Smith & Sons", Street = "1 <Main> St", Members = none, Categories = none }, HttpStatusCode.Created)["ID"];
            long teamTemplate = (long)Api("POST", "teamtemplate", new { Name = "Desks & Co", BusinessUnitName = "Desk", Members = none, Roles = none, Categories = none }, HttpStatusCode.Created)["ID"];
            long team = (long)Api("POST", "team/template/" + teamTemplate, new { Name = "Sales & Support", Members = none, Roles = none, Categories = none }, HttpStatusCode.Created)["ID"];
            // Each of the four addresses is read and put back unchanged, and the name must read
            // the same afterwards.
            foreach (string path in new[] { "accounttemplate/" + accountTemplate, "account/" + account, "teamtemplate/" + teamTemplate, "team/" + team })
            {
                JObject read = Api("GET", path);
                Api("PUT", path, read);
                Assert.AreEqual((string)read["Name"], (string)Api("GET", path)["Name"], path);
            }
            using (NpgsqlConnection connection = Database())
            {
                // An account's name is stored in BusinessUnitName. Joining both columns with '|'
                // checks them in one scalar, and both must hold the raw text, not HTML entities.
                var command = new NpgsqlCommand("SELECT BusinessUnitName || '|' || Street FROM BusinessUnit WHERE BusinessUnitID = @id", connection);
                command.Parameters.AddWithValue("id", account);
                Assert.AreEqual("Smith & Sons|1 <Main> St", command.ExecuteScalar());
            }
        }

        [Test]
        public void EachOtherFamilyIsMadeReadUpdatedListedDeletedAndRestored()
        {
            var none = new object[0];
            // Keeps each family's new ID under its singular name, so later families can fill the
            // {name} placeholders of their create address.
            var ids = new System.Collections.Generic.Dictionary<string, long>();
            // Users, contacts and teams are made only from a template ({name} is the ID of the one made before).
            var families = new (string One, string Many, string Create, string Key, Func<string, object> Body)[]
            {
                ("usertemplate", "usertemplates", "usertemplate", "Name", n => new { Name = n, Accounts = none, Teams = none, Categories = none }),
                ("user", "users", "user/template/{usertemplate}", "UserName", n => new { UserName = n, Email = n + "@example.org", Password = "pw", Categories = none }),
                ("contacttemplate", "contacttemplates", "contacttemplate", "Name", n => new { Name = n, Accounts = none, Categories = none }),
                ("contact", "contacts", "contact/template/{contacttemplate}", "UserName", n => new { UserName = n, Email = n + "@example.org", Password = "pw", Categories = none }),
                ("teamtemplate", "teamtemplates", "teamtemplate", "Name", n => new { Name = n, BusinessUnitName = "Team", Members = none, Roles = none, Categories = none }),
                ("team", "teams", "team/template/{teamtemplate}", "Name", n => new { Name = n, Members = none, Roles = none, Categories = none }),
                ("role", "roles", "role", "Name", n => new { Name = n, Accounts = none, Teams = none, Resources = none, UserDefinedResources = none }),
            };
            // Order matters: user needs usertemplate and contact needs contacttemplate, so each
            // template family comes before the family made from it. A placeholder met earlier
            // would throw KeyNotFoundException.
            foreach (var f in families)
            {
                // Example: if the user template got ID 7, "user/template/{usertemplate}" becomes
                // "user/template/7". Addresses without braces stay as they are.
                string create = Regex.Replace(f.Create, "{(\\w+)}", m => ids[m.Groups[1].Value].ToString());
                // Each entity is made as its family name plus "1", e.g. "role1", and the PUT below
                // renames it with "2", e.g. "role2".
                long id = ids[f.One] = (long)Api("POST", create, f.Body(f.One + "1"), HttpStatusCode.Created)["ID"];
                string path = f.One + "/" + id;
                Assert.AreEqual(f.One + "1", (string)Api("GET", path)[f.Key]);
                Api("PUT", path, f.Body(f.One + "2"));
                // The lambda reads the list again on each call, so the same check sees the entity
                // before and after the delete.
                Func<bool> listed = () => Api("GET", f.Many)["Items"].Any(item => (string)item[f.Key] == f.One + "2");
                Assert.IsTrue(listed(), f.Many);
                Api("DELETE", path);
                Assert.IsFalse(listed(), f.Many);
                Api("PUT", path + "/deleted", new { });
                Assert.AreEqual(f.One + "2", (string)Api("GET", path)[f.Key]);
            }
            // The seeded Anonymous role, with a permission for every defined resource, is saved more than once.
            JObject anonymousRole = Api("GET", "role/2");
            // The same read object is sent on both passes, so the second save works against what
            // the first already wrote.
            for (int i = 0; i < 2; i++) Api("PUT", "role/2", anonymousRole);
            // A visitor (anonymous role) registers as a contact through the contact template.
            Call("POST", _shadow + "/api/registercontact/" + ids["contacttemplate"], new { UserName = "visitor", Password = "pw", RepeatPassword = "pw", Email = "v@example.org", RepeatEmail = "v@example.org" }, HttpStatusCode.Created, new CookieContainer());
            // The registration used a fresh container with no login, and the administrator's
            // contact list must now show the visitor.
            Assert.IsTrue(Api("GET", "contacts")["Items"].Any(item => (string)item["UserName"] == "visitor"));
        }

        [Test]
        public void ContactsCsvWithAccentedNamesIsDownloadedWhole()
        {
            var none = new object[0];
            long template = (long)Api("POST", "contacttemplate", new { Name = "Export", Accounts = none, Categories = none }, HttpStatusCode.Created)["ID"];
            Api("POST", "contact/template/" + template, new { UserName = "zoe", FirstName = "Zo\u00EB", LastName = "M\u00FCller-\u00C5str\u00F6m", Email = "zoe@example.org", Password = "pw", Categories = none }, HttpStatusCode.Created);

            byte[] answer;
            // File gives the status and the raw bytes, which are decoded as UTF-8 before the text
            // checks.
            Assert.AreEqual(HttpStatusCode.OK, File("GET", "contacts?fileformat=csv", null, null, out answer));
            string csv = System.Text.Encoding.UTF8.GetString(answer);
            // FirstName and LastName must appear as adjacent quoted fields, in that order.
            StringAssert.Contains("\"Zo\u00EB\",\"M\u00FCller-\u00C5str\u00F6m\"", csv);
            // The last row ends with its last column (ReceiveEmails).
            StringAssert.IsMatch("\"(True|False)\"$", csv.TrimEnd());
        }

        [Test]
        public void TeamReadAndSavedBackKeepsItsAnonymousMember()
        {
            var none = new object[0];
            long template = (long)Api("POST", "teamtemplate", new { Name = "Helpers", BusinessUnitName = "Team", Members = none, Roles = none, Categories = none }, HttpStatusCode.Created)["ID"];
            // The team starts with the administrator (ID 2) as its one listed member.
            long team = (long)Api("POST", "team/template/" + template, new { Name = "Helpers", Members = new[] { new { ID = 2 } }, Roles = none, Categories = none }, HttpStatusCode.Created)["ID"];
            using (var connection = Database())
            {
                // The seeded anonymous contact (user 3) joins the team; the team's member list leaves it out.
                var command = new NpgsqlCommand("INSERT INTO User_BusinessUnit (UserID, BusinessUnitID) VALUES (3, @team)", connection);
                command.Parameters.AddWithValue("team", team);
                command.ExecuteNonQuery();
            }

            // The team is read and saved back as it is. Its member list lacks user 3, and the save
            // must not drop that link.
            Api("PUT", "team/" + team, Api("GET", "team/" + team));
            using (var connection = Database())
            {
                var command = new NpgsqlCommand("SELECT count(*) FROM User_BusinessUnit WHERE UserID = 3 AND BusinessUnitID = @team", connection);
                command.Parameters.AddWithValue("team", team);
                // count(*) comes back as bigint. A count of 1 means the hidden member's link
                // survived the save, neither dropped nor doubled.
                Assert.AreEqual(1L, (long)command.ExecuteScalar());
            }
        }

        [Test]
        public void UserAndContactTemplatesAreSavedWithNullAccountAndTeamLists()
        {
            var none = new object[0];
            foreach (string family in new[] { "usertemplate", "contacttemplate" })
            {
                long id = (long)Api("POST", family, new { Name = "Staff", Accounts = none, Teams = none, Categories = none }, HttpStatusCode.Created)["ID"];
                // Null Accounts and Teams are sent where the create sent empty arrays; reading the
                // new name back shows the save went through.
                Api("PUT", family + "/" + id, new { Name = "Staff 2", Accounts = (object)null, Teams = (object)null, Categories = none });
                Assert.AreEqual("Staff 2", (string)Api("GET", family + "/" + id)["Name"], family);
            }
        }

        [Test]
        public void ContactWithoutUserNameIsRefused()
        {
            var none = new object[0];
            long template = (long)Api("POST", "contacttemplate", new { Name = "Web contacts", Accounts = none, Categories = none }, HttpStatusCode.Created)["ID"];
            // The body has no UserName and an empty Password, and the first error must name the
            // missing user name.
            JObject json = Api("POST", "contact/template/" + template, new { FirstName = "Ann", Password = "", Categories = none }, HttpStatusCode.BadRequest);
            StringAssert.Contains("The user name is required.", json["Errors"][0].ToString());
        }

        [Test]
        public void AdministratorsTokenStaysOutOfTemplateForms()
        {
            var none = new object[0];
            // Starting at 0 makes the loop post at least once. It stops at the first template
            // whose ID is 2 or more; for example, IDs 1 then 2 take two posts.
            long template = 0;
            // Contact and user templates share their IDs: one takes the administrator's ID (2) unless that is taken.
            while (template < 2)
                template = (long)Api("POST", "contacttemplate", new { Name = "Form", Accounts = none, Categories = none }, HttpStatusCode.Created)["ID"];
            // The form read for that template must carry no token, even when its ID matches the
            // administrator's.
            Assert.IsNull((string)Api("GET", "contact/template/" + template)["Token"]);
        }

        [Test]
        public void CallerWithoutPermissionIsForbidden()
        {
            // A fresh cookie container has no session, so the users list is refused with 403.
            Call("GET", _shadow + "/api/users", null, HttpStatusCode.Forbidden, new CookieContainer());
            // The administrator gets it, as CSV too, and again on a second call.
            for (int i = 0; i < 2; i++)
            {
                // The request is built directly so the CSV body can be read as text; _cookies
                // carries the administrator's session.
                var request = (HttpWebRequest)WebRequest.Create(WebApplication.Url + _shadow + "/api/users?fileformat=csv");
                request.CookieContainer = _cookies;
                // The using blocks close the response on each pass, and the second pass checks
                // that the repeated answer still holds the administrator's row.
                using (WebResponse response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                    StringAssert.Contains("\"admin\",\"admin@admin\"", reader.ReadToEnd());
            }
        }

        [Test]
        public void ForgottenPasswordMailGivesTheLinkThatResetsThePassword()
        {
            using (var connection = Database())
            {
                // Option 21 turns the reset password mail on.
                new NpgsqlCommand("DELETE FROM Options WHERE OptionID = 21; INSERT INTO Options (OptionID, OptionValue) VALUES (21, 'True')", connection).ExecuteNonQuery();
            }
            var anonymous = new CookieContainer();
            // The mail files present before the call are noted, so only the mail this request
            // sends is searched.
            string[] mailsBefore = Directory.GetFiles(WebApplication.MailFolder);
            Call("POST", _shadow + "/api/forgottenpassword", new { Email = "admin@admin" }, HttpStatusCode.Created, anonymous);

            // Single fails unless exactly one new mail names the administrator's address.
            string mail = Directory.GetFiles(WebApplication.MailFolder).Except(mailsBefore).Select(System.IO.File.ReadAllText).Single(text => text.Contains("admin@admin"));
            // The link must sit under this help desk's address. The group captures the
            // 36-character guid that identifies the reset.
            string guid = Regex.Match(mail, Regex.Escape(WebApplication.Url + _shadow) + "/resetpassword/([0-9a-fA-F-]{36})").Groups[1].Value;
            // The reset and the login share one anonymous container; logging in with the new
            // password proves the reset took effect.
            Call("PUT", _shadow + "/api/resetpassword/" + guid, new { Password = "secret", RepeatPassword = "secret" }, HttpStatusCode.OK, anonymous);
            Call("POST", _shadow + "/api/login", new { Username = "admin", Password = "secret" }, HttpStatusCode.Created, anonymous);
            // The link is used up.
            Call("PUT", _shadow + "/api/resetpassword/" + guid, new { Password = "other", RepeatPassword = "other" }, HttpStatusCode.BadRequest, new CookieContainer());
        }
    }
}
