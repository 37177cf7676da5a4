/*
 * Serves email templates through a collection URI for creating them, a by-ID URI for reading,
 * updating and deleting, and a by-ID deleted view for reading and restoring soft-deleted
 * templates. Handlers resolve RequestedResource, EmailTemplateRepository, IDataRepository and
 * IUnitOfWork from the IoC container and branch on the URI type. Writes copy the request onto an
 * EmailTemplate entity, validate it for check-in, add it to the data repository and commit inside
 * a transaction. Failed checks return an ExtendedResRep carrying one error message.
 */
using System;
using System.Net;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// These three URI types are the ones GetResourceBase and PutHandler branch on.
    /// </summary>
    [ResourceHandler(new[] { typeof(EmailTemplateResourceURI), typeof(EmailTemplateByIdResourceURI),typeof(EmailTemplateByIdDeletedResourceURI) }), Component]
    public class EmailTemplateResourceHandler : ResourceHandlerBase
    {
        public override object GetEmptyResource()
        {
            return new EmailTemplateResource();
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            return GetResourceBase();
        }

        // POST builds a new entity from the factory, so it can only create and never targets an
        // existing ID. On success the status is set to 201 Created and the body points at the new
        // by-ID URI; on validation failure the submitted data is echoed back with the error and no
        // status is set.
        [ResourcePostHandler]
        public object PostHandler(EmailTemplateResource data)
        {
            // Declared outside the using block so the new ID is still available after the
            // transaction is disposed.
            long id;
            var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            using (var tx = unitOfWork.BeginTransaction())
            {
                var factory = IoC.Container.Resolve<IEntityFactory>();
                var entity = factory.CreateEntity<EmailTemplate>();
                data.CopyTo(entity);

                ValidationResult result = entity.ValidateForCheckin();
                if (!result.IsValid)
                {
                    return new ExtendedResRep(data) { Errors = new[] { new ValidationStringifier(result).Message } };
                }

                var repository = IoC.Container.Resolve<IDataRepository>();
                repository.Add(entity);
                tx.Commit();
                // The ID is read after Add and Commit, once the entity has been saved.
                id = entity.ID;
            }

            SetStatusCode(HttpStatusCode.Created);
            return new ExtendedResRep(new EmailTemplateResource(new EmailTemplateByIdResourceURI(id)));
        }

        // PUT either updates one template by ID or restores one or more deleted templates; for the
        // collection URI neither branch runs and null is returned with nothing changed.
        [ResourcePutHandler]
        public object PutHandler(EmailTemplateResource data)
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            var emailTemplateRepository = IoC.Container.Resolve<EmailTemplateRepository>();
            var dataRepository = IoC.Container.Resolve<IDataRepository>();
            if (requestedResource.IsResourceType(typeof(EmailTemplateByIdResourceURI)))
            {
                var id = requestedResource.GetResource<EmailTemplateByIdResourceURI>().GetLongUriVariableValue("ID");
                var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                using (var tx = unitOfWork.BeginTransaction())
                {
                    var entity = emailTemplateRepository.GetByID(id);
                    // Request fields overwrite the loaded entity before validation, so check-in
                    // rules see the merged state.
                    data.CopyTo(entity);

                    ValidationResult result = entity.ValidateForCheckin();
                    if (!result.IsValid)
                    {
                        return new ExtendedResRep { Errors = new[] { new ValidationStringifier(result).Message } };
                    }

                    dataRepository.Add(entity);
                    tx.Commit();
                }
            }
            else if (requestedResource.IsResourceType(typeof(EmailTemplateByIdDeletedResourceURI)))
            {
                // The ID variable is read as an array here, so one request may name several
                // templates.
                var ids = requestedResource.GetResource<EmailTemplateByIdDeletedResourceURI>().GetUriVariableValueArray("ID");
                // Every ID is looked up before any is restored, so a missing ID fails the request
                // with nothing changed; e.g. IDs 4 and 9 with 9 missing leave 4 still deleted.
                foreach (var id in ids)
                {
                    if (emailTemplateRepository.GetByID(id) == null)
                    {
                        return new ExtendedResRep(new EmailTemplateResource())
                        {
                            Errors = new[] { ResourceNotFoundLabels.EmailTemplateNotFoundOrUnDeleted.ToString() }
                        };
                    }
                }
                foreach (var id in ids)
                {
                    var entity = emailTemplateRepository.GetByID(id);

                    var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                    // Each restore gets its own transaction, so templates restored earlier in the
                    // loop stay committed if a later one fails.
                    using (var tx = unitOfWork.BeginTransaction())
                    {
                        entity.Deleted = false;
                        dataRepository.Add(entity);
                        tx.Commit();
                    }
                }
            }
            return null;
        }

        // DELETE passes every ID in the by-ID URI's ID array to the base DefaultDeleteHandler.
        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            return DefaultDeleteHandler<EmailTemplate>(requestedResource.GetResource<EmailTemplateByIdResourceURI>().GetUriVariableValueArray("ID"));
        }

        // Builds the GET result. The by-ID view serves only a template that exists and is not
        // deleted, the deleted view only one that GetDeletedByID finds still marked deleted, and
        // the collection URI returns an empty resource. Success responses are built from the URI,
        // not from the loaded entity.
        private static ExtendedResRep GetResourceBase()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            var emailTemplateRepository = IoC.Container.Resolve<EmailTemplateRepository>();
            if (requestedResource.IsResourceType(typeof(EmailTemplateByIdResourceURI)))
            {
                var emailTemplate = emailTemplateRepository
                    .GetByID(requestedResource.GetResource<EmailTemplateByIdResourceURI>().GetLongUriVariableValue("ID"));
                if (emailTemplate != null && !emailTemplate.Deleted)
                {
                    return new ExtendedResRep(new EmailTemplateResource(requestedResource.GetResource<EmailTemplateByIdResourceURI>()));
                }
                else
                {
                    var emailTemplateResource = new EmailTemplateResource();
                    return new ExtendedResRep(emailTemplateResource)
                    {
                        Errors = new[] { ResourceNotFoundLabels.EmailTemplateNotFoundOrDeleted.ToString() }
                    };
                }
            }
            else if (requestedResource.IsResourceType(typeof(EmailTemplateByIdDeletedResourceURI)))
            {
                var emailTemplate = emailTemplateRepository
                    .GetDeletedByID(requestedResource.GetResource<EmailTemplateByIdDeletedResourceURI>().GetLongUriVariableValue("ID"));
                if (emailTemplate != null && emailTemplate.Deleted)
                {
                    return new ExtendedResRep(new EmailTemplateResource(requestedResource.GetResource<EmailTemplateByIdDeletedResourceURI>()));
                }
                else
                {
                    var emailTemplateResource = new EmailTemplateResource();
                    return new ExtendedResRep(emailTemplateResource)
                    {
                        Errors = new[] { ResourceNotFoundLabels.EmailTemplateNotFoundOrUnDeleted.ToString() }
                    };
                }

            }
            else if (requestedResource.IsResourceType(typeof(EmailTemplateResourceURI)))
            {
                return new ExtendedResRep(new EmailTemplateResource());
            }
            else
                throw new System.ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
        }
    }
}
