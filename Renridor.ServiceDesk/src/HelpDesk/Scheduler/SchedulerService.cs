using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Net.Pop3;
using MimeKit;
using ISession = NHibernate.ISession;
using NHibernate.Engine;
using NHibernate.Event;
using NHibernate.Persister.Entity;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.HelpDesk.ImportExport;
using Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Environment;

namespace Renridor.ServiceDesk.HelpDesk.Scheduler
{
    /// <summary>
    /// Runs the scheduled tasks of a help-desk instance in turn: the full-text search indexer, the
    /// e-mail automation service, the incident priority escalation service and the Active Directory
    /// synchronisation. One run at a time per instance; a task's exception ends the run and goes to
    /// the caller.
    /// </summary>
    [Component(Scope = ObjectScope.Instance)]
    public class SchedulerService
    {
        private readonly object _runLock = new object();
        private bool _isRunning;

        public virtual bool IsRunning
        {
            get { return _isRunning; }
        }

        /// <summary>
        /// Throws InvalidOperationException when a run of the instance is already going on.
        /// </summary>
        public virtual void Run()
        {
            Run(true, true, true, true);
        }

        /// <summary>
        /// Runs only the tasks whose flag is set (the scheduler page's choice), one run at a time as Run().
        /// </summary>
        public virtual void Run(bool indexAllData, bool emailAutomation, bool priorityEscalation, bool activeDirectorySynchronization)
        {
            lock (_runLock)
            {
                if (_isRunning) throw new InvalidOperationException("The scheduler is already running.");
                _isRunning = true;
            }
            try
            {
                if (indexAllData) IndexAllData();
                if (emailAutomation) RunEmailAutomation();
                if (priorityEscalation) RunPriorityEscalation();
                if (activeDirectorySynchronization) SynchronizeWithActiveDirectory();
            }
            finally
            {
                _isRunning = false;
            }
        }

        /// <summary>
        /// Hands every stored entity to the session's post-update listeners, so the full-text index
        /// the data access keeps (FullTextIndexEventListener) gets each of them again.
        /// </summary>
        protected virtual void IndexAllData()
        {
            IoC.Container.Resolve<IDataRepository>().FindUniqueResult(new IndexAllDataQuery());
        }

        /// <summary>
        /// Stores the mail of each e-mail account's mailbox that is not stored yet (by message ID).
        /// </summary>
        protected virtual void RunEmailAutomation()
        {
            IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            foreach (EmailAccount account in IoC.Container.Resolve<EmailAccountRepository>().GetByFilter(null))
            {
                if (account.UseEmailDownloadProtocol == EmailDownloadProtocol.None) continue;
                using (ITransaction transaction = unitOfWork.BeginTransaction())
                {
                    foreach (MimeMessage message in DownloadMessages(account))
                    {
                        StoreEmail(account, message);
                    }
                    transaction.Commit();
                }
            }
        }

        private static IEnumerable<MimeMessage> DownloadMessages(EmailAccount account)
        {
            List<MimeMessage> messages = new List<MimeMessage>();
            if (account.UseEmailDownloadProtocol == EmailDownloadProtocol.Pop3)
            {
                using (Pop3Client client = new Pop3Client())
                {
                    client.Connect(account.PopServer, account.PopPort, account.PopUseSsl);
                    client.Authenticate(account.PopUsername, account.PopPassword);
                    for (int i = 0; i < client.Count; i++)
                    {
                        messages.Add(client.GetMessage(i));
                    }
                    client.Disconnect(true);
                }
            }
            else
            {
                using (ImapClient client = new ImapClient())
                {
                    client.Connect(account.ImapServer, account.ImapPort, account.ImapUseSsl);
                    client.Authenticate(account.ImapUsername, account.ImapPassword);
                    // ImapFolders names the folders to read (separated by ';' or ','); none means the inbox.
                    string[] folders = (account.ImapFolders ?? "").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (IMailFolder folder in folders.Length == 0 ? new[] { client.Inbox } : folders.Select(name => client.GetFolder(name.Trim())))
                    {
                        folder.Open(FolderAccess.ReadOnly);
                        for (int i = 0; i < folder.Count; i++)
                        {
                            messages.Add(folder.GetMessage(i));
                        }
                        folder.Close();
                    }
                    client.Disconnect(true);
                }
            }
            return messages;
        }

