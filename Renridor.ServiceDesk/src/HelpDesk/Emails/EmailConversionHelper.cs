using System;
using System.Linq;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk.Emails
{
    /// <summary>
    /// Makes incidents from received mails.
    /// </summary>
    public static class EmailConversionHelper
    {
        /// <summary>
        /// The folder, under the instance's folder, of the images embedded in mails.
        /// </summary>
        public static readonly string EmailResourceDirectoryName = "EmailResources";

        /// <summary>
        /// The prefix by which incident texts refer to an image embedded in a mail.
        /// </summary>
        public static readonly string EmbeddedAttachmentUrlSchema = "cid:";

        /// <summary>
        /// Creates an incident from the mail: from the given incident template when useTemplateArg
        /// is set, else from the template of the mail's account. The subject becomes the title, the
        /// text after the headers the description, the user with the sender's address the contact,
        /// and the mail's attachments are attached. Returns the new incident's ID and links the
        /// mail to it; returns 0 with the validation message when the incident is not valid.
        /// </summary>
        public static long CreateOrUpdateIncidentFromEmail(Email email, EmailAccount emailAccount, bool useTemplateArg, long templateId, out string validationMessage)
        {
            validationMessage = string.Empty;
            IncidentTemplate template = useTemplateArg
                ? IoC.Container.Resolve<IncidentTemplateRepository>().GetByID(templateId)
                : emailAccount == null ? null : emailAccount.IncidentTemplate;
            Incident incident = template != null
                ? template.ConstructEntity()
                : IoC.Container.Resolve<IEntityFactory>().CreateEntity<Incident>();

            IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();
            incident.Data.Title = email.Subject;
            incident.Data.Description = GetBody(email.RawEmail);
            User contact = EmailNotificationService.FindUserByEmail(dataRepository, email.FromEmail);
            if (contact != null)
                incident.Data.Contact = contact;
            foreach (Attachment attachment in email.Attachments)
                incident.Data.AddAttachment(attachment);

            ValidationResult validation = incident.ValidateForCheckin();
            if (!validation.IsValid)
            {
                validationMessage = string.Join(" ", validation.Errors.Select(error => error.ReadableRepresentation).ToArray());
                return 0;
            }
            using (ITransaction transaction = IoC.Container.Resolve<IUnitOfWork>().BeginTransaction())
            {
                dataRepository.Add(incident);
                email.IncidentID = incident.ID;
                dataRepository.Add(email);
                transaction.Commit();
            }
            return incident.ID;
        }

        /// <summary>
        /// The text of a raw mail after its headers (the first empty line).
        /// </summary>
        private static string GetBody(string rawEmail)
        {
            if (string.IsNullOrEmpty(rawEmail))
                return rawEmail;
            string text = rawEmail.Replace("\r\n", "\n");
            int start = text.IndexOf("\n\n", StringComparison.Ordinal);
            return start < 0 ? text : text.Substring(start + 2);
        }
    }
}
