/*
 * Serves user templates over three URI forms: the collection, a single template by ID, and a
 * deleted template by ID. GET resolves the requested URI type itself and answers a missing
 * template, or one in the wrong Deleted state, with an error label. POST creates and validates a
 * new template in a transaction and returns its by-ID URI with 201 Created. PUT either edits one
 * template from the body or restores a list of deleted ones, each in its own transaction. DELETE
 * passes the ID array to DefaultDeleteHandler.
 */
using System;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(typeof(UserTemplateResourceURI), typeof(UserTemplateByIdResourceURI), typeof(UserTemplateByIdDeletedResourceURI))]
    public class UserTemplateResourceHandler : ResourceHandlerBase
    {
        public override object GetEmptyResource()
        {
            return new UserTemplateResource();
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            // Each by-ID branch loads the template only to check that it exists and what its
            // Deleted state is; the returned representation is built from the URI, not from the
            // entity.
            if (requestedResource.IsResourceType(typeof(UserTemplateByIdResourceURI)))
            {
                var userTemplateRequested = requestedResource.GetResource<UserTemplateByIdResourceURI>();
                var userTemplateRep = IoC.Container.Resolve<UserTemplateRepository>();
                UserTemplate userTemplate = userTemplateRep.GetByID(userTemplateRequested.GetLongUriVariableValue("ID"));
                if (userTemplate == null || userTemplate.Deleted == true)
                {
                    return new ExtendedResRep(new UserTemplateResource()) { Errors = new string[] { ResourceNotFoundLabels.UserTemplateNotFoundOrDeleted.ToString() } };
                }
                return
                    new ExtendedResRep(new UserTemplateResource(userTemplateRequested));
            }

            if (requestedResource.IsResourceType(typeof(UserTemplateByIdDeletedResourceURI)))
            {
                var userTemplateRequested = requestedResource.GetResource<UserTemplateByIdDeletedResourceURI>();
                var userTemplateRep = IoC.Container.Resolve<UserTemplateRepository>();
                // The deleted form also loads through GetByID, so only the Deleted check below
                // tells an active template from a deleted one.
                UserTemplate userTemplate = userTemplateRep.GetByID(userTemplateRequested.GetLongUriVariableValue("ID"));
                if (userTemplate == null || userTemplate.Deleted == false)
                {
                    return new ExtendedResRep(new UserTemplateResource()) { Errors = new string[] { ResourceNotFoundLabels.UserTemplateNotFoundOrUnDeleted.ToString() } };
                }
                return new ExtendedResRep(new UserTemplateResource(userTemplateRequested));
            }

            if (requestedResource.IsResourceType(typeof(UserTemplateResourceURI)))
            {
                return new ExtendedResRep(new UserTemplateResource());
            }

            // A requested URI type that matches none of the three forms throws an
            // ApplicationException.
            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);

        }

        [ResourcePostHandler]
        public object PostHandler(UserTemplateResource data)
        {
            // ID lives outside the using block so the response URI can be built after the
            // transaction is disposed.
            long ID;

            IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            using (var transaction = unitOfWork.BeginTransaction())
            {
                IEntityFactory factory = IoC.Container.Resolve<IEntityFactory>();
                var userTemplate = factory.CreateEntity<UserTemplate>();
                data.CopyTo(userTemplate);

                ValidationResult valRes = userTemplate.ValidateForCheckin();

                // Returning inside the using block skips Commit; unlike the role handler, a
                // validation failure is not logged here.
                if (!valRes.IsValid)
                {
                    return new ExtendedResRep(data) { Errors = new string[] { new ValidationStringifier(valRes).Message } };
                }

                var repo = IoC.Container.Resolve<IDataRepository>();
                repo.Add(userTemplate);
                transaction.Commit();
                // The new ID is read after Commit and used for the UserTemplateByIdResourceURI in
                // the 201 reply.
                ID = userTemplate.ID;
            }

            SetStatusCode(HttpStatusCode.Created);
            return new ExtendedResRep(new UserTemplateResource(new UserTemplateByIdResourceURI(ID)));

        }

        [ResourcePutHandler]
        public object PutHandler(UserTemplateResource data)
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            var userTemplateRep = IoC.Container.Resolve<UserTemplateRepository>();
            var repo = IoC.Container.Resolve<IDataRepository>();

            // The deleted form is tested first and the by-ID form second; any other URI type, such
            // as the collection URI, falls through to return null with nothing changed.
            if (requestedResource.IsResourceType(typeof(UserTemplateByIdDeletedResourceURI)))
            {
                long[] IDs = requestedResource.GetResource<UserTemplateByIdDeletedResourceURI>().GetUriVariableValueArray("ID");
                // All IDs are checked for existence before any template changes, so one unknown ID
                // leaves every template as it was.
                foreach (long checkedID in IDs)
                {
                    if (userTemplateRep.GetByID(checkedID) == null)
                    {
                        return new ExtendedResRep(new UserTemplateResource()) { Errors = new string[] { ResourceNotFoundLabels.UserTemplateNotFoundOrUnDeleted.ToString() } };
                    }
                }
                foreach (long ID in IDs)
                {
                    // Every ID was checked above, so each template exists when Deleted is set.
                    var userTemplate = userTemplateRep.GetByID(ID);
                    var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                    // Each restore has its own transaction and commit, so a failure partway
                    // through keeps the earlier restores.
                    using (var transaction = unitOfWork.BeginTransaction())
                    {
                        userTemplate.Deleted = false;

                        repo.Add(userTemplate);
                        transaction.Commit();
                    }
                }
            }
            else if (requestedResource.IsResourceType(typeof(UserTemplateByIdResourceURI)))
            {
                long userId = requestedResource.GetResource<UserTemplateByIdResourceURI>().GetLongUriVariableValue("ID");
                var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                using (var transaction = unitOfWork.BeginTransaction())
                {
                    var userTemplate = userTemplateRep.GetByID(userId);
                    if (userTemplate == null)
                    {
                        return new ExtendedResRep(new UserTemplateResource()) { Errors = new string[] { ResourceNotFoundLabels.UserTemplateNotFoundOrDeleted.ToString() } };
                    }
                    // Body fields overwrite the loaded template before validation, inside the open
                    // transaction.
                    data.CopyTo(userTemplate);

                    ValidationResult valRes = userTemplate.ValidateForCheckin();
                    if (!valRes.IsValid)
                    {
                        // A validation failure returns only the message with no resource, and
                        // nothing is committed.
                        return new ExtendedResRep() { Errors = new string[] { new ValidationStringifier(valRes).Message } };
                    }

                    repo.Add(userTemplate);
                    transaction.Commit();
                }
                // Only the edit branch sets 200 OK explicitly; the restore branch sets no status
                // code.
                SetStatusCode(HttpStatusCode.OK);
            }

            return null;
        }

        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            // The IDs come from the by-ID URI as an array and go straight to DefaultDeleteHandler,
            // with no existence check or log here.
            return DefaultDeleteHandler<UserTemplate>(requestedResource.GetResource<UserTemplateByIdResourceURI>().GetUriVariableValueArray("ID"));
        }
    }
}
