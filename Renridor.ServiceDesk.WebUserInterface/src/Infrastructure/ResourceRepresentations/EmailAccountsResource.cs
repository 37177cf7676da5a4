/*
 * Builds the list representation of email accounts, with one by-ID child resource per account. The
 * parameterless constructor filters active accounts using the query values of the currently
 * requested URI, which it gets from the container. The other constructor filters deleted accounts
 * using the URI it is given. Both fill Items, and an empty result gives an empty array.
 */
using System.Collections;
using System.Collections.Generic;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.HelpDesk.Emails;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class EmailAccountsResource : ResourceRepresentation<EmailAccountsResource>
    {
        /// <summary>
        /// The array is built in a single step by whichever constructor runs, so it is never filled
        /// partway.
        /// </summary>
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<EmailAccountResource[]> Items = new Property<EmailAccountResource[]>();

        public EmailAccountsResource() : base(new EmailAccountsResourceURI())
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            // This reads the URI the request actually asked for, not the default instance passed
            // to base.
            var res = requestedResource.GetResource<EmailAccountsResourceURI>();
            var serviceRepository = IoC.Container.Resolve<EmailAccountRepository>();
            var servicesList = serviceRepository.GetByFilter(res.GetQueryValueVariables());
            Initialise(servicesList);
        }

        public EmailAccountsResource(EmailAccountsDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var emailAccountRepository = IoC.Container.Resolve<EmailAccountRepository>();
            var returnList = new List<EmailAccountResource>();
            var deletedEntities = emailAccountRepository.GetDeletedByFilter(resourceURI.GetQueryValueVariables());
            // The foreach casts each entry to EmailAccount, so a non-EmailAccount entry throws
            // InvalidCastException; the same holds in Initialise.
            foreach (EmailAccount deletedEntity in deletedEntities)
            {
                // Deleted entries are wrapped with the deleted by-ID URI type, which keeps them
                // apart from active ones.
                returnList.Add(new EmailAccountResource(new EmailAccountByIdDeletedResourceURI(deletedEntity.ID)));
            }
            Items.Value = returnList.ToArray();
        }

        private void Initialise(IList entities)
        {
            var returnList = new List<EmailAccountResource>();
            foreach (EmailAccount entity in entities)
            {
                returnList.Add(new EmailAccountResource(new EmailAccountByIdResourceURI(entity.ID)));
            }
            Items.Value = returnList.ToArray();
        }
    }
}
