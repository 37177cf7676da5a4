/*
 * Lists service levels as an array of ServiceLevelResource items, each addressed by its own by-ID
 * URI. One constructor asks the ServiceLevelRepository for live levels that match the URI's query
 * values. The other asks for deleted levels and links each one to the deleted-by-ID URI. The
 * parameterless constructor leaves Items unset.
 */
using System.Collections;
using System.Collections.Generic;
using Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class ServiceLevelsReseRep : ResourceRepresentation<ServiceLevelsReseRep>
    {

        #region Properties

        /// <summary>
        /// Both filtering constructors set this from a list's ToArray, so it holds an empty array
        /// when no level matches.
        /// </summary>
        public readonly Property<ServiceLevelResource[]> Items = new Property<ServiceLevelResource[]>();

        #endregion

        #region Constructors

        public ServiceLevelsReseRep()
        {
        }

        public ServiceLevelsReseRep(ServiceLevelsResourceURI resourceURI)
            : base(resourceURI)
        {
            ServiceLevelRepository repository = IoC.Container.Resolve<ServiceLevelRepository>();
            // The URI's query values are passed to the repository unchanged as the filter.
            var entities = repository.FindByFilter(resourceURI.GetQueryValueVariables());

            Initialise(entities);
        }

        public ServiceLevelsReseRep(ServiceLevelsDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            ServiceLevelRepository repository = IoC.Container.Resolve<ServiceLevelRepository>();
            var entities = repository.FindDeletedByFilter(resourceURI.GetQueryValueVariables());
            var list = new List<ServiceLevelResource>();
            foreach (ServiceLevel serviceLevel in entities)
            {
                list.Add(new ServiceLevelResource(new ServiceLevelByIdDeletedResourceURI(serviceLevel.ID)));
            }
            Items.Value = list.ToArray();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each item is cast to ServiceLevel, so the list must contain only service levels.
        /// </summary>
        private void Initialise(IList entities)
        {
            var list = new List<ServiceLevelResource>();
            foreach (ServiceLevel serviceLevel in entities)
            {
                list.Add(new ServiceLevelResource(new ServiceLevelByIdResourceURI(serviceLevel.ID)));
            }
            Items.Value = list.ToArray();
        }

        #endregion
    }
}
