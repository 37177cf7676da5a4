/*
 * Builds a list representation of work order templates. Each constructor takes a different URI
 * type, which selects whether live or deleted templates are fetched; the query values carried by
 * that URI become the repository filter. _Initialise then wraps each entity in a
 * WorkOrderTemplateResource that is addressed by a by-ID URI of the matching kind.
 */
using System.Collections.Generic;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class WorkOrderTemplatesResource : ResourceRepresentation<WorkOrderTemplatesResource>
    {
        /// <summary>
        /// Holds one entry per fetched entity, or an empty array when the repository returns none.
        /// </summary>
        public readonly Property<WorkOrderTemplateResource[]> Items = new Property<WorkOrderTemplateResource[]>();

        #region Constructors

        /// <summary>
        /// Runs no lookup and leaves Items unset.
        /// </summary>
        public WorkOrderTemplatesResource()
        {
        }

        public WorkOrderTemplatesResource(WorkOrderTemplatesResourceURI resourceUri) : base(resourceUri)
        {
            var repository = IoC.Container.Resolve<WorkOrderTemplateRepository>();
            var entities = repository.GetByFilter(resourceUri.GetQueryValueVariables());
            this._Initialise(entities, false);
        }

        public WorkOrderTemplatesResource(WorkOrderTemplatesDeletedResourceURI resourceUri) : base(resourceUri)
        {
            var repository = IoC.Container.Resolve<WorkOrderTemplateRepository>();
            var entities = repository.GetDeletedByFilter(resourceUri.GetQueryValueVariables());
            this._Initialise(entities, true);
        }

        #endregion Constructors

        #region Static Methods

        /// <summary>
        /// Lets callers check whether a request targets the deleted list, which decides which
        /// constructor applies.
        /// </summary>
        public static bool IsRequestedResourceUriForDeletedResource(RequestedResource requestedResource)
        {
            return requestedResource.IsResourceType(typeof(WorkOrderTemplatesDeletedResourceURI));
        }

        #endregion Static Methods

        private void _Initialise(System.Collections.IEnumerable entities, bool areDeleted)
        {
            var resources = new List<WorkOrderTemplateResource>();
            // The foreach casts each element to WorkOrderTemplate, so an element of another type
            // throws InvalidCastException.
            foreach (WorkOrderTemplate entity in entities)
            {
                // When areDeleted is false the entry gets a live by-ID URI; when it is true it
                // gets a deleted by-ID URI.
                var resource = !areDeleted
                                   ? new WorkOrderTemplateResource(new WorkOrderTemplateByIdResourceURI(entity.ID))
                                   : areDeleted
                                         ? new WorkOrderTemplateResource(
                                               new WorkOrderTemplateByIdDeletedResourceURI(entity.ID))
                                         : null;

                if (resource != null)
                    resources.Add(resource);
            }
            this.Items.Value = resources.ToArray();
        }
    }
}
