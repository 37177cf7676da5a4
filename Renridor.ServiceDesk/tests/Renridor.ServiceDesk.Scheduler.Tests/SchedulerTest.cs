/*
 * Integration tests of SchedulerService against a test instance and a local mailbox server. A
 * one-time setup writes two mails to temporary files and hands them to dovecot.sh. Each test runs
 * as the system user and adds entities through a helper that commits them. One test checks that
 * both mails are stored once over POP3 and over IMAP. The other checks that a nested run is
 * refused and the running flag is cleared.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Npgsql;
using NUnit.Framework;
using Renridor.ServiceDesk.Tests;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.HelpDesk.Scheduler;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.Scheduler.Tests
{
    [TestFixture]
    public class SchedulerTest : InstanceTest
    {
        [OneTimeSetUp]
        public void CreateMailbox()
        {
            // The mailbox of the e-mail account: two mails, the second with an attachment.
            string one = Path.GetTempFileName(), two = Path.GetTempFileName();
            File.WriteAllText(one, "From: Ann <ann@example.com>\r\nSubject: Printer\r\nMessage-ID: <one@example.com>\r\n\r\nIt jams.\r\n");
            File.WriteAllText(two, "From: Bob <bob@example.com>\r\nSubject: Screen\r\nMessage-ID: <two@example.com>\r\nMIME-Version: 1.0\r\n" +
                "Content-Type: multipart/mixed; boundary=b\r\n\r\n--b\r\nContent-Type: text/plain\r\n\r\nIt flickers.\r\n" +
                "--b\r\nContent-Type: text/plain; name=log.txt\r\nContent-Disposition: attachment; filename=log.txt\r\n\r\nerror 42\r\n--b--\r\n");
            // sh runs the script from the test directory with the two file paths as arguments, and
            // setup fails unless it exits with 0.
            Process dovecot = Process.Start(new ProcessStartInfo("sh", "dovecot.sh " + one + " " + two) { WorkingDirectory = TestContext.CurrentContext.TestDirectory, UseShellExecute = false });
            dovecot.WaitForExit();
            Assert.AreEqual(0, dovecot.ExitCode, "dovecot.sh");
        }

        /// <summary>
        /// Runs each SQL command in order on a separate connection, outside any unit-of-work
        /// transaction.
        /// </summary>
        static void Execute(params string[] commands)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(new TestInstance().ConnectionString))
            {
                connection.Open();
                foreach (string sql in commands)
                {
                    using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
                        command.ExecuteNonQuery();
                }
            }
        }

        [SetUp]
        public void AuthenticateAsSystemUser()
        {
            IoC.Container.Resolve<IdentityContext>().AuthenticateAsSystemUser();
        }

        /// <summary>
        /// Builds the entity through the factory, lets the caller set its fields and commits it in
        /// its own transaction, so later reads see it and its ID.
        /// </summary>
        T Add<T>(Action<T> set) where T : IEntity
        {
            T entity = IoC.Container.Resolve<IEntityFactory>().CreateEntity<T>();
            set(entity);
            using (ITransaction transaction = _unitOfWork.BeginTransaction())
            {
                IoC.Container.Resolve<IDataRepository>().Add(entity);
                transaction.Commit();
            }
            return entity;
        }

        [TestCase(EmailDownloadProtocol.Pop3)]
        [TestCase(EmailDownloadProtocol.IMAP)]
        public void EachMailOfTheAccountsMailboxIsStoredOnce(EmailDownloadProtocol protocol)
        {
            // Clears stored mail and sets every existing account's protocol column to 0 before the
            // test account is added. The test then expects every stored mail to belong to that
            // account.
            Execute("DELETE FROM Email", "UPDATE EmailAccount SET UseEmailDownloadProtocol = 0");
            EmailAccount account = Add<EmailAccount>(a =>
            {
                a.Name = "Support";
                a.UseEmailDownloadProtocol = protocol;
                // Both the POP3 and the IMAP settings are filled, so one account serves either
                // test case.
                a.PopServer = a.ImapServer = "127.0.0.1";
                a.PopPort = 10110;
                a.ImapPort = 10143;
                a.PopUsername = a.ImapUsername = "helpdesk";
                a.PopPassword = a.ImapPassword = "secret";
            });

            SchedulerService scheduler = IoC.Container.Resolve<SchedulerService>();
            // The second run must add no copies, so exactly two mails remain.
            scheduler.Run();
            scheduler.Run();

            // Ordering by Message-ID puts one@ before two@, so emails[1] is Bob's mail. The IDs
            // are stored without angle brackets, which the test adds back.
            Email[] emails = IoC.Container.Resolve<EmailRepository>().FindByQueryFilter2(null).Cast<Email>().OrderBy(e => e.MessageID).ToArray();
            CollectionAssert.AreEqual(new[] { "<one@example.com>", "<two@example.com>" }, emails.Select(e => "<" + e.MessageID + ">"));
            Assert.IsTrue(emails.All(e => e.EmailAccountID == account.ID));
            Assert.AreEqual("bob@example.com", emails[1].FromEmail);
            Assert.AreEqual("Screen", emails[1].Subject);
            Assert.AreEqual("log.txt", emails[1].Attachments.Single().Name);
            // The attachment data is the part body, without the line break before the closing
            // boundary.
            Assert.AreEqual("error 42", System.Text.Encoding.ASCII.GetString(emails[1].Attachments.Single().Data));
            Assert.IsFalse(scheduler.IsRunning);
        }

        class ReenteredScheduler : SchedulerService
        {
            public bool RunningInside;

            /// <summary>
            /// Records the running flag, then starts a nested run.
            /// </summary>
            protected override void IndexAllData()
            {
                RunningInside = IsRunning;
                Run();
            }
        }

        [Test]
        public void ARunIsRefusedWhileAnotherRuns()
        {
            ReenteredScheduler scheduler = new ReenteredScheduler();
            // The nested Run's InvalidOperationException leaves the outer Run. IsRunning was true
            // inside and is false afterwards, so the flag is cleared even when a run ends by
            // exception.
            Assert.Throws<InvalidOperationException>(scheduler.Run);
            Assert.IsTrue(scheduler.RunningInside);
            Assert.IsFalse(scheduler.IsRunning);
        }
    }
}
