/*
 * Serves GET requests for the accounts list and the deleted accounts list. The handler resolves
 * the current RequestedResource from the IoC container and checks which of the two URI types in
 * its ResourceHandler attribute the request matches. It then wraps an AccountsResource built from
 * that typed URI in an ExtendedResRep.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [ResourceHandler(typeof(AccountsResourceURI), typeof(AccountsDeletedResourceURI))]
    [Component]
    public class AccountsResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            var resource = IoC.Container.Resolve<RequestedResource>();
            // The live and deleted branches build the same AccountsResource type; only the
            // constructor overload, chosen by the URI type, differs.
            if (resource.IsResourceType(typeof(AccountsResourceURI)))
            {
                AccountsResource accountsResource = new AccountsResource(resource.GetResource<AccountsResourceURI>());
                return new ExtendedResRep(accountsResource);
            }
            else if (resource.IsResourceType(typeof(AccountsDeletedResourceURI)))
            {
                AccountsResource accountsResource = new AccountsResource(resource.GetResource<AccountsDeletedResourceURI>());
                return new ExtendedResRep(accountsResource);
            }
            else
            {
                // Reached only when the request matches neither registered URI type; the message
                // includes the requested resource so the failing address shows up in the error.
                throw new ApplicationException("Cannot find proper initializer for resource: " + resource.Resource);
            }
        }

        public override object GetEmptyResource()
        {
            //Provides empty description for unimplemented features on client side.
            return new AccountsResource();
        }   
    }
}
