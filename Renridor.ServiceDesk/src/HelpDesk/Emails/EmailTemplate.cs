/*
 * Stores a notification mail's name, subject, recipients and body with a soft-delete flag, and
 * lists templates through FilteredRepository's Find. The repository adds no conditions of its own,
 * so a list is chosen only by the Deleted flag, ordered newest ID first, and limited by
 * "maxresults" when the filter has no "category".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk.Emails
{
    /// <summary>
    /// The subject, body and extra recipients of a notification mail.
    /// </summary>
    [Component]
    public class EmailTemplate : EntityBase, IUseDeletionFilter
    {
        /// <summary>
        /// FilteredRepository's default DeletedProperty selects lists on this flag, and
        /// EmailNotificationService's GetTemplate treats a deleted template as if none were set.
        /// </summary>
        public virtual bool Deleted { get; set; }
        public virtual string Name { get; set; }
        public virtual string Subject { get; set; }
        public virtual string To { get; set; }
        public virtual string Cc { get; set; }
        public virtual string Bcc { get; set; }
        public virtual string Body { get; set; }

        public virtual void ProcessUniqueElements()
        {
        }
    }

    [Component]
    public class EmailTemplateRepository : FilteredRepository<EmailTemplate>
    {
        public EmailTemplateRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        /// <summary>
        /// Runs the query for templates that are not deleted and copies every result into an
        /// ArrayList, so the caller gets a filled list.
        /// </summary>
        public virtual IList GetByFilter(NameValueCollection filter)
        {
            return ToList(Find(false, filter));
        }

        /// <summary>
        /// The query is run when this is called, and Cast converts each result to EmailTemplate as
        /// it is enumerated.
        /// </summary>
        public virtual IEnumerable<EmailTemplate> GetDeletedByFilter(NameValueCollection filter)
        {
            return Find(true, filter).Cast<EmailTemplate>();
        }
    }
}
