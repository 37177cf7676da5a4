/*
 * Signs up one new help desk at the application's root before any test runs. The tests then check
 * its listing, its administrator's login and logout under its own path, and the refusal of bad
 * sign-ups. All calls go through WebApplication.Send with no fixture session, and each test brings
 * its own cookie container or none. Every test shares the shadow name, kept in a field set once in
 * the setup.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace WebUserInterface.Tests
{
    /// <summary>
    /// Sign-up and login: a help desk is signed up at the application's root, then its
    /// seeded administrator logs in under the new shadow.
    /// </summary>
    [TestFixture]
    public class SignUpAndLoginTest
    {
        private string _shadow;

        [OneTimeSetUp]
        public void SignUp()
        {
            // The tick count makes the name new on each run, so the sign-up does not collide with
            // an earlier one.
            _shadow = "t" + DateTime.UtcNow.Ticks;
            // The mail folder may not exist before the first mail, so an empty list is used then;
            // only files that are new after the sign-up are searched.
            string[] mailsBefore = Directory.Exists(WebApplication.MailFolder) ? Directory.GetFiles(WebApplication.MailFolder) : new string[0];

            JObject json;
            HttpStatusCode status = WebApplication.Send("POST", "api/instance", new { HelpDeskName = _shadow, FullName = "Owner", Email = _shadow + "@example.org" }, null, out json);
            // The ?. keeps the failure message usable when the answer has no JSON body.
            Assert.AreEqual(HttpStatusCode.Created, status, json?.ToString());
            Assert.IsEmpty(json["Errors"]);

            // The owner is told by mail through the instance's SMTP option (the sink of start.sh).
            Assert.IsTrue(Directory.GetFiles(WebApplication.MailFolder).Except(mailsBefore).Any(f => File.ReadAllText(f).Contains(_shadow + "@example.org")));
        }

        [Test]
        public void SignedUpInstanceIsListed()
        {
            JObject json;
            Assert.AreEqual(HttpStatusCode.OK, WebApplication.Send("GET", "api/instances", null, null, out json));
            StringAssert.Contains("/" + _shadow + "/", json.ToString());
        }

        [Test]
        public void AdministratorLogsInAndOutUnderTheNewShadow()
        {
            var cookies = new CookieContainer();
            JObject json;
            HttpStatusCode status = WebApplication.Send("POST", _shadow + "/api/login", new { Username = "admin", Password = "password" }, cookies, out json);
            Assert.AreEqual(HttpStatusCode.Created, status, json?.ToString());
            // A successful login answers 201 and the seeded administrator's ID, 2, and the same
            // container then carries the session.
            Assert.AreEqual(2, (long)json["AuthenticatedUserID"]);

            Assert.AreEqual(HttpStatusCode.OK, WebApplication.Send("GET", _shadow + "/api/login", null, cookies, out json));
            Assert.AreEqual("admin", (string)json["Username"]);

            Assert.AreEqual(HttpStatusCode.OK, WebApplication.Send("DELETE", _shadow + "/api/login", null, cookies, out json));
            // Who am I after logout: not the cached answer of the administrator.
            Assert.AreEqual(HttpStatusCode.NotFound, WebApplication.Send("GET", _shadow + "/api/login", null, cookies, out json));
            Assert.IsNotEmpty(json["Errors"]);
        }

        [Test]
        public void LoginWithWrongPasswordIsRefused()
        {
            JObject json;
            Assert.AreEqual(HttpStatusCode.BadRequest, WebApplication.Send("POST", _shadow + "/api/login", new { Username = "admin", Password = "wrong" }, new CookieContainer(), out json));
            Assert.IsNotEmpty(json["Errors"]);
        }

        [Test]
        public void SignUpOfAnExistingNameIsRefused()
        {
            JObject json;
            // The name differs only in case, so the test expects the name check to ignore case; an
            // empty e-mail is sent.
            Assert.AreEqual(HttpStatusCode.BadRequest, WebApplication.Send("POST", "api/instance", new { HelpDeskName = _shadow.ToUpper(), FullName = "Owner", Email = "" }, null, out json));
            StringAssert.Contains("The specified Help Desk name already exists.", json["Errors"][0].ToString());
        }

        [Test]
        public void SignUpWithoutHelpDeskNameIsRefused()
        {
            JObject json;
            Assert.AreEqual(HttpStatusCode.BadRequest, WebApplication.Send("POST", "api/instance", new { FullName = "Owner", Email = "owner@example.org" }, null, out json));
            StringAssert.Contains("Please specify the desired Help Desk name", json["Errors"][0].ToString());
        }
    }
}
