using System;
using System.IO;
using System.Linq;
using Npgsql;
using NUnit.Framework;
using Renridor.ServiceDesk.Tests;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Authorization;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Net;

namespace Renridor.ServiceDesk.People.Tests
{
    [TestFixture]
    public class PeopleTest
    {
        IUnitOfWork _unitOfWork;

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

        [Test]
        public void SeededAdministratorLogsInAndOutAndMayUseTheUserList()
        {
            IdentityContext identity = IoC.Container.Resolve<IdentityContext>();
            string token;
            using (ITransaction transaction = _unitOfWork.BeginTransaction())
            {
                Assert.AreEqual(AuthenticationResult.FailedWrongPassword, identity.Login("admin", new Password("wrong"), out token));
                Assert.AreEqual(AuthenticationResult.Succeeded, identity.Login("admin", new Password("password"), out token));
                transaction.Commit();
            }
            AuthorizationService authorization = IoC.Container.Resolve<AuthorizationService>();
            Assert.IsTrue(authorization.IsAuthorized("/users", "http://127.0.0.1/", HttpMethod.Get));
            Assert.IsFalse(authorization.IsAuthorized("/users", "http://127.0.0.1/", HttpMethod.Post));

            using (ITransaction transaction = _unitOfWork.BeginTransaction())
            {
                identity.Logout();
                transaction.Commit();
            }
            Assert.AreEqual(AuthenticationWithExistingTokenResult.FailedNotExisting, identity.Authenticate(token));
            identity.AuthenticateAsAnonymousUser();
            Assert.IsFalse(identity.IsAuthenticated);
            Assert.IsFalse(authorization.IsAuthorized("/users", "http://127.0.0.1/", HttpMethod.Get));
            Assert.IsTrue(authorization.IsAuthorized("/registercontact/{ID}", "http://127.0.0.1/", HttpMethod.Post));
            // No password reset is pending for the seeded users: the empty token opens none of them.
            Assert.IsNull(IoC.Container.Resolve<UserRepository>().GetByResetPasswordGuid(Guid.Empty));
        }

        [Test]
        public void ContactFromTemplateIsValidatedDeletedAndRestored()
        {
            IDataRepository repository = IoC.Container.Resolve<IDataRepository>();
            ContactTemplate template = IoC.Container.Resolve<IEntityFactory>().CreateEntity<ContactTemplate>();
            template.Data.AddBusinessUnit(IoC.Container.Resolve<BusinessUnitRepository>().GetByID(5, BusinessUnitType.Organization));
            User contact = template.ConstructEntity();
            Assert.AreEqual(UserValidationLabels.UsernameIsRequired.ToString(), contact.ValidateForCheckin().Errors.Single().ReadableRepresentation);

            contact.Username = "anonymous";
            Assert.IsFalse(contact.ValidateForCheckin().IsValid, "user names are unique");
            contact.Username = "customer";
            contact.Data.Email = "customer@example.com";
            long id;
            using (ITransaction transaction = _unitOfWork.BeginTransaction())
            {
                id = repository.Add(contact);
                repository.Delete(contact);
                transaction.Commit();
            }
            Assert.IsNull(IoC.Container.Resolve<UserRepository>().GetByUsername("customer"));
            Assert.IsTrue(IoC.Container.Resolve<ContactRepository>().GetDeletedContactsByFilter(5, null).Cast<User>().Any(user => user.ID == id));

            contact.Deleted = false;
            contact.Username = DeleatableHelper.Reset(contact.Username, contact);
            Assert.AreEqual("customer", contact.Username);
            Assert.IsTrue(contact.IsAccountUser && contact.ValidateForCheckin().IsValid);
        }
    }
}
