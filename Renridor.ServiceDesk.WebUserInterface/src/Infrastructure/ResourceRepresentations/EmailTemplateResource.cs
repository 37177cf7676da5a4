/*
 * Presents an email template as a web resource whose string fields are HTML-encoded, and maps
 * edited values back onto an entity. A new resource starts from a blank factory entity. The two
 * URI constructors load an existing template, one through GetByID and the other through
 * GetDeletedByID. Every constructor goes through Initialise, and CopyTo carries values the other
 * way, onto an entity.
 */
using System.Net;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Emails;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	public class EmailTemplateResource : ResourceRepresentation<EmailTemplateResource>
	{
		public readonly Property<string> Name = new Property<string>();
		public readonly Property<string> Subject = new Property<string>();
		public readonly Property<string> To = new Property<string>();
		public readonly Property<string> Cc = new Property<string>();
		public readonly Property<string> Bcc = new Property<string>();
		public readonly Property<string> Body = new Property<string>();
        public readonly Property<bool> Deleted = new Property<bool>();

		public EmailTemplateResource() : base( new EmailTemplateResourceURI() )
		{
			// The parameterless form is bound to a plain EmailTemplateResourceURI and filled from
			// a new entity, so its fields hold that entity's defaults.
			IEntityFactory factory = IoC.Container.Resolve<IEntityFactory>();
			Initialise( factory.CreateEntity<EmailTemplate>() );			
		}
		
		public EmailTemplateResource( EmailTemplateByIdResourceURI resourceURI ) : base ( resourceURI )
		{
			var repository = IoC.Container.Resolve<EmailTemplateRepository>();
			Initialise( repository.GetByID( resourceURI.GetLongUriVariableValue("ID") ) );			
		}

        public EmailTemplateResource(EmailTemplateByIdDeletedResourceURI resourceURI) : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<EmailTemplateRepository>();
            // The URI type, not a flag, decides that GetDeletedByID is used here instead of
            // GetByID.
            Initialise(repository.GetDeletedByID(resourceURI.GetLongUriVariableValue("ID")));
        }

		/// <summary>
		/// Copies the property values, HTML-decoded as Initialise encodes them, and leaves ID and
		/// Deleted unchanged, so saving cannot un-delete or re-key a template.
		/// </summary>
		public void CopyTo(EmailTemplate entity)
		{
            entity.Name = WebUtility.HtmlDecode(this.Name.Value);
            entity.Subject = WebUtility.HtmlDecode(this.Subject.Value);
            entity.To = WebUtility.HtmlDecode(this.To.Value);
            entity.Cc = WebUtility.HtmlDecode(this.Cc.Value);
            entity.Bcc = WebUtility.HtmlDecode(this.Bcc.Value);
            entity.Body = WebUtility.HtmlDecode(this.Body.Value);
		}

		private void Initialise( EmailTemplate entity )
		{
			ID.Value = entity.ID;
            // All six text fields are encoded, Body included, while Deleted is copied unchanged so
            // the representation shows whether the template is deleted.
            Name.Value = HtmlTagConverter.HtmlEncode(entity.Name);
            Subject.Value = HtmlTagConverter.HtmlEncode(entity.Subject);
            To.Value = HtmlTagConverter.HtmlEncode(entity.To);
            Cc.Value = HtmlTagConverter.HtmlEncode(entity.Cc);
            Bcc.Value = HtmlTagConverter.HtmlEncode(entity.Bcc);
            Body.Value = HtmlTagConverter.HtmlEncode(entity.Body);
            Deleted.Value = entity.Deleted;
		}
	}
}
