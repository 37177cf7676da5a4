/*
 * Serves the Active Directory import schemas resource. A GET on the matching URI returns a new,
 * empty ActiveDirectoryImportSchemasResource wrapped in ExtendedResRep. Any other URI type throws.
 * The same empty resource is handed out for request bodies.
 */
using System;

using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// Represents handler for the <see cref="ActiveDirectoryImportSchemasResourceURI"/> resources.
    /// </summary>
    [Renridor.ServiceDesk.Infrastructure.DependencyInjection.Component()]
    [ResourceHandler(typeof(ActiveDirectoryImportSchemasResourceURI))]
    public class ActiveDirectoryImportSchemasResourceHandler : ResourceHandlerBase
    {
        /// <summary>
        /// Handles GET method.
        /// </summary>
        /// <returns>Requested resource.</returns>
        [ResourceGetHandler()]
        public object GetHandler()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            // The type check runs even though only this URI type is registered, so a misrouted
            // request fails loudly.
            if (requestedResource.IsResourceType(typeof(ActiveDirectoryImportSchemasResourceURI)))
            {
                return new ExtendedResRep(new ActiveDirectoryImportSchemasResource());
            }

            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
        }

        /// <summary>
        /// Returns empty Active Directory import schemas resource object.
        /// </summary>
        /// <returns></returns>
        public override object GetEmptyResource()
        {
            return new ActiveDirectoryImportSchemasResource();
        }
    }
}
