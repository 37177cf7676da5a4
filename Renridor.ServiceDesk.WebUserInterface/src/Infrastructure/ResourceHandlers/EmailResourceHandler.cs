/*
 * Handles the single-email resource in its live and deleted forms. GET looks the email up in
 * EmailRepository and returns either an EmailResource or an empty one carrying a localized
 * not-found error. PUT on the deleted form clears the Deleted flag on one or more emails, and
 * DELETE passes the requested IDs to the base class's default delete. Every handler starts by
 * resolving the current RequestedResource from the IoC container and branches on its URI type.
 * Lookup failures are reported in the ExtendedResRep's Errors array; only GET with an unknown URI
 * type throws.
 */
using System;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Desktops;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// Class contains handling of Email resource and associated actions.
    /// </summary>
    [Component]
    [ResourceHandler(typeof(EmailByIdResourceURI), typeof(EmailByIdDeletedResourceURI))]
    public class EmailResourceHandler : ResourceHandlerBase
    {
        /// <summary>
        /// Gets empty Email.
        /// </summary>
        /// <returns>Empty email resource</returns>
        public override object GetEmptyResource()
        {
            return new EmailResource();
        }

        /// <summary>
        /// Gets handler.
        /// </summary>
        /// <returns>Gets Email according to resource parameters.</returns>
        [ResourceGetHandler]
        public object GetHandler()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            // The repository is resolved before the branch, so both GET forms share one instance.
            var repository = IoC.Container.Resolve<EmailRepository>();

            if (requestedResource.IsResourceType(typeof(EmailByIdResourceURI)))
            {
                EmailByIdResourceURI resourceURI = requestedResource.GetResource<EmailByIdResourceURI>();
                var email = repository.GetByID(resourceURI.GetLongUriVariableValue("ID"));
                // An email that exists but is flagged Deleted is treated like a missing one. For
                // example, if ID 42 is deleted, the live URI yields an empty EmailResource with
                // the EmailNotFoundOrDeleted error instead of an exception.
                if (email == null || email.Deleted)
                {
                    var emailResource = new EmailResource();
                    var errorResource = new ExtendedResRep(emailResource);
                    errorResource.Errors = new string[] { ResourceNotFoundLabels.EmailNotFoundOrDeleted.ToString() };
                    return errorResource;
                }
                else
                {
                    // The resource is built from the URI, not from the fetched entity; the lookup
                    // above only decides between the success and error responses.
                    var emailResource = new EmailResource(resourceURI);
                    return new ExtendedResRep(emailResource);
                }
            }
            else if (requestedResource.IsResourceType(typeof(EmailByIdDeletedResourceURI)))
            {
                EmailByIdDeletedResourceURI resourceURI = requestedResource.GetResource<EmailByIdDeletedResourceURI>();
                var email = repository.GetDeletedByID(resourceURI.GetLongUriVariableValue("ID"));
                // This is the mirror of the live check: success needs the record to exist and to
                // be flagged Deleted. For example, ID 42 present but not deleted yields the
                // EmailNotFoundOrUnDeleted error.
                if (email != null && email.Deleted)
                {
                    EmailResource resource = new EmailResource(resourceURI);
                    return new ExtendedResRep(resource);
                }
                else
                {
                    // GetEmptyResource returns the same empty EmailResource the live branch builds
                    // inline.
                    var errorResource = new ExtendedResRep(GetEmptyResource());
                    errorResource.Errors = new string[] { ResourceNotFoundLabels.EmailNotFoundOrUnDeleted.ToString() };
                    return errorResource;
                }
            }
            else
            {
                throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource.ToString());
            }
        }

        /// <summary>
        /// Puts handler.
        /// Handles undeletion requests, current functionality restricted to undelete.
        /// </summary>
        /// <returns></returns>
        [ResourcePutHandler]
        public object PutHandler()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            var repository = IoC.Container.Resolve<EmailRepository>();

            // Only the deleted-email URI is handled here; any other URI type skips the block and
            // falls through to return null.
            if (requestedResource.IsResourceType(typeof(EmailByIdDeletedResourceURI)))
            {
                EmailByIdDeletedResourceURI resourceURI = requestedResource.GetResource<EmailByIdDeletedResourceURI>();
                // The ID variable can carry several values, so one PUT may undelete a batch.
                long[] ids = resourceURI.GetUriVariableValueArray("ID");
                foreach (long ID in ids)
                {
                    // Every ID is checked before anything is changed, so one unknown ID rejects
                    // the whole batch with no email modified.
                    if (repository.GetByID(ID) == null)
                    {
                        var errorResource = new ExtendedResRep(GetEmptyResource());
                        errorResource.Errors = new string[] { ResourceNotFoundLabels.EmailNotFoundOrUnDeleted.ToString() };
                        return errorResource;
                    }
                }
                foreach (long ID in ids)
                {
                    // The email is fetched with GetByID; every ID was checked above, so it exists.
                    Email email = repository.GetByID(ID);
                    // Each email is updated and committed in its own transaction; if a later ID
                    // fails, emails committed before it stay undeleted.
                    var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                    using (ITransaction tx = unitOfWork.BeginTransaction())
                    {
                        email.Deleted = false;
                        repository.Add(email);
                        tx.Commit();
                    }
                }
            }
            // Null is returned both after a successful undelete and when the URI type was not the
            // deleted form.
            return null;
        }

        /// <summary>
        /// Handles deletion of email.
        /// </summary>
        /// <returns></returns>
        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            // DELETE reads the IDs from the live EmailByIdResourceURI form, which may hold
            // several. It returns whatever ResourceHandlerBase.DefaultDeleteHandler<Email>
            // produces for them.
            EmailByIdResourceURI resourceURI = requestedResource.GetResource<EmailByIdResourceURI>();
            long[] ids = resourceURI.GetUriVariableValueArray("ID");
            return base.DefaultDeleteHandler<Email>(ids);
        }
    }
}
