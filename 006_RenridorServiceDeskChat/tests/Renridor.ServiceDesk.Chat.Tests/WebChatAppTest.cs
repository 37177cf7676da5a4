using System.Collections;
using System.IO;
using System.Linq;
using Npgsql;
using NUnit.Framework;
using Renridor.ServiceDesk.Tests;
using Renridor.ServiceDesk.Chat.Transcript;
using Renridor.ServiceDesk.Chat.TransferObjects;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.Chat.Tests
{
    [TestFixture]
    public class WebChatAppTest
    {
        [OneTimeSetUp]
        public void CreateDatabase()
        {
            string script = Path.Combine(TestContext.CurrentContext.TestDirectory,
                "../../../../../../011_RenridorServiceDeskWebUserInterf/src/Instancing/DatabaseScripts/JalroRio_Database_CreateObjects_PostgreSQL.sql");
            TestInstance.Create(File.ReadAllText(script));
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
