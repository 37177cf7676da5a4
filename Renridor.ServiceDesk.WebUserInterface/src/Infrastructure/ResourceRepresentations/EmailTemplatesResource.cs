/*
 * Lists email templates in the same way as the document template list. Templates are filtered by
 * query-string variables and each is wrapped in a by-ID representation, with separate constructors
 * for live and deleted templates.
 */
using System.Collections;
using System.Collections.Generic;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	public class EmailTemplatesResource : ResourceRepresentation<EmailTemplatesResource>
	{
		public readonly Property<EmailTemplateResource[]> Items = new Property<EmailTemplateResource[]>();

		/// <summary>
		/// The base links come from a new EmailTemplatesResourceURI, but the filter comes from the
		/// EmailTemplatesResourceURI of the current request. The request must therefore have
		/// resolved to that URI type.
		/// </summary>
		public EmailTemplatesResource() : base(new EmailTemplatesResourceURI())
		{
			var request = IoC.Container.Resolve<RequestedResource>();
			var resource = request.GetResource<EmailTemplatesResourceURI>();

			var repository = IoC.Container.Resolve<EmailTemplateRepository>();
			Initialise(repository.GetByFilter(resource.GetQueryValueVariables()));
		}
		public EmailTemplatesResource(EmailTemplatesDeletedResourceURI resourceURI)
			: base(resourceURI)
		{
			var repository = IoC.Container.Resolve<EmailTemplateRepository>();
			var emailTemplateResource = new List<EmailTemplateResource>();
			// Deleted templates are linked through the deleted by-ID URI. The loop variable is
			// named user, but it holds an email template.
			foreach (var user in repository.GetDeletedByFilter(resourceURI.GetQueryValueVariables()))
			{
				emailTemplateResource.Add(new EmailTemplateResource(new EmailTemplateByIdDeletedResourceURI(user.ID)));
			}

			Items.Value = emailTemplateResource.ToArray();
		}
		/// <summary>
		/// Accepts an untyped IList and casts each element to EmailTemplate. An element of any
		/// other type throws an InvalidCastException during the loop.
		/// </summary>
		private void Initialise(IList entities)
		{
			var emailTemplateResource = new List<EmailTemplateResource>();
			foreach (EmailTemplate user in entities)
			{
				emailTemplateResource.Add(new EmailTemplateResource(new EmailTemplateByIdResourceURI(user.ID)));
			}

			Items.Value = emailTemplateResource.ToArray();
		}
	}
}
