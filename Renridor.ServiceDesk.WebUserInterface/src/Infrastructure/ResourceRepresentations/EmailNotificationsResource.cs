/*
 * Builds a list resource of email notifications for either a live or a deleted listing URI. Each
 * constructor passes the URI's query values as a filter to EmailNotificationRepository. It wraps
 * every match as an EmailNotificationResource addressed by its ID, using the live or deleted ID
 * URI to match the listing.
 */
using System.Collections.Generic;
using System.Linq;
using Renridor.ServiceDesk.Infrastructure;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using System.Web;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class EmailNotificationsResource : ResourceRepresentation<EmailNotificationsResource>
    {
        public readonly Property<EmailNotificationResource[]> Items = new Property<EmailNotificationResource[]>();

        /// <summary>
        /// Leaves Items without a value; only the URI constructors fill it.
        /// </summary>
        public EmailNotificationsResource()
        {
        }

        public EmailNotificationsResource(EmailNotificationsResourceURI resourceURI)
            : base(resourceURI)
        {
            var emailNotificationRepository = IoC.Container.Resolve<EmailNotificationRepository>();
            var resultItems = new List<EmailNotificationResource>();

            foreach (EmailNotification emailNotification in emailNotificationRepository.GetByFilter(resourceURI.GetQueryValueVariables()))
            {
                resultItems.Add(new EmailNotificationResource(new EmailNotificationIDResourceURI(emailNotification.ID)));
            }

            // When nothing matches, Items is set to an empty array, so every URI-constructed
            // instance has Items set.
            Items.Value = resultItems.ToArray();
        }

        public EmailNotificationsResource(EmailNotificationsDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            EmailNotificationRepository emailNotificationRepository = IoC.Container.Resolve<EmailNotificationRepository>();

            List<EmailNotificationResource> resultItems = new List<EmailNotificationResource>();

            foreach (EmailNotification emailNotification in emailNotificationRepository.GetDeletedByFilter(resourceURI.GetQueryValueVariables()))
            {
                // Deleted matches are addressed by the deleted-ID URI, which keeps each item in
                // the same live or deleted space as the listing.
                resultItems.Add(new EmailNotificationResource(new EmailNotificationIDDeletedResourceURI(emailNotification.ID)));
            }

            Items.Value = resultItems.ToArray();
        }
    }
}
