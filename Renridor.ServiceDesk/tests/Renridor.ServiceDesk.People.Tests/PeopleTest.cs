/*
 * Integration test of a contact built from a contact template. Validation rejects a name already
 * taken. The contact is then added and deleted in one transaction and is found only among deleted
 * contacts. Finally it is restored with its name given back.
 */
using System;
using System.Linq;
using Npgsql;
using NUnit.Framework;
using Renridor.ServiceDesk.Tests;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.People.Tests
{
    [TestFixture]
    public class PeopleTest : InstanceTest
    {
        [Test]
        public void ContactFromTemplateIsValidatedDeletedAndRestored()
        {
            IDataRepository repository = IoC.Container.Resolve<IDataRepository>();
            ContactTemplate template = IoC.Container.Resolve<IEntityFactory>().CreateEntity<ContactTemplate>();
            // Business unit 5 of type Organization is the unit searched later by
            // GetDeletedContactsByFilter(5, null).
            template.Data.AddBusinessUnit(IoC.Container.Resolve<BusinessUnitRepository>().GetByID(5, BusinessUnitType.Organization));
            User contact = template.ConstructEntity();
            contact.Username = "anonymous";
            // Validation fails because another user already has this name.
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
            // The deleted user is no longer found by user name, yet it stays listed among that
            // unit's deleted contacts.
            Assert.IsNull(IoC.Container.Resolve<UserRepository>().GetByUsername("customer"));
            Assert.IsTrue(IoC.Container.Resolve<ContactRepository>().GetDeletedContactsByFilter(5, null).Cast<User>().Any(user => user.ID == id));

            contact.Deleted = false;
            // Reset gives back the name the user had before deletion, which the test expects to be
            // "customer".
            contact.Username = DeleatableHelper.Reset(contact.Username, contact);
            Assert.AreEqual("customer", contact.Username);
            Assert.IsTrue(contact.IsAccountUser && contact.ValidateForCheckin().IsValid);
            // No password reset is pending for the seeded users: the empty token opens none of them.
            Assert.IsNull(IoC.Container.Resolve<UserRepository>().GetByResetPasswordGuid(Guid.Empty));
        }
    }
}
