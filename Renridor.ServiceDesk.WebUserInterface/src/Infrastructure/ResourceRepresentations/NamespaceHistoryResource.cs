/*
 * Represents one document history entry as an ID, a title and a body. The values are read from the
 * repository by the "ID" URI variable or taken from a newly created entity.
 */
using System;

using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.HelpDesk.Documents;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class NamespaceHistoryResource : ResourceRepresentation<NamespaceHistoryResource>
    {
        public readonly Property<String> Title = new Property<String>();
        public readonly Property<String> Body = new Property<String>();

        public NamespaceHistoryResource()
        {
            Initialise(IoC.Container.Resolve<IEntityFactory>().CreateEntity<DocumentHistoryEntry>());
        }

        public NamespaceHistoryResource(NamespaceHistoryNamespaceNameIDResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<DocumentHistoryEntryRepository>();
            resourceURI.GetLongUriVariableValue("NamespaceID");
            long documentId = resourceURI.GetLongUriVariableValue("ID");

            Initialise(repository.GetByID(documentId));
        }
    

        /// <summary>
        /// Copies the entity's ID and data into the properties; both constructors finish here.
        /// </summary>
        protected void Initialise(DocumentHistoryEntry entity)
        {
            ID.Value = entity.ID;
            // Only the title is HTML-encoded; the body is passed on as stored.
            Title.Value = HtmlTagConverter.HtmlEncode(entity.Data.Title);
            Body.Value = entity.Data.Body;
        }
    }
}
