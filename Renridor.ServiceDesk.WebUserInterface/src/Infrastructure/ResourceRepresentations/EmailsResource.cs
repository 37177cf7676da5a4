/*
 * Builds an array of email resources, each pointing at one email by ID. The parameterless
 * constructor reads its query values from the URI of the current request, not the one it passes to
 * the base, and lists the items of one page of results. The other constructor lists deleted emails
 * for the given URI, linking each through a deleted-by-ID URI.
 */
using System.Collections.Generic;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class EmailsResource : ResourceRepresentation<EmailsResource>
    {
        public readonly Property<EmailResource[]> Items = new Property<EmailResource[]>();

        public EmailsResource()
            : base(new EmailsResourceURI())
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            // The filter values come from the URI resolved for the current request, not from the
            // new EmailsResourceURI given to the base.
            var resourceUri = requestedResource.GetResource<EmailsResourceURI>();
            var emailRepository = IoC.Container.Resolve<EmailRepository>();
            // Only the items of the returned page are listed, not the whole match set.
            var pagedResult = emailRepository.FindByQueryFilter2(resourceUri.GetQueryValueVariables());
            var emails = new List<EmailResource>();

            foreach (Email item in pagedResult.GetItems())
            {
                emails.Add(new EmailResource(new EmailByIdResourceURI(item.ID))); 
            }

            Items.Value = emails.ToArray();
        }

        public EmailsResource(EmailsDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var emailRepository = IoC.Container.Resolve<EmailRepository>();
            var results = emailRepository.GetDeletedByFilter(resourceURI.GetQueryValueVariables());
            var emails = new List<EmailResource>();

            foreach (Email email in results)
            {
                emails.Add(new EmailResource(new EmailByIdDeletedResourceURI(email.ID)));
            }

            Items.Value = emails.ToArray();
        }
    }
}
