using System.Security.Principal;
using System.Web;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Instancing;
using NUnit.Framework;
using Rhino.Mocks;
using UrlRewritingNet.Web;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    [TestFixture]
    public class UrlRewritingTest
    {
        MockRepository mocks;
        IIoCContainer _mockIoCContainer;

        [SetUp]
        public void PrepareMocks()
        {
            // A new repository before each test keeps recorded expectations from carrying over
            // between tests.
            mocks = new MockRepository();

            _mockIoCContainer = mocks.DynamicMock<MockableIoCContainer>();
            // From here on, IoC resolution goes to the mock container, so the stubs below decide
            // what gets resolved.
            IoC.SetMockingEnvironment(_mockIoCContainer);
        }

        [Test]
        [Ignore("Ante: problem sa ovisnostima između objekata, mock treba biti u play stanju dok se još kreira...")]
        public void TestHandleRootOperator()
        {
            HelpDeskInstanceManager instanceManager = mocks.DynamicMock<HelpDeskInstanceManager>(null, null, null);

            // SetupResult stubs a call for any number of invocations without making it a verified
            // expectation.
            SetupResult.For(_mockIoCContainer.Resolve(typeof (HelpDeskInstanceManager))).Return(instanceManager);
            SetupResult.For(instanceManager.Find(string.Empty)).Return(new HelpdeskInstanceInfo(string.Empty, string.Empty, string.Empty, null, null, null, null));
            

            InstanceIdentificationProvider instanceIdenitifcationProvider = mocks.CreateMock<InstanceIdentificationProvider>();

            // Gives HttpContext.Current a non-null context whose request has empty file name, URL
            // and query string.
            HttpContext.Current = new HttpContext(new HttpRequest(string.Empty, string.Empty, string.Empty), new HttpResponse(new TextMessageWriter()));

            SetupResult.For(_mockIoCContainer.Resolve(typeof (InstanceIdentificationProvider))).Return(instanceIdenitifcationProvider);

            // Every stub must be recorded before this call.
            mocks.ReplayAll();

            mocks.VerifyAll();
        }
    }
}
