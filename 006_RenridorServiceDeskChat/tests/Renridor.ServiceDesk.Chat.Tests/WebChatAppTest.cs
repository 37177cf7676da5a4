using System.Collections;
using System.IO;
using System.Linq;
using Npgsql;
using NUnit.Framework;
using Renridor.ServiceDesk.Chat.Transcript;
using Renridor.ServiceDesk.Chat.TransferObjects;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.Chat.Tests
{
    /// <summary>
    /// A help-desk instance database made by the web application's PostgreSQL script, on the server
    /// of tests/pg.sh (127.0.0.1, port PGPORT or 5433, user postgres).
    /// </summary>
    [Component(Scope = ObjectScope.Singleton)]
    public class TestInstance : IGatherInstanceInfo, IPostgresServerInfoProvider, IRequestLanguageImport
    {
        public static readonly string Server = "Host=127.0.0.1;Port=" + (System.Environment.GetEnvironmentVariable("PGPORT") ?? "5433") + ";Username=postgres;";

        public string DatabaseName { get { return "renridor_chat_tests"; } }
        public string DataFolder { get { return Path.Combine(Path.GetTempPath(), DatabaseName) + "/"; } }
        public string ConnectionString { get { return Server + "Database=" + DatabaseName; } }
        public bool PostgresServerEnabled { get { return true; } }

        public void ImportIfNeeded(string instanceLanguageDataDirectory)
        {
        }
    }

    [TestFixture]
    public class WebChatAppTest
    {
        [OneTimeSetUp]
        public void CreateDatabase()
        {
            string script = Path.Combine(TestContext.CurrentContext.TestDirectory,
                "../../../../../../011_RenridorServiceDeskWebUserInterf/src/Instancing/DatabaseScripts/JalroRio_Database_CreateObjects_PostgreSQL.sql");
            Execute(TestInstance.Server + "Database=postgres", "DROP DATABASE IF EXISTS renridor_chat_tests WITH (FORCE)", "CREATE DATABASE renridor_chat_tests");
            Execute(new TestInstance().ConnectionString, File.ReadAllText(script));
        }

        static void Execute(string connectionString, params string[] commands)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(connectionString))
            {
                connection.Open();
                foreach (string sql in commands)
                {
                    using (NpgsqlCommand command = new NpgsqlCommand(sql, connection)) command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// One web request: the unit of work is started and finished around the call.
        /// </summary>
        static ICollection Request(System.Func<WebChatApp, ICollection> call)
        {
            IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            unitOfWork.Start();
            try { return call(WebChatAppFactory.Get()); }
            finally { unitOfWork.Finish(); }
        }

        [Test]
        public void VisitorAndSupporterExchangeMessagesThatTheTranscriptKeeps()
        {
            LoginResult supporter = Request(app => app.LoginNewSupportRepresentative()).OfType<LoginResult>().Single();
            LoginResult visitor = Request(app => app.LoginNewUser()).OfType<LoginResult>().Single();
            Assert.AreEqual(supporter.SessionId, visitor.ConnectedSessionId);

            Request(app => app.SendUserMessage(visitor.SessionId, supporter.SessionId, "My printer is on fire"));
            ChatMessage toSupporter = Request(app => app.PollMessages(supporter.SessionId)).OfType<ChatMessage>().Single();
            Request(app => app.SendUserMessage(supporter.SessionId, visitor.SessionId, "Unplug it"));
            ChatMessage toVisitor = Request(app => app.PollMessages(visitor.SessionId)).OfType<ChatMessage>().Single();
            Assert.AreEqual("My printer is on fire", toSupporter.Message);
            Assert.AreEqual(visitor.SessionId, toSupporter.OriginatingSessionId);
            Assert.AreEqual("Unplug it", toVisitor.Message);

            long transcriptId = (long)Request(app => app.GetChatTranscriptId(supporter.SessionId, visitor.SessionId)).Cast<object>().Single();
            IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            unitOfWork.Start();
            ChatTranscript transcript = IoC.Container.Resolve<ChatTranscriptRepository>().GetByID(transcriptId);
            CollectionAssert.AreEquivalent(new[] { "My printer is on fire", "Unplug it" }, transcript.Messages.Select(m => m.MessageBody).ToArray());
            unitOfWork.Finish();
        }
    }
}
