using System;
using System.Collections;
using System.Collections.Specialized;
using Renridor.ServiceDesk.HelpDesk.Configuration;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.HelpDesk.Emails
{
    /// <summary>
    /// How an e-mail account fetches its mail.
    /// </summary>
    public enum EmailDownloadProtocol
    {
        None = 0,
        Pop3 = 1,
        IMAP = 2
    }

    /// <summary>
    /// What is done with the mail an account receives; stored as its number.
    /// </summary>
    public enum EmailAutomationMode
    {
    }

    /// <summary>
    /// A mailbox of the help desk: where mail is fetched from, how mail is sent, and the templates
    /// a contact and an incident made from its mail start from.
    /// </summary>
    [Component]
    public class EmailAccount : EntityWithHistory
    {
        public virtual string Name { get; set; }
        public virtual EmailDownloadProtocol UseEmailDownloadProtocol { get; set; }
        public virtual string PopServer { get; set; }
        public virtual int PopPort { get; set; }
        public virtual string PopUsername { get; set; }
        public virtual string PopPassword { get; set; }
        public virtual bool PopUseSsl { get; set; }
        public virtual string ImapServer { get; set; }
        public virtual int ImapPort { get; set; }
        public virtual string ImapUsername { get; set; }
        public virtual string ImapPassword { get; set; }
        public virtual bool ImapUseSsl { get; set; }
        public virtual string ImapFolders { get; set; }
        public virtual bool EnableSMTP { get; set; }
        public virtual string SmtpServer { get; set; }
        public virtual int SmtpPort { get; set; }
        public virtual string SmtpUsername { get; set; }
        public virtual string SmtpPassword { get; set; }
        public virtual bool SmtpUseSsl { get; set; }
        public virtual bool SmtpUseTls { get; set; }
        public virtual string SenderEmailAddress { get; set; }
        public virtual EmailAutomationMode AutomationMode { get; set; }
        public virtual bool DeleteEmails { get; set; }
        public virtual int DeleteEmailsAfter { get; set; }
        public virtual ContactTemplate ContactTemplate { get; set; }
        public virtual IncidentTemplate IncidentTemplate { get; set; }
    }

    [Component]
    public class EmailAccountRepository : FilteredRepository<EmailAccount>
    {
        private readonly OptionsService _optionsService;

        public EmailAccountRepository(IDataRepository dataRepository, OptionsService optionsService) : base(dataRepository)
        {
            _optionsService = optionsService;
        }

        /// <summary>
        /// The account named by the settings (OptionsService.DefaultEmailAccount).
        /// </summary>
        public virtual EmailAccount GetDefaultEmailAccount()
        {
            return GetByID(_optionsService.DefaultEmailAccount);
        }

        /// <summary>
        /// The accounts not deleted that make contacts from the given contact template.
        /// </summary>
        public virtual IEnumerable GetByContactTemplateID(long contactTemplateId)
        {
            return Find(false, null, new[] { "e.ContactTemplate.ID = :template" }, new object[] { "template", contactTemplateId });
        }

        public virtual IList GetByFilter(NameValueCollection filter)
        {
            return ToList(Find(false, filter));
        }

        public virtual IEnumerable GetDeletedByFilter(NameValueCollection filter)
        {
            return Find(true, filter);
        }
    }

    public class EmailValidationLabels : LanguageLabelsContainer
    {
        public static readonly ILabel DefaultEmailAccountCannotBeDeleted = Label("The default e-mail account cannot be deleted.").WithGuid("{6C0E5B1D-2F7A-4C3E-9A8B-1D4F6E2A7C90}");
    }
}
