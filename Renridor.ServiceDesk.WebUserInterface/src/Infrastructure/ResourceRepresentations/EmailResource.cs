/*
 * Builds web resource representations of emails. Each EmailResource constructor gets an Email
 * entity and hands it to Initialise, which copies its fields into typed properties: a new entity
 * from the entity factory, a stored one by the URI's "ID" variable, or a deleted one by that same
 * variable. UploadFilesResource carries a single file URL, which Initialise sets after
 * construction.
 */
using System;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class EmailResource : ResourceRepresentation<EmailResource>
    {
        public readonly Property<string> FromName = new Property<string>();
        public readonly Property<string> FromEmail = new Property<string>();
        public readonly Property<string> Subject = new Property<string>();
        public readonly Property<string> MessageID = new Property<string>();
        public readonly Property<long> IncidentID = new Property<long>();
        public readonly Property<long> EmailAccountID = new Property<long>();
        public readonly Property<long> IncidentTemplateID = new Property<long>();
        public readonly Property<string> RawEmail = new Property<string>();
        public readonly Property<int> Spam = new Property<int>();
        public readonly Property<DateTime> ReceivedOn = new Property<DateTime>();
        public readonly Property<DateTime> SentOn = new Property<DateTime>();
        public readonly Property<AttachmentResource[]> Attachments = new Property<AttachmentResource[]>();
        public readonly Property<bool> Deleted = new Property<bool>();

        /// <summary>
        /// Takes no URI and calls no base constructor explicitly, so the representation reflects a
        /// freshly created, unsaved Email entity.
        /// </summary>
        public EmailResource()
        {
            IEntityFactory entityFactory = IoC.Container.Resolve<IEntityFactory>();
            Initialise(entityFactory.CreateEntity<Email>());
        }
        
        public EmailResource(EmailByIdResourceURI resourceURI)
            :
                base(resourceURI)
        {
            EmailRepository emailRepository = IoC.Container.Resolve<EmailRepository>();
            // The "ID" URI variable is read as a long and looked up among stored emails.
            Initialise(emailRepository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }
        
        public EmailResource(EmailByIdDeletedResourceURI resourceURI)
            :
            base(resourceURI)
        {
            EmailRepository emailRepository = IoC.Container.Resolve<EmailRepository>();
            // Same lookup as the by-ID constructor, but it goes through the repository's
            // deleted-email query.
            Initialise(emailRepository.GetDeletedByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        private void Initialise(Email email)
        {
            ID.Value = email.ID;
            Deleted.Value = email.Deleted;
            // The sender name, sender address, subject and raw email text are HTML-encoded.
            // Identifiers, flags and dates are copied unchanged.
            FromName.Value = email.FromName.HtmlEncode();
            FromEmail.Value = email.FromEmail.HtmlEncode();
            Subject.Value = email.Subject.HtmlEncode();
            MessageID.Value = email.MessageID;
            IncidentID.Value = email.IncidentID;
            EmailAccountID.Value = email.EmailAccountID;
            // The incident template is not stored on the email and is resolved through the email's
            // account.
            EmailAccountRepository emailAccountRepository = IoC.Container.Resolve<EmailAccountRepository>();
            EmailAccount emailAccount = emailAccountRepository.GetByID(email.EmailAccountID); 
            // Any missing or deleted link in the account-to-template chain yields 0. For example,
            // an account whose template is flagged deleted produces IncidentTemplateID 0, not that
            // template's ID.
            if (emailAccount == null
                ||
                emailAccount.Deleted
                ||
                emailAccount.IncidentTemplate == null
                ||
                emailAccount.IncidentTemplate.Deleted
                )
            {
                IncidentTemplateID.Value = 0;
            }
            else
            {
                IncidentTemplateID.Value = emailAccount.IncidentTemplate.ID;
            }
            RawEmail.Value = email.RawEmail.HtmlEncode();
            Spam.Value = email.Spam;
            ReceivedOn.Value = email.ReceivedOn;
            SentOn.Value = email.SentOn;
            System.Collections.Generic.List<AttachmentResource> attachments = new System.Collections.Generic.List<AttachmentResource>();
            Attachments.Value = attachments.ToArray();
        }
    }

    public class UploadFilesResource : ResourceRepresentation<UploadFilesResource>
    {        
        public readonly Property<String> FileURL = new Property<String>();


        public UploadFilesResource():
            base(new UploadFilesResourceURI())
        {

        }

        /// <summary>
        /// FileURL is set only here, so callers must call this after constructing the resource.
        /// </summary>
        public void Initialise(String url)
        {
            FileURL.Value = url;
        }
    
    }
}
