/*
 * Serves account business units. GET checks that the addressed account, deleted account or account
 * template exists, then returns a representation built from the URI. POST creates a new account
 * from the template named in the URI. PUT either restores a list of deleted accounts or updates
 * one live account. DELETE goes to the base class's default handler. Each handler resolves the
 * current RequestedResource from the IoC container and branches on which URI type matched. Writes
 * run in a unit-of-work transaction that is committed only after ValidateForCheckin passes. Most
 * failures come back in ExtendedResRep.Errors; an unexpected URI type throws.
 */
using System;
using System.Net;

using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

using Renridor.ServiceDesk.HelpDesk;

using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// Represents handler for the <see cref="AccountIDResourceURI"/> and <see cref="AccountTemplateIDResourceURI"/> resources.
    /// </summary>
    [Renridor.ServiceDesk.Infrastructure.DependencyInjection.Component()]
    [ResourceHandler(typeof(AccountIDResourceURI), typeof(AccountTemplateIDResourceURI), typeof(AccountByIdDeletedResourceURI))]
    public class AccountResourceHandler : ResourceHandlerBase
    {
        /// <summary>
        /// Returns the resource used for handling PUT and POST methods.
        /// </summary>
        /// <returns></returns>
        public override object GetEmptyResource()
        {
            // Request bodies for PUT and POST are read into this AccountResource before the typed
            // handlers receive it as their data parameter.
            return new AccountResource();
        }

        /// <summary>
        /// Handles GET method.
        /// </summary>
        /// <returns>Requested resource.</returns>
        [ResourceGetHandler()]
        public object GetHandle()
        {
            return GetResourceBase();
        }

        /// <summary>
        /// Handles POST method.
        /// </summary>
        /// <param name="data">Data transfer object extracted from the incoming request.</param>
        /// <returns></returns>
        [ResourcePostHandler()]
        public object PostHandler(AccountResource data)
        {
            // Declared outside the using block so the new ID is still available after the
            // transaction is disposed, when the 201 reply is built.
            long id;

            // Commit is reached only at the end of this block, so the early return on a validation
            // failure leaves the transaction uncommitted.
            using (ITransaction transaction = IoC.Container.Resolve<IUnitOfWork>().BeginTransaction())
            {
                BusinessUnit businessUnit;

                RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
                // POST accepts only the template URI; the account ID URI and the deleted-accounts
                // URI both reach the throw below.
                if (requestedResource.IsResourceType(typeof(AccountTemplateIDResourceURI)))
                {
                    BusinessUnitTemplateRepository rep = IoC.Container.Resolve<BusinessUnitTemplateRepository>();
                    long templateId = requestedResource.GetResource<AccountTemplateIDResourceURI>().GetLongUriVariableValue("ID");
                    BusinessUnitTemplate template = rep.GetByID(templateId);
                    // A missing template, or a template for another business unit type, does not
                    // fail the request: a plain container-resolved BusinessUnit is created
                    // instead.
                    if (template != null && (template.BusinessUnitType == BusinessUnitType.Account))
                    {
                        businessUnit = template.ConstructEntity();
                    }
                    else
                    {
                        businessUnit = IoC.Container.Resolve<BusinessUnit>();
                    }
                    // The request data is copied after the entity is constructed, so it is applied
                    // on top of whatever the template set.
                    data.CopyTo(businessUnit);
                }
                else
                {
                    throw new ApplicationException("wrong handler for this URI invoked");
                }

                Renridor.ServiceDesk.Infrastructure.Domain.ValidationResult vr = businessUnit.ValidateForCheckin();
                // On failure, the submitted data is echoed back with the stringified validation
                // message, and nothing is added or committed.
                if (!vr.IsValid)
                {
                    return new ExtendedResRep(data) { Errors = new string[] { new ValidationStringifier(vr).Message } };
                }                

                IDataRepository repository = IoC.Container.Resolve<IDataRepository>();
                repository.Add(businessUnit);
                transaction.Commit();
                // The new ID becomes the ID variable of the AccountIDResourceURI in the reply.
                id = businessUnit.ID;
            }

            // 201 is set only on this success path; the validation-failure return above does not
            // change the status.
            SetStatusCode(HttpStatusCode.Created);

            return new ExtendedResRep(new AccountResource(new AccountIDResourceURI(id)));
        }

        /// <summary>
        /// Handles PUT method.
        /// </summary>
        /// <param name="data">Data transfer object extracted from the incoming request.</param>
        /// <returns></returns>
        [ResourcePutHandler()]
        public object PutHandle(AccountResource data)
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            BusinessUnitRepository buRepository = IoC.Container.Resolve<BusinessUnitRepository>();
            IDataRepository repository = IoC.Container.Resolve<IDataRepository>();
            IUnitOfWork inefficientUow = IoC.Container.Resolve<IUnitOfWork>();

            // The deleted-accounts URI means "restore these IDs"; any other URI is treated as an
            // update of a single account.
            if (requestedResource.IsResourceType(typeof(AccountByIdDeletedResourceURI)))
            {
                long[] ids = requestedResource.GetResource<AccountByIdDeletedResourceURI>().GetUriVariableValueArray("ID");
                // The first pass checks every ID before any change. If GetByID returns null for
                // even one ID, the request fails and no account is restored.
                foreach (long id in ids)
                {
                    if (buRepository.GetByID(id) == null)
                    {
                        return new ExtendedResRep() { Errors = new string[] { ResourceNotFoundLabels.AccountNotFoundOrUnDeleted.ToString() } };
                    }
                }
                // The second pass fetches each entity again and restores it in its own
                // transaction. An exception partway leaves the earlier restores committed.
                foreach (long id in ids)
                {
                    BusinessUnit businessUnit = buRepository.GetByID(id);
                    using (ITransaction transaction = inefficientUow.BeginTransaction())
                    {
                        businessUnit.Deleted = false;
                        repository.Add(businessUnit);
                        transaction.Commit();
                    }
                }
            }
            else
            {
                using (ITransaction transaction = inefficientUow.BeginTransaction())
                {
                    long id = requestedResource.GetResource<AccountIDResourceURI>().GetLongUriVariableValue("ID");

                    BusinessUnit businessUnit = buRepository.GetByID(id);
                    // A missing account returns an error before any change, and the transaction is
                    // not committed.
                    if (businessUnit == null)
                    {
                        return new ExtendedResRep() { Errors = new string[] { ResourceNotFoundLabels.AccountNotFoundOrDeleted.ToString() } };
                    }
                    // A business unit of another type answers 403 with a null body and is left
                    // unchanged.
                    if (BusinessUnitType.Account != businessUnit.BusinessUnitType)
                    {
                        SetStatusCode(HttpStatusCode.Forbidden);
                        return null;
                    }

                    // The incoming values are copied first, then validated. If validation fails,
                    // the error is returned and Commit is never reached.
                    data.CopyTo(businessUnit);

                    Renridor.ServiceDesk.Infrastructure.Domain.ValidationResult vr = businessUnit.ValidateForCheckin();
                    if (!vr.IsValid)
                    {
                        return new ExtendedResRep() { Errors = new string[] { new ValidationStringifier(vr).Message } };
                    }

                    repository.Add(businessUnit);
                    transaction.Commit();
                }
            }

            // A successful PUT returns no body, and this method sets no status itself.
            return null;
        }

        /// <summary>
        /// Handles Delete method.
        /// </summary>
        /// <returns></returns>
        [ResourceDeleteHandler()]
        public object DeleteHandle()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            // The ID variable may hold several IDs; the whole array goes to DefaultDeleteHandler
            // for BusinessUnit.
            return DefaultDeleteHandler<BusinessUnit>(requestedResource.GetResource<AccountIDResourceURI>().GetUriVariableValueArray("ID"));
        }

        /// <summary>
        /// The core method for handling the GET method.
        /// </summary>
        /// <returns>Requested resource.</returns>
        private static ExtendedResRep GetResourceBase()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            // This empty resource is the payload of every not-found reply below.
            Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations.AccountResource response = new AccountResource();

            if (requestedResource.IsResourceType(typeof(AccountIDResourceURI)))
            {
                BusinessUnitRepository repository = IoC.Container.Resolve<BusinessUnitRepository>();
                BusinessUnit businessUnit = repository.GetByID(requestedResource.GetResource<AccountIDResourceURI>().GetLongUriVariableValue("ID"));
                // A live account must exist, must not be flagged Deleted, and must be of the
                // Account type. The reply is built from the URI, not from the entity's fields.
                if (businessUnit != null && !businessUnit.Deleted && businessUnit.BusinessUnitType == BusinessUnitType.Account)
                {
                    return new ExtendedResRep(new AccountResource(requestedResource.GetResource<AccountIDResourceURI>()));
                }
                else
                {
                    return new ExtendedResRep(response) { Errors = new string[] { ResourceNotFoundLabels.AccountNotFoundOrDeleted.ToString() } };
                }
            }
            // Deleted accounts are looked up through GetDeletedByID, and here the Deleted flag
            // must be set.
            if (requestedResource.IsResourceType(typeof(AccountByIdDeletedResourceURI)))
            {
                BusinessUnitRepository repository = IoC.Container.Resolve<BusinessUnitRepository>();
                BusinessUnit businessUnit = repository.GetDeletedByID(requestedResource.GetResource<AccountByIdDeletedResourceURI>().GetLongUriVariableValue("ID"));
                if (businessUnit != null && businessUnit.Deleted && businessUnit.BusinessUnitType == BusinessUnitType.Account)
                {
                    return new ExtendedResRep(new AccountResource(requestedResource.GetResource<AccountByIdDeletedResourceURI>()));
                }
                else
                {
                    return new ExtendedResRep(response) { Errors = new string[] { ResourceNotFoundLabels.AccountNotFoundOrUnDeleted.ToString() } };
                }
            }
            else if (requestedResource.IsResourceType(typeof(AccountTemplateIDResourceURI)))
            {
                BusinessUnitTemplateRepository repository = IoC.Container.Resolve<BusinessUnitTemplateRepository>();
                BusinessUnitTemplate template = repository.GetByID(requestedResource.GetResource<AccountTemplateIDResourceURI>().GetLongUriVariableValue("ID"));
                // A template is usable only if it exists, is not deleted and produces Account
                // business units.
                if (template != null && !template.Deleted && template.BusinessUnitType == BusinessUnitType.Account)
                {
                    return new ExtendedResRep(new AccountResource(requestedResource.GetResource<AccountTemplateIDResourceURI>()));
                }
                else
                {
                    return new ExtendedResRep(response) { Errors = new string[] { ResourceNotFoundLabels.AccountCannotBeCreatedWithInvalidTemplate.ToString() } };
                }                
            }
            else
            {
                // Reaching this point means the request was routed here with a URI type this
                // handler does not serve.
                throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
            }
        }
    }
}
