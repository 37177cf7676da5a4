/*
 * Integration tests of help-desk e-mail on a test instance. One test sends a password-reset mail
 * through a tiny SMTP sink that a background thread runs on a loopback port, then checks the
 * captured text. The other stores an e-mail and turns it into an incident. Entities are made
 * through IEntityFactory and committed in a unit-of-work transaction before the services read
 * them.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Npgsql;
using NUnit.Framework;
using Renridor.ServiceDesk.Tests;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Configuration;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.Emails.Tests
{
    [TestFixture]
    public class EmailsTest : InstanceTest
    {
        [Test]
        public void PasswordResetMailGoesThroughTheInstanceSmtpServerWithTheTemplateText()
        {
            // Port 0 lets the system choose a free port, which LocalEndpoint gives below. The sink
            // thread starts first so that it is already accepting when the mail is sent.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            StringBuilder mail = new StringBuilder();
            Thread sink = new Thread(() => ReceiveOneMail(listener, mail));
            sink.Start();

            IDataRepository repository = IoC.Container.Resolve<IDataRepository>();
            using (ITransaction transaction = _unitOfWork.BeginTransaction())
            {
                // The template and the option pointing at its ID are written in one transaction,
                // so the service sees both after Commit.
                EmailTemplate template = IoC.Container.Resolve<IEntityFactory>().CreateEntity<EmailTemplate>();
                template.Subject = "Reset";
                template.Body = "Follow the link";
                repository.Add(template);
                OptionsService options = IoC.Container.Resolve<OptionsService>();
                options.ResetPasswordEmailTemplate = template.ID;
                // Writes the sink's loopback address and port into one option row with plain SQL;
                // the mail assertions below depend on that value.
                TestInstance.Execute(new TestInstance().ConnectionString, "UPDATE Options SET OptionValue = '127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "' WHERE OptionID = 9");
                transaction.Commit();
            }

            EmailNotificationService service = IoC.Container.Resolve<EmailNotificationService>();
            // An unknown address gives false. The upper-case admin address still matches, and the
            // recipient asserted later is the lower-case stored address.
            Assert.IsFalse(service.RequestUserPasswordReset("nobody@example.com"));
            Assert.IsTrue(service.RequestUserPasswordReset("ADMIN@admin"));
            // Waits at most ten seconds for the single SMTP session, then stopping the listener
            // frees the port.
            sink.Join(10000);
            listener.Stop();

            // User 2's reset GUID must be set and must appear in the link inside the mail.
            Guid guid = IoC.Container.Resolve<UserRepository>().GetByID(2).ResetPasswordGUID;
            Assert.AreNotEqual(Guid.Empty, guid);
            StringAssert.Contains("RCPT TO:<admin@admin>", mail.ToString());
            StringAssert.Contains("Subject: Reset", mail.ToString());
            StringAssert.Contains("Follow the link", mail.ToString());
            StringAssert.Contains("/resetpassword/" + guid, mail.ToString());
        }

        /// <summary>
        /// A minimal SMTP server for one client. It greets with 220, answers 250 to each command,
        /// 354 to DATA, 250 to the lone "." that ends the message and 221 to QUIT. It appends every
        /// line, headers and body included, to mail.
        /// </summary>
        static void ReceiveOneMail(TcpListener listener, StringBuilder mail)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (StreamReader reader = new StreamReader(client.GetStream()))
            using (StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
            {
                writer.WriteLine("220 sink");
                string line;
                bool data = false;
                while ((line = reader.ReadLine()) != null)
                {
                    mail.AppendLine(line);
                    if (data && line == ".") { data = false; writer.WriteLine("250 ok"); }
                    else if (data) continue;
                    else if (line.StartsWith("DATA")) { data = true; writer.WriteLine("354 go"); }
                    else if (line.StartsWith("QUIT")) { writer.WriteLine("221 bye"); break; }
                    else writer.WriteLine("250 ok");
                }
            }
        }

        [Test]
        public void IncidentIsMadeFromAStoredEmailOnce()
        {
            EmailRepository emails = IoC.Container.Resolve<EmailRepository>();
            Email email = IoC.Container.Resolve<IEntityFactory>().CreateEntity<Email>();
            email.EmailAccountID = 1;
            email.FromEmail = "admin@admin";
            email.Subject = "Printer is down";
            email.RawEmail = "From: admin@admin\r\nSubject: Printer is down\r\n\r\nIt jams.";
            email.ReceivedOn = email.SentOn = DateTime.Now;
            using (ITransaction transaction = _unitOfWork.BeginTransaction())
            {
                emails.Add(email);
                transaction.Commit();
            }
            // The stored e-mail is expected first in an unfiltered search.
            Assert.AreEqual(email.ID, emails.FindByQueryFilter2(null).Cast<Email>().First().ID);

            string message;
            // The incident takes the subject as its title and the text after the blank line as its
            // description. The sender address gives contact 2, the e-mail is linked back through
            // IncidentID, and the test expects an empty message.
            long id = EmailConversionHelper.CreateOrUpdateIncidentFromEmail(email, IoC.Container.Resolve<EmailAccountRepository>().GetDefaultEmailAccount(), false, 0, out message);
            Assert.AreEqual(string.Empty, message);
            Incident incident = IoC.Container.Resolve<IncidentRepository>().GetByID(id);
            Assert.AreEqual("Printer is down", incident.Data.Title);
            Assert.AreEqual("It jams.", incident.Data.Description);
            Assert.AreEqual(2, incident.Data.Contact.ID);
            Assert.AreEqual(id, emails.GetByID(email.ID).IncidentID);
        }
    }
}
