/*
 * Each Email records a fetched message: its sender, subject, raw text, receive and send times, the
 * ID of its account and the ID of its linked incident. Attachments are kept in a list created with
 * the object, and a Deleted flag allows soft deletion. The repository adds mails and finds live or
 * deleted ones by filter.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk.Emails
{
    /// <summary>
    /// A mail received by an e-mail account, kept with its raw text until an incident is made
    /// from it (IncidentID 0 means none yet).
    /// </summary>
    [Component]
    public class Email : EntityBase, IUseDeletionFilter
    {
        /// <summary>
        /// The list is created with each mail and never replaced, so the getter always returns the
        /// same instance. Callers fill or read it in place, as EmailConversionHelper does.
        /// </summary>
        private IList<Attachment> _attachments = new List<Attachment>();

        public virtual bool Deleted { get; set; }
        /// <summary>
        /// The account is held as a plain number rather than as an entity reference.
        /// </summary>
        public virtual long EmailAccountID { get; set; }
        public virtual string FromEmail { get; set; }
        public virtual string FromName { get; set; }
        public virtual string Subject { get; set; }
        public virtual string MessageID { get; set; }
        public virtual string RawEmail { get; set; }
        public virtual int Spam { get; set; }
        public virtual DateTime ReceivedOn { get; set; }
        public virtual DateTime SentOn { get; set; }
        public virtual long IncidentID { get; set; }

        public virtual IList<Attachment> Attachments
        {
            get { return _attachments; }
        }

        public virtual void ProcessUniqueElements()
        {
        }
    }

    [Component]
    public class EmailRepository : FilteredRepository<Email>
    {
        public EmailRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        public virtual void Add(Email email)
        {
            // The mail is added straight to the data repository, with no filter or check in
            // between.
            DataRepository.Add(email);
        }

        public virtual IQueryResult FindByQueryFilter2(NameValueCollection filter)
        {
            return Find(false, filter);
        }

        public virtual IQueryResult GetDeletedByFilter(NameValueCollection filter)
        {
            return Find(true, filter);
        }
    }
}
