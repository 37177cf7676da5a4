/*
 * Serves GET for incident contact lists in five URI forms: the full list, the deleted list, the
 * list for one account, the deleted list for one account, and the
 * IncidentContactsContactIpersonMyIdURI form. Each branch casts the current RequestedResource to
 * its matching URI type and wraps an IncidentContactsResource built from it in an ExtendedResRep.
 * The two account-scoped forms first load the account from BusinessUnitRepository. If it is
 * missing, deleted or not an organization, they return an empty resource carrying
 * AccountNotFoundOrDeleted instead. Any other URI type raises ApplicationException.
 */
using System;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Desktops;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// Contains handling for IncidentContactResource and associated requests.
    /// </summary>
    [Component]
    [ResourceHandler(
        typeof(IncidentContactsResourceURI),
        typeof(IncidentContactsAccountAccountIDResourceURI),
        typeof(IncidentContactsDeletedResourceURI),
        typeof(IncidentContactsAccountAccountIDDeletedResourceURI),
        typeof(IncidentContactsContactIpersonMyIdURI))]
    public class IncidentsContactResourceHandler : ResourceHandlerBase
    {
        /// <summary>
        /// Gets incidents contact.
        /// </summary>
        /// <returns><see cref="IncidentContactsResource"/></returns>
        [ResourceGetHandler]
        public object GetHandler()
        {
            var identityContext = IoC.Container.Resolve<IdentityContext>();
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            // The branches form one if-else chain, so only the first URI type that matches is
            // handled.
            if (requestedResource.IsResourceType(typeof(IncidentContactsAccountAccountIDDeletedResourceURI)))
            {
                IncidentContactsAccountAccountIDDeletedResourceURI resourceURI =
                    requestedResource.GetResource<IncidentContactsAccountAccountIDDeletedResourceURI>();


                //Check of the account doesn't exist or deleted and return empty representation With error.
                var repository = IoC.Container.Resolve<BusinessUnitRepository>();
                // AccountID is read as a long from the URI variables and used directly as the
                // business unit key.
                var account = repository.GetByID(resourceURI.GetLongUriVariableValue("AccountID"));
                // The account must exist, not be flagged Deleted, and have
                // BusinessUnitType.Organization. For example, a business unit of another type with
                // that ID fails just as a missing one does and gets the same error.
                if (account == null || account.Deleted || account.BusinessUnitType != BusinessUnitType.Organization)
                {
                    Renridor.ServiceDesk.Infrastructure.Domain.ILabel errorLabels = ResourceNotFoundLabels.AccountNotFoundOrDeleted;
                    // The error reply carries an IncidentContactsResource built without a URI, so
                    // the client receives the expected shape plus the message.
                    var errorResource = new ExtendedResRep(new IncidentContactsResource());
                    errorResource.Errors = new string[] { errorLabels.ToString() };
                    return errorResource;
                }
                else
                {
                    // The fetched account is used only for the check; the list resource is built
                    // from the URI itself.
                    IncidentContactsResource resource = new IncidentContactsResource(resourceURI);
                    return new ExtendedResRep(resource);
                }
            }
            else if (requestedResource.IsResourceType(typeof(IncidentContactsDeletedResourceURI)))
            {
                IncidentContactsDeletedResourceURI resourceURI =
                    requestedResource.GetResource<IncidentContactsDeletedResourceURI>();
                // Unlike the account-scoped forms, the plain deleted list is built without any
                // existence check.
                IncidentContactsResource resource = new IncidentContactsResource(resourceURI);
                return new ExtendedResRep(resource);
            }
            else if (requestedResource.IsResourceType(typeof(IncidentContactsAccountAccountIDResourceURI)))
            {
                IncidentContactsAccountAccountIDResourceURI resourceURI =
                    requestedResource.GetResource<IncidentContactsAccountAccountIDResourceURI>();


                //Check of the account doesn't exist or deleted and return empty representation With error.
                var repository = IoC.Container.Resolve<BusinessUnitRepository>();
                // This repeats the deleted form's account check for the live account-scoped list;
                // only the URI type differs.
                var account = repository.GetByID(resourceURI.GetLongUriVariableValue("AccountID"));
                if (account == null || account.Deleted || account.BusinessUnitType != BusinessUnitType.Organization)
                {
                    Renridor.ServiceDesk.Infrastructure.Domain.ILabel errorLabels = ResourceNotFoundLabels.AccountNotFoundOrDeleted;
                    var errorResource = new ExtendedResRep(new IncidentContactsResource());
                    errorResource.Errors = new string[] { errorLabels.ToString() };
                    return errorResource;
                }
                else 
                {
                    IncidentContactsResource resource = new IncidentContactsResource(resourceURI);
                    return new ExtendedResRep(resource);
                }
            }
            else if (requestedResource.IsResourceType(typeof(IncidentContactsResourceURI)))
            {
                // The full list is built straight from its URI with no lookup beforehand.
                IncidentContactsResource resource = new IncidentContactsResource(requestedResource.GetResource<IncidentContactsResourceURI>());
                return new ExtendedResRep(resource);
            }
            else if (requestedResource.IsResourceType(typeof(IncidentContactsContactIpersonMyIdURI)))
            {
                // This form is also built directly from its typed URI without any account or
                // person check.
                IncidentContactsResource personResource =
                    new IncidentContactsResource(requestedResource.GetResource<IncidentContactsContactIpersonMyIdURI>());
                return new ExtendedResRep(personResource);

            }
            else
            {
                // Thrown only when none of the five registered URI types match.
                throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
            }

        }

        /// <summary>
        /// Returns an IncidentContactsResource with no URI, the same type every GET branch wraps.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new IncidentContactsResource();
        }
    }
}
