using System;
using System.Net;
using System.Xml;
using Newtonsoft.Json.Linq;
using Npgsql;
using NUnit.Framework;

namespace WebUserInterface.Tests
{
    /// <summary>
    /// A16, A17: the widget script, the widget placeholder on a page, and the RSS feed of a new help desk.
    /// </summary>
    [TestFixture]
    public class WidgetsAndRssTest
    {
        private string _shadow;

        [OneTimeSetUp]
        public void SignUp()
        {
            _shadow = "w" + DateTime.UtcNow.Ticks;
            JObject json;
            Assert.AreEqual(HttpStatusCode.Created, WebApplication.Send("POST", "api/instance", new { HelpDeskName = _shadow, FullName = "Owner", Email = _shadow + "@example.org" }, null, out json), json?.ToString());
        }

        private static string Get(string path)
        {
            using (var client = new WebClient())
                return client.DownloadString(WebApplication.Url + path);
        }

        [Test]
        public void WidgetScriptPointsItsIframeAtTheInstanceAndAnUnknownWidgetIsEmpty()
        {
            StringAssert.Contains("src=\"" + WebApplication.Url + _shadow + "/widgets/submitincident.aspx\"", Get(_shadow + "/widgets/1.js"));
            Assert.AreEqual("", Get(_shadow + "/widgets/3.js"));
        }

        [Test]
        public void ExamplePageShowsTheStoredWidget()
        {
            using (var connection = new NpgsqlConnection("Host=127.0.0.1;Port=" + (Environment.GetEnvironmentVariable("PGPORT") ?? "5433") + ";Username=postgres;Database=" + _shadow.ToLower()))
            {
                connection.Open();
                var command = new NpgsqlCommand("INSERT INTO Widget (WidgetID, PlaceHolderValue) VALUES (1, @value)", connection);
                command.Parameters.AddWithValue("value", "<b>Ask us</b>");
                command.ExecuteNonQuery();
            }
            StringAssert.Contains("<span><b>Ask us</b></span>", Get(_shadow + "/widget.aspx"));
        }

        [Test]
        public void RssAnswersAnEmptyRssChannel()
        {
            var document = new XmlDocument();
            document.LoadXml(Get(_shadow + "/rss.asmx"));
            Assert.AreEqual("2.0", document.DocumentElement.GetAttribute("version"));
            Assert.AreEqual(0, document.SelectNodes("/rss/channel/item").Count);
            Assert.IsNotNull(document.SelectSingleNode("/rss/channel/title"));
        }
    }
}
