/*
 * Tests the chat handlers of a freshly signed-up desk over plain HTTP, with no login. Each Chat
 * call downloads a handler's JSON array, and Single picks the one message of a given ObjectType
 * from it. A supporter enters first, so that a visitor who enters afterwards is paired with that
 * supporter's session. The tests then check message delivery, the stored transcript, the supporter
 * list and the separation between desks.
 */
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Npgsql;
using NUnit.Framework;

namespace WebUserInterface.Tests
{
    /// <summary>
    /// Web chat of a new help desk through its .ashx handlers, as the chat pages' scripts call them.
    /// </summary>
    [TestFixture]
    public class ChatTest
    {
        private string _shadow;

        [OneTimeSetUp]
        public void SignUp()
        {
            _shadow = SignUpDesk();
        }

        private static string SignUpDesk()
        {
            string shadow = "ch" + DateTime.UtcNow.Ticks;
            JObject json;
            // No cookie container is passed, so the sign-up goes without a session; if it fails,
            // the returned JSON becomes the assertion message.
            Assert.AreEqual(HttpStatusCode.Created, WebApplication.Send("POST", "api/instance", new { HelpDeskName = shadow, FullName = "Owner", Email = shadow + "@example.org" }, null, out json), json?.ToString());
            return shadow;
        }

        private JToken[] Chat(string handler, string query = "", string shadow = null)
        {
            // The handler path sits directly under the shadow, not under api, and a shadow
            // argument sends the request to another desk.
            using (var client = new WebClient())
                return JArray.Parse(client.DownloadString(WebApplication.Url + (shadow ?? _shadow) + "/" + handler + query)).ToArray();
        }

        private static JToken Single(JToken[] messages, string objectType)
        {
            // Single throws unless exactly one message has that ObjectType, so a missing or
            // repeated LoginResult fails the test.
            return messages.Single(m => (string)m["ObjectType"] == objectType);
        }

        private string EnterVisitor(string supporter)
        {
            JToken login = Single(Chat("EnterChatRoom.ashx"), "LoginResult");
            // The visitor must be paired with the given supporter's session, or the test fails
            // here.
            Assert.AreEqual(supporter, (string)login["ConnectedSessionId"]);
            return (string)login["SessionId"];
        }

        [Test]
        public void SupporterAndVisitorExchangeMessagesThatTheInstanceKeeps()
        {
            string supporter = (string)Single(Chat("EnterSupporterRoom.ashx"), "LoginResult")["SessionId"];
            string visitor = EnterVisitor(supporter);

            Chat("SendMessage.ashx", "?originatingSessionId=" + visitor + "&targetSessionId=" + supporter + "&message=Printer%20on%20fire");
            Assert.AreEqual("Printer on fire", (string)Single(Chat("ProcessRequest.ashx", "?sessionId=" + supporter), "ChatMessage")["Message"]);
            Chat("SendMessage.ashx", "?originatingSessionId=" + supporter + "&targetSessionId=" + visitor + "&message=Unplug%20it");
            Assert.AreEqual("Unplug it", (string)Single(Chat("ProcessRequest.ashx", "?sessionId=" + visitor), "ChatMessage")["Message"]);

            // The handler answers with an array holding only the transcript ID.
            long transcript = (long)Chat("getChatTranscriptId.ashx", "?sessionId=" + supporter + "&connectedSessionId=" + visitor).Single();
            using (var connection = new NpgsqlConnection("Host=127.0.0.1;Port=" + (Environment.GetEnvironmentVariable("PGPORT") ?? "5433") + ";Username=postgres;Database=" + _shadow.ToLower()))
            {
                connection.Open();
                // string_agg joins the bodies in MessageID order, so the expected text checks that
                // the desk stored both messages in the order they were sent.
                var command = new NpgsqlCommand("SELECT string_agg(MessageBody, '|' ORDER BY MessageID) FROM ChatMessage WHERE ChatTranscriptID = @id", connection);
                command.Parameters.AddWithValue("id", transcript);
                Assert.AreEqual("Printer on fire|Unplug it", command.ExecuteScalar());
            }
        }

        [Test]
        public void SupporterListGivesNoOtherSupportersSessionId()
        {
            string first = (string)Single(Chat("EnterSupporterRoom.ashx"), "LoginResult")["SessionId"];
            JToken[] supporters = Chat("EnterSupporterRoom.ashx").Where(m => (string)m["ObjectType"] == "LoggedSupporterInfo").ToArray();

            Assert.That(supporters.Length, Is.GreaterThanOrEqualTo(2));
            // After a second supporter enters, at least two logged supporters are listed, and no
            // name may contain the first supporter's session ID.
            Assert.IsFalse(supporters.Any(m => ((string)m["SupporterName"]).Contains(first)));
        }

        [Test]
        public void VisitorIsNotConnectedToAnotherDesksSupporter()
        {
            // The supporter enters on a second, newly signed-up desk, and a visitor on this
            // fixture's desk must not be paired with that session.
            string supporter = (string)Single(Chat("EnterSupporterRoom.ashx", "", SignUpDesk()), "LoginResult")["SessionId"];
            Assert.AreNotEqual(supporter, (string)Single(Chat("EnterChatRoom.ashx"), "LoginResult")["ConnectedSessionId"]);
        }

        [Test]
        public void MessageToUnknownSessionIsNotDelivered()
        {
            string visitor = EnterVisitor((string)Single(Chat("EnterSupporterRoom.ashx"), "LoginResult")["SessionId"]);

            // This test never created a session with the ID 12345, so the handler is expected to
            // answer with an offline notice instead of delivering the message.
            JToken[] answer = Chat("SendMessage.ashx", "?originatingSessionId=" + visitor + "&targetSessionId=12345&message=Hello");

            Assert.AreEqual("Other user has gone offline. Message will not be delivered", (string)Single(answer, "ChatMessage")["Message"]);
        }
    }
}
