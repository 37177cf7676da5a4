/*
 * Tests the widget script, the widget placeholder page, the scheduler trigger, the /scheduler API
 * and the RSS feed of the running web application. Each test reaches pages by plain HTTP GETs and
 * the JSON API through Api. Where a test needs data, it first writes rows straight into the help
 * desk's PostgreSQL database through Database(). Every URL is built as WebApplication.Url, then
 * _shadow, then the page's path.
 */
using System;
using System.Linq;
using System.Net;
using System.Xml;
using Newtonsoft.Json.Linq;
using Npgsql;
using NUnit.Framework;

namespace WebUserInterface.Tests
{
    /// <summary>
    /// The widget script, the widget placeholder on a page, the RSS feed, the scheduler's trigger and /scheduler of a new help desk.
    /// </summary>
    [TestFixture]
    public class WidgetsAndRssTest : AdminFixture
    {
        /// <summary>
        /// Downloads the page as a string; WebClient.DownloadString throws WebException on an error
        /// status, so any test using Get also fails when the page does not answer successfully.
        /// </summary>
        private static string Get(string path)
        {
            using (var client = new WebClient())
                return client.DownloadString(WebApplication.Url + path);
        }

        [Test]
        public void WidgetScriptPointsItsIframeAtTheInstanceAndAnUnknownWidgetIsEmpty()
        {
            // The iframe src is expected to be absolute: the application's URL, then _shadow, then
            // the submit-incident page.
            StringAssert.Contains("src=\"" + WebApplication.Url + _shadow + "/widgets/submitincident.aspx\"", Get(_shadow + "/widgets/1.js"));
            // Widget 3 is expected to answer an empty body, not an error status, since Get would
            // throw on an error.
            Assert.AreEqual("", Get(_shadow + "/widgets/3.js"));
        }

        [Test]
        public void ExamplePageShowsTheStoredWidget()
        {
            using (NpgsqlConnection connection = Database())
            {
                // The widget row is written directly, so the page can be checked without any
                // widget API.
                var command = new NpgsqlCommand("INSERT INTO Widget (WidgetID, PlaceHolderValue) VALUES (1, @value)", connection);
                command.Parameters.AddWithValue("value", "<b>Ask us</b>");
                command.ExecuteNonQuery();
            }
            // The stored markup is expected unescaped inside a span.
            StringAssert.Contains("<span><b>Ask us</b></span>", Get(_shadow + "/widget.aspx"));
        }

        /// <summary>
        /// The trigger's address runs the enabled scheduler, whose escalation raises a late open incident's
        /// priority, and neither a recent nor a resolved one's; the incident list read before shows the raise.
        /// </summary>
        [Test]
        public void SchedulerTriggerEscalatesAnIncidentPastItsEscalationTime()
        {
            using (NpgsqlConnection connection = Database())
            {
                // Seeds the option row, an escalation time of one hour for service level 1 and
                // priority 3, and three incidents: 'late' and 'resolved' modified two hours ago,
                // 'recent' modified now; 'resolved' has status 3 and the others status 1.
                var command = new NpgsqlCommand("INSERT INTO Options (OptionID, OptionValue) VALUES (15, 'True');" +
                    "INSERT INTO PriorityEscalationTime (ServiceLevelID, PriorityID, Hours, Minutes) VALUES (1, 3, 1, 0);" +
                    "INSERT INTO Incident (Title, ServiceLevelID, ModifiedOn, IncidentStatusID) VALUES ('late', 1, @late, 1), " +
                    "('recent', 1, now(), 1), ('resolved', 1, @late, 3)", connection);
                command.Parameters.AddWithValue("late", DateTime.Now.AddHours(-2));
                command.ExecuteNonQuery();
                // Reads the 'late' incident's priority name through the incidents list; the lambda
                // queries again on each call, so the calls before and after the trigger compare
                // two fresh reads.
                Func<string> late = () => (string)Api("GET", "incidents")["Items"].Single(i => (string)i["Title"] == "late")["Priority"]["Name"];
                Assert.AreEqual("Medium", late());
                // Only the trigger's side effect matters; its body is ignored.
                Get(_shadow + "/schedulertrigger");
                Assert.AreEqual("High", late());
                // string_agg joins each title with its PriorityID, ordered by title, so 'late' at
                // 4 gives "late4"; the expected string holds 'recent' and 'resolved' at 3 while
                // only 'late' moved.
                var priorities = new NpgsqlCommand("SELECT string_agg(Title || PriorityID, ' ' ORDER BY Title) FROM Incident WHERE Title IN ('late', 'recent', 'resolved')", connection);
                Assert.AreEqual("late4 recent3 resolved3", priorities.ExecuteScalar());
            }
        }

        /// <summary>
        /// /scheduler runs only the tasks picked: escalation when asked, nothing when nothing is.
        /// </summary>
        [Test]
        public void SchedulerRunsThePickedEscalation()
        {
            using (NpgsqlConnection connection = Database())
            {
                // An escalation time for priority 2 and an incident at priority 2 last modified
                // two hours ago, so that incident is past its time.
                var command = new NpgsqlCommand("INSERT INTO PriorityEscalationTime (ServiceLevelID, PriorityID, Hours, Minutes) VALUES (1, 2, 1, 0);" +
                    "INSERT INTO Incident (Title, PriorityID, ServiceLevelID, ModifiedOn) VALUES ('low', 2, 1, @late)", connection);
                command.Parameters.AddWithValue("late", DateTime.Now.AddHours(-2));
                command.ExecuteNonQuery();
                var priority = new NpgsqlCommand("SELECT PriorityID FROM Incident WHERE Title = 'low'", connection);
                // With escalation not picked, the PUT must leave the priority at 2.
                Api("PUT", "scheduler", new { RunPriorityEscalation = false });
                Assert.AreEqual(2, priority.ExecuteScalar());
                // With escalation picked, the answer is expected to report IsCurrentlyExecuting
                // false, and the read right after already sees priority 3.
                Assert.IsFalse((bool)Api("PUT", "scheduler", new { RunPriorityEscalation = true })["IsCurrentlyExecuting"]);
                Assert.AreEqual(3, priority.ExecuteScalar());
            }
        }

        [Test]
        public void RssAnswersAnEmptyRssChannel()
        {
            var document = new XmlDocument();
            // Parsing as XML makes malformed output fail here; a new help desk is expected to give
            // an RSS 2.0 channel with a title and no items.
            document.LoadXml(Get(_shadow + "/rss.asmx"));
            Assert.AreEqual("2.0", document.DocumentElement.GetAttribute("version"));
            Assert.AreEqual(0, document.SelectNodes("/rss/channel/item").Count);
            Assert.IsNotNull(document.SelectSingleNode("/rss/channel/title"));
        }
    }
}
