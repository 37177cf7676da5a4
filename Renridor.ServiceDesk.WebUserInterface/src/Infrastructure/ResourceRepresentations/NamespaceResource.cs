/*
 * Represents a namespace, stored as a Document, as a web resource with its title, body, a
 * plain-text preview and its attachments. Constructors choose a new, existing or deleted namespace
 * document and call Initialise. Initialise encodes the title, builds the preview, and rewrites the
 * custom schema prefixes in the body into site URLs. CopyTo writes the title, body and attachments
 * back and forces the document type to Namespace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Documents;
using System.Text.RegularExpressions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class NamespaceResource : ResourceRepresentation<NamespaceResource>
    {
        public readonly Property<string> Title = new Property<string>();
        public readonly Property<string> Body = new Property<string>();
        public readonly Property<string> Preview = new Property<string>();
        public readonly Property<bool> Default = new Property<bool>();
        public readonly Property<DateTime> CreatedOn = new Property<DateTime>();
        public readonly Property<AttachmentResource[]> Attachments = new Property<AttachmentResource[]>();

        /// <summary>
        /// Placeholder prefixes that may appear in stored bodies; Initialise swaps them for the
        /// document and namespace URLs.
        /// </summary>
        public static readonly string RenridorHelpDeskDocumentSchema = "RenridorHelpDeskDocumentSchema:";
        public static readonly string RenridorHelpDeskNamespaceSchema = "RenridorHelpDeskNamespaceSchema:";

        public NamespaceResource()
            : base(new NamespaceResourceURI())
        {
            var ef = IoC.Container.Resolve<IEntityFactory>();
            Initialise(ef.CreateEntity<Document>());
        }

        public NamespaceResource(NamespaceNamespaceNameResourceURI resourceURI)
            : base(resourceURI)
        {
            var rep = IoC.Container.Resolve<DocumentRepository>();
            // The NamespaceID URI value is passed as the namespace argument, with 0 as the
            // document argument.
            long documentId = resourceURI.GetLongUriVariableValue("NamespaceID");
            Initialise(rep.FindByNamespaceAndDocumentOrReturnDefault(documentId, 0));
        }

        public NamespaceResource(NamespaceNamespaceNameDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var rep = IoC.Container.Resolve<DocumentRepository>();
            long documentId = resourceURI.GetLongUriVariableValue("NamespaceID");
            Initialise(rep.FindDeletedNamespaceByID(documentId));
        }

        /// <summary>
        /// Unlike the document edit resource, this always sets the type to Namespace and the status
        /// to ID 1, whatever the incoming values are.
        /// </summary>
        public void CopyTo(Document entity)
        {
            entity.Data.Title = WebUtility.HtmlDecode(Title.Value.Trim());
            entity.Data.DocumentType = DocumentType.Namespace;
            var documentStatusRepository = IoC.Container.Resolve<DocumentStatusRepository>();
            entity.Data.Status = documentStatusRepository.GetByID(1); // Default status.

            entity.Data.Body = Body.Value;

            // Attachments are replaced, not merged; a null array clears them and null entries are
            // skipped.
            entity.Data.Attachments.Clear();
            var attachmentRepository = IoC.Container.Resolve<AttachmentRepository>();
            if (Attachments.Value != null)
            {
                foreach (var attachment in Attachments.Value)
                {
                    if (attachment != null)
                    {
                        entity.Data.AddAttachment(
                            attachmentRepository.GetByID(attachment.ID.Value.Value));
                    }
                }
            }
        }

        protected void Initialise(Document entity)
        {
            ID.Value = entity.ID;
            Title.Value = HtmlTagConverter.HtmlEncode(entity.Data.Title);
            Body.Value = entity.Data.Body;

            CreatedOn.Value = entity.CreatedOn;

            // The preview is built from the stored body before the schema prefixes are rewritten
            // below.
            if (entity.Data.Body != null)
            {
                // The lazy pattern replaces each span from "<" to the nearest ">", across
                // newlines, with a space, which strips markup tags.
                var body = Regex.Replace(entity.Data.Body, "<(.|\\n)*?>", " ");
                // Text longer than 400 characters is cut; for example, 500 characters of stripped
                // text become its first 400 characters plus "...", 403 characters in all.
                if (body.Length > 400)
                {
                    body = body.Substring(0, 400) + "...";
                }

				Preview.Value = body;
            }

            if (entity.Data.Body != null)
            {
                // Body.Value holds the same text as entity.Data.Body here. Each schema prefix is
                // replaced by the matching absolute URL from UrlHelper.
                Body.Value = Body.Value.Replace(RenridorHelpDeskDocumentSchema, UrlHelper.GetUrl("/document"));
                Body.Value = Body.Value.Replace(RenridorHelpDeskNamespaceSchema, UrlHelper.GetUrl("/document/namespace"));
            }

            List<AttachmentResource> attachments = new List<AttachmentResource>();
            foreach (var attachment in entity.Data.Attachments)
            {
                attachments.Add(
                    new AttachmentResource(new AttachmentGUIDResourceURI(attachment.GUID.ToString()))
                    );
            }
            Attachments.Value = attachments.ToArray();
        }

    }
}
