/*
 * Lists the history entries of one document namespace as NamespaceHistoryResource items. The
 * constructor reads NamespaceID from the URI path and lets DocumentHistoryEntryRepository filter
 * that namespace's history by the URI's query values. Initialise then wraps each entry in a URI
 * built from the entry's document ID and its own ID. The parameterless constructor leaves Items
 * unset.
 */
using System.Collections.Generic;
using System.Linq;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.HelpDesk.Documents;
using System.Collections;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class NamespaceHistoriesResource 
        : ResourceRepresentation<NamespaceHistoriesResource>
    {
        #region METHODS
        
        public NamespaceHistoriesResource()
        { }

        public NamespaceHistoriesResource(NamespaceHistoriesNamespaceNameResourceURI resourceURI)
            : base(resourceURI)
        {
            DocumentHistoryEntryRepository repository = IoC.Container.Resolve<DocumentHistoryEntryRepository>();
            long namespaceID = resourceURI.GetLongUriVariableValue("NamespaceID");

            Initialise(repository.FindFilteredNamespaceHistory(namespaceID, resourceURI.GetQueryValueVariables()));
        }
        
        #endregion

        #region HELPERS

        void Initialise(IEnumerable entities)
        {
            List<NamespaceHistoryResource> items = new List<NamespaceHistoryResource>();
            foreach (DocumentHistoryEntry documentHistoryEntry in entities)
            {
                // The first URI argument is the entry's Document.ID, so each entry needs its
                // document loaded; an empty result gives an empty array.
                items.Add(new NamespaceHistoryResource(new NamespaceHistoryNamespaceNameIDResourceURI(documentHistoryEntry.Document.ID, documentHistoryEntry.ID)));

            }
            this.Items.Value = items.ToArray();
        }

        #endregion

        #region PROPERTIES

        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<NamespaceHistoryResource[]> Items = new Renridor.ServiceDesk.Infrastructure.Core.Property<NamespaceHistoryResource[]>();
        #endregion

    }
}
