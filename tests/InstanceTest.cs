using System.IO;
using System.Linq;
using NUnit.Framework;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.Tests
{
    /// <summary>
    /// The set-up of a fixture on the TestInstance database: made anew by the web application's own PostgreSQL
    /// scripts (copied beside the test assembly), each test in its own unit of work.
    /// </summary>
    public abstract class InstanceTest
    {
        protected IUnitOfWork _unitOfWork;

        [OneTimeSetUp]
        public void CreateInstanceDatabase()
        {
            TestInstance.Create(new[] { "CreateObjects", "FullTextSearchIndexing", "Initialize" }
                .Select(part => File.ReadAllText(Path.Combine(TestContext.CurrentContext.TestDirectory, "JalroRio_Database_" + part + "_PostgreSQL.sql"))).ToArray());
        }

        [SetUp]
        public void StartUnitOfWork()
        {
            _unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            _unitOfWork.Start();
        }

        [TearDown]
        public void FinishUnitOfWork()
        {
            _unitOfWork.Finish();
        }
    }
}