        private static void StoreEmail(EmailAccount account, MimeMessage message)
        {
            IDataRepository repository = IoC.Container.Resolve<IDataRepository>();
            long stored = Convert.ToInt64(repository.FindUniqueResult(new HqlQuery("select count(*) from Email e where e.MessageID = :id", "id", message.MessageId)));
            if (stored > 0) return;

            IEntityFactory entityFactory = IoC.Container.Resolve<IEntityFactory>();
            DateTime now = IoC.Container.Resolve<IDateTimeProvider>().CurrentTime;
            MailboxAddress from = message.From.Mailboxes.FirstOrDefault();
            Email email = entityFactory.CreateEntity<Email>();
            // The incident template of the mail is the account's, reached through EmailAccountID.
            email.EmailAccountID = account.ID;
            email.FromEmail = from == null ? null : from.Address;
            email.FromName = from == null ? null : from.Name;
            email.Subject = message.Subject;
            email.MessageID = message.MessageId;
            email.RawEmail = message.ToString();
            email.ReceivedOn = now;
            email.SentOn = message.Date.LocalDateTime;
            foreach (MimePart part in message.Attachments.OfType<MimePart>())
            {
                Attachment attachment = entityFactory.CreateEntity<Attachment>();
                using (MemoryStream data = new MemoryStream())
                {
                    part.Content.DecodeTo(data);
                    attachment.Data = data.ToArray();
                }
                attachment.Name = part.FileName;
                attachment.Length = attachment.Data.Length;
                attachment.ReceivedOn = now;
                repository.Add(attachment);
                email.Attachments.Add(attachment);
            }
            repository.Add(email);
        }

        /// <summary>
        /// Raises by one the priority of each open incident that has kept its priority longer than
        /// its service level's escalation time for that priority.
        /// </summary>
        protected virtual void RunPriorityEscalation()
        {
            DateTime now = IoC.Container.Resolve<IDateTimeProvider>().CurrentTime;
            using (ITransaction transaction = IoC.Container.Resolve<IUnitOfWork>().BeginTransaction())
            {
                foreach (Incident incident in IoC.Container.Resolve<IDataRepository>().Find(new HqlQuery(
                    "from Incident i where i.Deleted = false and i.Data.Status in (:new, :inProgress) and i.Data.Priority < :critical and i.Data.ServiceLevel is not null",
                    "new", Status.New, "inProgress", Status.InProgress, "critical", Priority.Critical)))
                {
                    PriorityEscalationTime escalation = incident.Data.ServiceLevel.PriorityEscalationTimes.FirstOrDefault(e => e.Priority == incident.Data.Priority);
                    if (escalation != null && incident.ModifiedOn + new TimeSpan(escalation.Hours, escalation.Minutes, 0) <= now)
                    {
                        incident.Data.Priority = incident.Data.Priority + 1;
                    }
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// Imports the users of each enabled Active Directory import schema.
        /// </summary>
        protected virtual void SynchronizeWithActiveDirectory()
        {
            DateTime now = IoC.Container.Resolve<IDateTimeProvider>().CurrentTime;
            foreach (ImportUsersFromActiveDirectorySchema schema in IoC.Container.Resolve<ImportUsersFromActiveDirectorySchemaRepository>().GetAll())
            {
                if (!schema.Enabled) continue;
                using (ITransaction transaction = IoC.Container.Resolve<IUnitOfWork>().BeginTransaction())
                {
                    using (ImportUsersFromActiveDirectory import = new ImportUsersFromActiveDirectory(schema.Path, schema.Username, schema.Password, schema.Filter, new UserPropertyTranslator(schema.Translation)))
                    {
                        import.Import(schema.UserTemplateBase);
                    }
                    schema.SynchronisedOn = now;
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Reaches the session of the data repository: loads the entities of every mapped class and
        /// fires the post-update listeners on each.
        /// </summary>
        private class IndexAllDataQuery : IDataQuery
        {
            public IQueryResult ExecuteQuery(ISession session)
            {
                ExecuteUniqueResult(session);
                return null;
            }

            public object ExecuteUniqueResult(ISession session)
            {
                ISessionImplementor implementor = session.GetSessionImplementation();
                foreach (string entityName in session.SessionFactory.GetAllClassMetadata().Keys)
                {
                    foreach (object entity in session.CreateCriteria(entityName).List())
                    {
                        IEntityPersister persister = implementor.GetEntityPersister(entityName, entity);
                        PostUpdateEvent @event = new PostUpdateEvent(entity, persister.GetIdentifier(entity), persister.GetPropertyValues(entity), null, persister, (IEventSource)implementor);
                        foreach (IPostUpdateEventListener listener in implementor.Listeners.PostUpdateEventListeners)
                        {
                            listener.OnPostUpdate(@event);
                        }
                    }
                }
                return null;
            }
        }
    }
}
