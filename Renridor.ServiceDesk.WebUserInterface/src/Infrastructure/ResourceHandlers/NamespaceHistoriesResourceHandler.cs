/*
 * Serves the history of one document namespace. GET reads "NamespaceID" as a long and looks up the
 * namespace through DocumentRepository. A missing namespace yields an empty representation with
 * the not-found label; otherwise the representation is bound to the URI.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    using System;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
    using Renridor.ServiceDesk.HelpDesk.Documents;
    using ResourceRepresentations;


    [Component]
    [ResourceHandler(typeof(NamespaceHistoriesNamespaceNameResourceURI))]
    public class NamespaceHistoriesResourceHandler : ResourceHandlerBase
    {
        #region Methods

        [ResourceGetHandler]
        public object GetHandler()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            var dir = IoC.Container.Resolve<DocumentHistoryEntryRepository>();
            var namespaceName = requestedResource.GetResource<NamespaceHistoriesNamespaceNameResourceURI>().GetLongUriVariableValue("NamespaceID");

            // find which resource type of the set of types this resource handler can initialize
            var dr = IoC.Container.Resolve<DocumentRepository>();

            // The lookup runs before the URI type check, so an unknown namespace is answered not
            // found before the type is even examined.
            var ns = dr.FindNamespaceByID(namespaceName);

            if (ns == null)
            {
                return new ExtendedResRep(new NamespaceHistoriesResource())
                           {
                               Errors =
                                   new[] { ResourceNotFoundLabels.NamespaceNotFoundOrDeleted.ToString() }
                           };
            }
            
            // This handler registers only this URI type, so the throw below is reached only when
            // the match fails.
            if (requestedResource.IsResourceType(typeof(NamespaceHistoriesNamespaceNameResourceURI)))
            {
                return new ExtendedResRep(new NamespaceHistoriesResource(requestedResource.GetResource<NamespaceHistoriesNamespaceNameResourceURI>()));
            }

            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
        }

        /// <summary>
        /// Returns a namespace-history representation with no URI bound.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new NamespaceHistoriesResource();
        }
        #endregion
    }
}
