/*
 * Builds the collection of account templates, live or deleted, for a list request. Each
 * constructor passes the URI's query variables to the repository filter for Account-type templates
 * and wraps each match in an AccountTemplateResourceFragment addressed by ID, so every item is
 * reloaded by its own constructor rather than built from the fetched template.
 */
using System.Collections.Generic;
using System.Linq;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class AccountTemplatesResource : ResourceRepresentation<AccountsResource> {
        /// <summary>
        /// The parameterless constructor does not fill Items.
        /// </summary>
        public AccountTemplatesResource() {}

        public AccountTemplatesResource(AccountTemplatesResourceURI resourceURI) : base(resourceURI) {
            BusinessUnitTemplateRepository respository = IoC.Container.Resolve<BusinessUnitTemplateRepository>();
            List<AccountTemplateResourceFragment> tmpDirectoryFragment = new List<AccountTemplateResourceFragment>();

            foreach ( BusinessUnitTemplate template in respository.GetFiltered(BusinessUnitType.Account, resourceURI.GetQueryValueVariables())) {
                tmpDirectoryFragment.Add(new AccountTemplateResourceFragment(new AccountTemplateByIdResourceURI(template.ID)));
            }

            Items.Value = tmpDirectoryFragment.ToArray();
        }

        public AccountTemplatesResource(AccountTemplatesDeletedResourceURI resourceURI) : base(resourceURI) {
            BusinessUnitTemplateRepository respository = IoC.Container.Resolve<BusinessUnitTemplateRepository>();
            List<AccountTemplateResourceFragment> tmpDirectoryFragment = new List<AccountTemplateResourceFragment>();

            // Deleted templates use the deleted filter and the deleted-by-ID URI, so each fragment
            // is loaded through GetDeletedByID.
            foreach (BusinessUnitTemplate template in respository.GetDeletedAndFiltered(BusinessUnitType.Account, resourceURI.GetQueryValueVariables()))
            {
                tmpDirectoryFragment.Add(new AccountTemplateResourceFragment(new AccountTemplateByIdDeletedResourceURI(template.ID)));
            }

            Items.Value = tmpDirectoryFragment.ToArray();
        }

        public readonly Property<AccountTemplateResourceFragment[]> Items = new Property<AccountTemplateResourceFragment[]>();
    }
}
