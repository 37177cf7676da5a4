/*
 * Represents an origin record for the web UI, filled from a new entity, an active origin by ID, or
 * a deleted origin by ID. Initialise copies ID, Name and Deleted out of the entity and
 * HTML-encodes the name. CopyTo writes only the name back, trimmed and HTML-decoded, so ID and
 * Deleted are never changed through this path.
 */
using System;
using System.Net;
using System.Web;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class OriginResource : ResourceRepresentation<OriginResource>
    {
        public readonly Property<string> Name = new Property<string>();
        public readonly Property<bool> Deleted = new Property<bool>();

        /// <summary>
        /// Starts from a newly created Origin, so the representation shows whatever values a fresh
        /// entity has, and points at the collection URI.
        /// </summary>
        public OriginResource() : base(new OriginResourceURI())
        {
            IEntityFactory entityFactory = IoC.Container.Resolve<IEntityFactory>();
            Initialise(entityFactory.CreateEntity<Origin>());
        }

        public OriginResource(OriginByIdResourceURI resourceURI)
            : base(resourceURI)
        {
            OriginRepository originRepository = IoC.Container.Resolve<OriginRepository>();
            Initialise(originRepository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public OriginResource(OriginByIdDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            OriginRepository originRepository = IoC.Container.Resolve<OriginRepository>();
            // Deleted origins are loaded through GetDeletedByID rather than GetByID.
            Initialise(originRepository.GetDeletedByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public void CopyTo(Origin entity)
        {
            // Name.Value must not be null, because Trim is called on it directly.
            entity.Name = WebUtility.HtmlDecode(Name.Value.Trim());
        }

        private void Initialise(Origin entity)
        {
            ID.Value = entity.ID;
            Name.Value = HtmlTagConverter.HtmlEncode(entity.Name);
            Deleted.Value = entity.Deleted;
        }
    }
}
