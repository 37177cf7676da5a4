using System;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// Serves the template collection, single templates by ID, and deleted templates by ID. A PUT
    /// on the deleted URI restores templates instead of editing them.
    /// </summary>
    [Component]
    [ResourceHandler(
        typeof (AccountTemplateResourceURI), 
        typeof (AccountTemplateByIdResourceURI), 
        typeof (AccountTemplateByIdDeletedResourceURI)
    )]
    public class AccountTemplateResourceHandler : ResourceHandlerBase
    {
        public override object GetEmptyResource()
        {
            return new AccountTemplateResource();
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            return GetResourceBase();
        }

        [ResourcePostHandler]
        public object PostHandler(AccountTemplateResource data)
        {
            long id;

            // Returning from inside this using block disposes the transaction without Commit, so
            // an invalid template is never saved.
            var uow = IoC.Container.Resolve<IUnitOfWork>();
            using (var transaction = uow.BeginTransaction())
            {
                IEntityFactory entityFactory = IoC.Container.Resolve<IEntityFactory>();

                BusinessUnitTemplate businessUnitTemplate = entityFactory.CreateEntity<BusinessUnitTemplate>();
                data.CopyTo(businessUnitTemplate);

                ValidationResult validationResult = businessUnitTemplate.ValidateForCheckin();

                if (!validationResult.IsValid)
                {
                    return new ExtendedResRep(data) { Errors = new[] { new ValidationStringifier(validationResult).Message } };
                }

                IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();
                dataRepository.Add(businessUnitTemplate);

                transaction.Commit();

                // The ID is read after Commit and used to build the URI of the 201 response.
                id = businessUnitTemplate.ID;
            }

            SetStatusCode(HttpStatusCode.Created);
            return new ExtendedResRep(new AccountTemplateResource(new AccountTemplateByIdResourceURI(id)));

        }

        [ResourcePutHandler]
        public object PutHandler(AccountTemplateResource data)
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            var br = IoC.Container.Resolve<BusinessUnitTemplateRepository>();
            IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();

            if(requestedResource.IsResourceType(typeof(AccountTemplateByIdResourceURI)))
            {
                var id = requestedResource.GetResource<AccountTemplateByIdResourceURI>().GetLongUriVariableValue("ID");

                var uow = IoC.Container.Resolve<IUnitOfWork>();
                using (var transaction = uow.BeginTransaction())
                {
                    BusinessUnitTemplate businessUnitTemplate = br.GetByID(id);
                    if (businessUnitTemplate == null)
                    {
                        // An unknown ID gets a not-found error in the body and nothing is changed.
                        return new ExtendedResRep(new AccountTemplateResource()) { Errors = new[] { ResourceNotFoundLabels.AccountTemplateNotFoundOrDeleted.ToString() } };
                    }
                    // Only templates of BusinessUnitType.User may be edited. Any other type is
                    // refused with 403 and no body, before the incoming data is copied.
                    if (BusinessUnitType.User != businessUnitTemplate.BusinessUnitType)
                    {
                        SetStatusCode(HttpStatusCode.Forbidden);
                        return null;
                    }
                    data.CopyTo(businessUnitTemplate);

                    ValidationResult validationResult = businessUnitTemplate.ValidateForCheckin();

                    if (!validationResult.IsValid)
                    {
                        return new ExtendedResRep() { Errors = new[] { new ValidationStringifier(validationResult).Message } };
                    }
                    dataRepository.Add(businessUnitTemplate);
                    transaction.Commit();
                }
            }
            else if (requestedResource.IsResourceType(typeof(AccountTemplateByIdDeletedResourceURI)))
            {
                AccountTemplateByIdDeletedResourceURI accountTemplateByIdDeletedResource = requestedResource.GetResource<AccountTemplateByIdDeletedResourceURI>();

                // Every ID is checked before any is restored, so one unknown ID stops the whole
                // request with nothing changed.
                var ids = accountTemplateByIdDeletedResource.GetUriVariableValueArray("ID");
                foreach (long id in ids)
                {
                    // This check does not look at Deleted, so an ID that is not deleted passes and
                    // is simply saved again with Deleted false.
                    if (br.GetByID(id) == null)
                    {
                        return new ExtendedResRep(new AccountTemplateResource()) { Errors = new[] { ResourceNotFoundLabels.AccountTemplateNotFoundOrUnDeleted.ToString() } };
                    }
                }
                // Each template is restored and committed in its own transaction. If one save
                // fails, templates earlier in the list stay restored.
                foreach (long id in ids)
                {
                    BusinessUnitTemplate businessUnitTemplate = br.GetByID(id);
                    var uow = IoC.Container.Resolve<IUnitOfWork>();
                    using (var transaction = uow.BeginTransaction())
                    {
                        businessUnitTemplate.Deleted = false;

                        dataRepository.Add(businessUnitTemplate);

                        transaction.Commit();
                    }
                }
            }
            return null;
        }

        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            // DELETE takes one or more IDs from the by-ID URI.
            return DefaultDeleteHandler<BusinessUnitTemplate>(requestedResource.GetResource<AccountTemplateByIdResourceURI>().GetUriVariableValueArray("ID"));
        }


        /// ///////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// THIS is base for all Get: handlers
        /// </summary>
        /// <returns></returns>
        private static ExtendedResRep GetResourceBase()
        {
            // The by-ID URI answers only for templates that are not deleted, and the deleted URI
            // only for deleted ones. The other case gets a not-found error in the body. The
            // collection URI returns an empty resource.
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            if(requestedResource.IsResourceType(typeof(AccountTemplateByIdResourceURI)))
            {
                var templateRepository = IoC.Container.Resolve<BusinessUnitTemplateRepository>();
                var template = templateRepository.GetByID(requestedResource.GetResource<AccountTemplateByIdResourceURI>().GetLongUriVariableValue("ID"));
                if (template != null && !template.Deleted)
                {
                    return new ExtendedResRep(new AccountTemplateResource(requestedResource.GetResource<AccountTemplateByIdResourceURI>()));
                }
                else
                {
                    return new ExtendedResRep(new AccountTemplateResource()) { Errors = new[] { ResourceNotFoundLabels.AccountTemplateNotFoundOrDeleted.ToString() } };
                }
            }
            else if(requestedResource.IsResourceType(typeof (AccountTemplateByIdDeletedResourceURI)))
            {
                var templateRepository = IoC.Container.Resolve<BusinessUnitTemplateRepository>();
                var template = templateRepository.GetByID(requestedResource.GetResource<AccountTemplateByIdDeletedResourceURI>().GetLongUriVariableValue("ID"));
                if (template != null && template.Deleted)
                {
                    return new ExtendedResRep(new AccountTemplateResource(requestedResource.GetResource<AccountTemplateByIdDeletedResourceURI>()));
                }
                else
                {
                    return new ExtendedResRep(new AccountTemplateResource()) { Errors = new[] { ResourceNotFoundLabels.AccountTemplateNotFoundOrUnDeleted.ToString() } };
                }
            }
            else if(requestedResource.IsResourceType(typeof(AccountTemplateResourceURI)))
            {
                return new ExtendedResRep(new AccountTemplateResource());
            }

            // A URI type with no branch here throws instead of answering.
            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
        }
    }
}
