/*
 * Serves contact templates at three addresses: the template collection, one live template by ID,
 * and one deleted template by ID. GET reads the routed address from the container and compares the
 * stored template's Deleted flag with the address kind before it builds a representation. POST
 * builds, validates and adds a new template inside a unit-of-work transaction, then answers 201
 * with the new address. PUT either clears the Deleted flag on a set of IDs or overwrites one
 * template, and DELETE refuses while an email account references a requested template. Lookup and
 * validation failures come back as an Errors array on the representation; only an unrecognised
 * address kind throws.
 */
using System;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component()]
    [ResourceHandler(
        typeof(ContactTemplateResourceURI)
        , typeof(ContactTemplateByIdResourceURI)
        , typeof(ContactTemplateByIdDeletedResourceURI))]
    public class ContactTemplateResourceHandler : ResourceHandlerBase
    {
        /// <summary>
        /// Each call returns a fresh, unfilled template representation with no ID bound to it.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new ContactTemplateResource();
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            var contactTemplate = IoC.Container.Resolve<RequestedResource>();
            // For the live-by-ID address the template must exist and must not be flagged Deleted,
            // so a deleted template reads as not found here and is reachable only through the
            // deleted address.
            if (contactTemplate.IsResourceType(typeof(ContactTemplateByIdResourceURI)))
            {
                var contactTemplateByIdResourceUri = contactTemplate.GetResource<ContactTemplateByIdResourceURI>();

                var contactTemplateRepository = IoC.Container.Resolve<ContactTemplateRepository>();
                var item = contactTemplateRepository.GetByID(contactTemplateByIdResourceUri.GetLongUriVariableValue("ID"));
                if (item != null && !item.Deleted)
                {
                    // The representation is built from the URI, not from the loaded item; the
                    // repository lookup only decides whether the template counts as found.
                    return new ExtendedResRep(new ContactTemplateResource(contactTemplateByIdResourceUri));
                }

                // A missing template still gets a body of the usual shape: an empty representation
                // that carries the not-found label in Errors.
                var contactTemplateResource = new ContactTemplateResource();
                return new ExtendedResRep(contactTemplateResource) {Errors = new[] {ResourceNotFoundLabels.ContactTemplateNotFoundOrDeleted.ToString()}};
            }

            // This branch mirrors the one above with the Deleted test inverted, so only templates
            // flagged Deleted are served.
            if (contactTemplate.IsResourceType(typeof (ContactTemplateByIdDeletedResourceURI)))
            {
                var contactTemplateByIdResourceUri = contactTemplate.GetResource<ContactTemplateByIdDeletedResourceURI>();

                var contactTemplateRepository = IoC.Container.Resolve<ContactTemplateRepository>();
                var item = contactTemplateRepository.GetByID(contactTemplateByIdResourceUri.GetLongUriVariableValue("ID"));
                if (item != null && item.Deleted)
                {
                    return new ExtendedResRep(new ContactTemplateResource(contactTemplateByIdResourceUri));
                }

                var contactTemplateResource = new ContactTemplateResource();
                return new ExtendedResRep(contactTemplateResource) {Errors = new[] {ResourceNotFoundLabels.ContactTemplateNotFoundOrUnDeleted.ToString()}};
            }

            // The collection address needs no lookup and cannot fail.
            if (contactTemplate.IsResourceType(typeof(ContactTemplateResourceURI)))
            {
                return new ExtendedResRep(new ContactTemplateResource());
            }

            // Reached only when the routed address is none of the three kinds this handler is
            // registered for.
            throw new ApplicationException("Cannot find proper initializer for resource: " + contactTemplate.Resource);
        }

        [ResourcePostHandler]
        public object PostHandler(ContactTemplateResource data)
        {
            // Declared outside the using block so the ID can still be used after the transaction
            // scope is disposed.
            long newId;

            var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            using (var transaction = unitOfWork.BeginTransaction())
            {
                var entityFactory = IoC.Container.Resolve<IEntityFactory>();

                var contactTemplate = entityFactory.CreateEntity<ContactTemplate>();
                // The posted fields are copied onto a factory-made entity, and validation runs on
                // that entity rather than on the raw data.
                data.CopyTo(contactTemplate);

                // check new contact template
                var res = contactTemplate.ValidateForCheckin();
                // Add has not run yet, so this early return leaves the scope without a Commit and
                // nothing to persist; the posted data is echoed back together with the validation
                // message.
                if (!res.IsValid)
                {
                    return new ExtendedResRep(data)
                               {
                                   Errors = new[] {new ValidationStringifier(res).Message}
                               };
                }

                var dataRepository = IoC.Container.Resolve<IDataRepository>();
                dataRepository.Add(contactTemplate);

                transaction.Commit();

                // The ID is read after Commit so the new address uses the value the entity holds
                // once it has been added and committed.
                newId = contactTemplate.ID;
            }

            // set the response status code to (201) Created
            SetStatusCode(HttpStatusCode.Created);
            return new ExtendedResRep(new ContactTemplateResource(new ContactTemplateByIdResourceURI(newId)));
        }

        [ResourcePutHandler]
        public object PutHandler(ContactTemplateResource data)
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();

            // do we need to restore a deleted or modify a contact template?
            var contactTemplateRepository = IoC.Container.Resolve<ContactTemplateRepository>();
            var dataRepository = IoC.Container.Resolve<IDataRepository>();
            if (requestedResource.IsResourceType(typeof(ContactTemplateByIdDeletedResourceURI)))
            {
                var undeleteResource = requestedResource.GetResource<ContactTemplateByIdDeletedResourceURI>();
                var contactTemplateIds = undeleteResource.GetUriVariableValueArray("ID"); // "ID" is always an array
                // Every ID is checked before any template is changed, so one unknown ID rejects
                // the whole batch and leaves the others untouched.
                foreach (var id in contactTemplateIds)
                {
                    if (contactTemplateRepository.GetByID(id) == null)
                    {
                        return new ExtendedResRep
                               {
                                   Errors = new[] {ResourceNotFoundLabels.ContactTemplateNotFoundOrUnDeleted.ToString()}
                               };
                    }
                }
                // Each template is restored in its own transaction, so if a later restore throws,
                // the earlier ones stay committed.
                foreach (var id in contactTemplateIds)
                {
                    var item = contactTemplateRepository.GetByID(id);
                    var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                    using (var transaction = unitOfWork.BeginTransaction())
                    {
                        // The restore is saved by clearing Deleted and passing the existing entity
                        // to Add again; the modify branch saves its changes the same way.
                        item.Deleted = false;
                        dataRepository.Add(item);

                        transaction.Commit();
                    }
                }
            }
            else if (requestedResource.IsResourceType(typeof(ContactTemplateByIdResourceURI)))
            {
                var requestedIdResource = requestedResource.GetResource<ContactTemplateByIdResourceURI>();
                var id = requestedIdResource.GetLongUriVariableValue("ID");

                // modify the contact template
                var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                using (var transaction = unitOfWork.BeginTransaction())
                {
                    var item = contactTemplateRepository.GetByID(id);
                    if (item == null)
                    {
                        return new ExtendedResRep
                               {
                                   Errors = new[] {ResourceNotFoundLabels.ContactTemplateNotFoundOrDeleted.ToString()}
                               };
                    }
                    // The posted fields overwrite the loaded entity before validation, and an
                    // invalid result returns without Commit.
                    data.CopyTo(item);

                    var res = item.ValidateForCheckin();
                    if (!res.IsValid)
                    {
                        return new ExtendedResRep
                               {
                                   Errors = new[] {new ValidationStringifier(res).Message}
                               };
                    }

                    dataRepository.Add(item);

                    transaction.Commit();
                }
                // Only the modify branch sets 200 explicitly; the restore branch leaves the status
                // code as it was.
                SetStatusCode(HttpStatusCode.OK);
            }

            return null;
        }

        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            // ID is read as an array, so one request can delete several templates at once.
            var ids = requestedResource.GetResource<ContactTemplateByIdResourceURI>().GetUriVariableValueArray("ID");

            // check for usage
            var emailAccountRepository = IoC.Container.Resolve<HelpDesk.Emails.EmailAccountRepository>();
            foreach (var id in ids)
            {
                // The first email account that references any requested ID stops the whole request
                // with the in-use message, before anything is deleted.
                foreach (var item in emailAccountRepository.GetByContactTemplateID(id))
                {
                    var emailAccount = (HelpDesk.Emails.EmailAccount)item;
                    var res = new ExtendedResRep
                                  {
                                      Errors = new[] {new ValidationStringifier(ContactTemplateValidationLabels.ContactTemplateIsUsed.ToString()).Message}
                                  };
                    return res;
                }
            }

            // Reached only when no requested template is referenced by an email account.
            return DefaultDeleteHandler<ContactTemplate>(ids);
        }
    }
}
