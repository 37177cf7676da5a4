/*
 * Lists service level agreements that match the URI's query variables as an Items array of
 * ServiceLevelAgreementResource. The active-list constructor uses FindByFilter with by-ID URIs,
 * and the deleted-list constructor uses FindDeletedByFilter with deleted-by-ID URIs.
 */
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using System.Collections.Generic;
using System.Linq;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class ServiceLevelAgreementsResource : ResourceRepresentation<ServiceLevelAgreementsResource>
    {
        /// <summary>
        /// Leaves Items unset.
        /// </summary>
        public ServiceLevelAgreementsResource()
            : base()
        { }
        public ServiceLevelAgreementsResource(ServiceLevelAgreementsResourceURI resourceURI)
            : base(resourceURI)
        {
            ServiceLevelAgreementRepository slaRepository = IoC.Container.Resolve<ServiceLevelAgreementRepository>();
            var serviceLevelAgreements = new List<ServiceLevelAgreementResource>();

            //Resolve all service level agreements
            foreach (ServiceLevelAgreement sla in slaRepository.FindByFilter(resourceURI.GetQueryValueVariables()))
            {
                // Only the ID of each filter result is passed on; the item resource is built from
                // a URI that holds it.
                var serviceLevelAgreementResource = new ServiceLevelAgreementResource(new ServiceLevelAgreementByIdResourceURI(sla.ID));
                serviceLevelAgreements.Add(serviceLevelAgreementResource);
            }
            // Items keep the order the repository returns, and no matches give an empty array.
            this.Items.Value = serviceLevelAgreements.ToArray();
        }

        public ServiceLevelAgreementsResource(ServiceLevelAgreementsDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            ServiceLevelAgreementRepository slaRepository = IoC.Container.Resolve<ServiceLevelAgreementRepository>();
            var serviceLevelAgreements = new List<ServiceLevelAgreementResource>();

            //Resolve all deleted service level agreements
            foreach (ServiceLevelAgreement sla in slaRepository.FindDeletedByFilter(resourceURI.GetQueryValueVariables()))
            {
                // Uses the deleted-by-ID URI so each item resolves as a deleted agreement.
                var serviceLevelAgreementResource = new ServiceLevelAgreementResource(new ServiceLevelAgreementByIdDeletedResourceURI(sla.ID));
                serviceLevelAgreements.Add(serviceLevelAgreementResource);
            }
            this.Items.Value = serviceLevelAgreements.ToArray();
        }

#pragma warning disable 0649
        public readonly Property<ServiceLevelAgreementResource[]> Items = new Property<ServiceLevelAgreementResource[]>();
#pragma warning restore 0649
    }
}
