/*
 * Builds the list form of incident templates. Each constructor resolves the template repository
 * from the container, queries it with the URI's query-string values, and fills Items with one
 * nested resource per template. Each nested resource is built from a by-ID URI, so it loads its
 * own data. The live and deleted constructors differ only in the repository call and the kind of
 * by-ID URI.
 */
using System.Collections;
using System.Collections.Generic;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class IncidentTemplatesResource : ResourceRepresentation<IncidentTemplatesResource>
    {
        public readonly Property<IncidentTemplateResource[]> Items = new Property<IncidentTemplateResource[]>();

        public IncidentTemplatesResource() { }

        public IncidentTemplatesResource(IncidentTemplatesResourceURI resourceURI) : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<IncidentTemplateRepository>();
            IList entities = repository.GetByFilter(resourceURI.GetQueryValueVariables());

            Initialise(entities);
        }

        /// <summary>
        /// Deleted entries use the deleted by-ID URI, so each nested resource is looked up among
        /// deleted templates rather than live ones.
        /// </summary>
        public IncidentTemplatesResource(IncidentTemplatesDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var incidentTemplateFragments = new List<IncidentTemplateResource>();
            var repository = IoC.Container.Resolve<IncidentTemplateRepository>();

            IList deletedIncidentTemplates = repository.GetDeletedByFilter(resourceURI.GetQueryValueVariables());
            foreach (IncidentTemplate incidentTemplate in deletedIncidentTemplates)
            {
                incidentTemplateFragments.Add(new IncidentTemplateResource(new IncidentTemplateByIdDeletedResourceURI(incidentTemplate.ID)));
            }
            Items.Value = incidentTemplateFragments.ToArray();
        }

        /// <summary>
        /// The foreach casts each list element to IncidentTemplate; an element of any other type
        /// throws InvalidCastException.
        /// </summary>
        private void Initialise(IList entities)
        {
            var incidentTemplateFragments = new List<IncidentTemplateResource>();

            foreach (IncidentTemplate incidentTemplate in entities)
            {
                incidentTemplateFragments.Add(new IncidentTemplateResource(new IncidentTemplateByIdResourceURI(incidentTemplate.ID)));
            }

            Items.Value = incidentTemplateFragments.ToArray();
        }

    }
}
