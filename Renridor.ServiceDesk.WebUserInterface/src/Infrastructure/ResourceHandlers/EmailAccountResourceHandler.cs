/*
 * Serves create, read, update, restore and delete for email accounts across three URI kinds: the
 * collection, an account by ID, and a deleted account by ID. GET builds a representation according
 * to which URI matched. POST and PUT copy the incoming resource onto an entity, run its check-in
 * validation and save only when it passes; failures come back as an ExtendedResRep whose Errors
 * carry the message, not as exceptions. PUT on the deleted-account URI restores accounts by
 * clearing their Deleted flag. DELETE refuses any ID that matches the default email account and
 * hands the rest to the shared delete logic.
 */
using System;
using System.Net;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// The email account resource handler.
    /// </summary>
    [ResourceHandler(typeof(EmailAccountResourceURI), typeof(EmailAccountByIdResourceURI), typeof(EmailAccountByIdDeletedResourceURI))]
    [Component]
    public class EmailAccountResourceHandler : ResourceHandlerBase
    {
        /// <summary>
        /// The get empty resource.
        /// </summary>
        /// <returns>
        /// The empty resource.
        /// </returns>
        public override object GetEmptyResource()
        {
            return new EmailAccountResource();
        }

        #region Response methods

        /// <summary>
        /// The response methods.
        /// </summary>                              
        [ResourceGetHandler]
        public object GetHandler()
        {
            return GetResourceBase();
        }    
    
        [ResourcePostHandler]
        public object PostHandler(EmailAccountResource data)
        {
            // The id is captured inside the transaction so the Created response can be built after
            // the transaction has been disposed.
            long id;
            IUnitOfWork uow = IoC.Container.Resolve<IUnitOfWork>();
            using (ITransaction tran = uow.BeginTransaction())
            {
                var entityFactory = IoC.Container.Resolve<IEntityFactory>();
                var entity = entityFactory.CreateEntity<EmailAccount>();
                data.CopyTo(entity);
                // Validation runs after the copy, so it sees the submitted values. On failure the
                // method returns before Add and Commit, and disposing the transaction leaves
                // nothing stored.
                var validation = entity.ValidateForCheckin();
                if (!validation.IsValid)
                {
                    // The submitted data is sent back together with the validation message.
                    return new ExtendedResRep(data) { Errors = new[] { new ValidationStringifier(validation).Message } };
                }
                else
                {
                    var dataRepository = IoC.Container.Resolve<IDataRepository>();
                    dataRepository.Add(entity);
                    tran.Commit();
                    id = entity.ID;
                }
            }
            // Reached only after a successful commit; the returned resource points at the by-ID
            // URI built from the new entity's ID.
            SetStatusCode(HttpStatusCode.Created);
            return new ExtendedResRep(new EmailAccountResource(new EmailAccountByIdResourceURI(id)));
        }
   
        [ResourcePutHandler]
        public object PutHandler(EmailAccountResource data)
        {
            RequestedResource reqResource = IoC.Container.Resolve<RequestedResource>();
            EmailAccountRepository rep = IoC.Container.Resolve<EmailAccountRepository>();
            IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();

            if (reqResource.IsResourceType(typeof(EmailAccountByIdResourceURI)))
            {
                // Updating an existing account: it is loaded, overwritten from the request and
                // validated inside one transaction. An unknown ID or a failed validation returns
                // an error without a commit.
                long emailAccountId = reqResource.GetResource<EmailAccountByIdResourceURI>().GetLongUriVariableValue("ID");

                IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                using (ITransaction transaction = unitOfWork.BeginTransaction())
                {
                    EmailAccount emailAccount = rep.GetByID(emailAccountId);
                    if (emailAccount == null)
                    {
                        return new ExtendedResRep(new EmailAccountResource()) { Errors = new[] { ResourceNotFoundLabels.EmailAccountNotFoundOrDeleted.ToString() } };
                    }
                    data.CopyTo(emailAccount);
                    var validation = emailAccount.ValidateForCheckin();
                    if (!validation.IsValid)
                    {
                        return new ExtendedResRep() { Errors = new[] { new ValidationStringifier(validation).Message } };
                    }                    
                    // Add is called on the already loaded entity to save the changed values.
                    dataRepository.Add(emailAccount);
                    transaction.Commit();
                }
            }
            else if (reqResource.IsResourceType(typeof(EmailAccountByIdDeletedResourceURI)))
            {
                // The deleted-account URI can name several IDs. All of them are checked first, so
                // a single unknown ID stops the request before any account is restored.
                var idArray = reqResource.GetResource<EmailAccountByIdDeletedResourceURI>().GetUriVariableValueArray("ID");
                foreach (long id in idArray)
                {
                    if (rep.GetByID(id) == null)
                    {
                        return new ExtendedResRep(new EmailAccountResource()) { Errors = new[] { ResourceNotFoundLabels.EmailAccountNotFoundOrUnDeleted.ToString() } };
                    }
                }
                foreach (long id in idArray)
                {
                    var emailAccount = rep.GetByID(id);
                    // Each restore commits in its own transaction, so accounts restored earlier
                    // stay restored if a later one fails.
                    using (ITransaction tran = IoC.Container.Resolve<IUnitOfWork>().BeginTransaction())
                    {
                        emailAccount.Deleted = false;
                        dataRepository.Add(emailAccount);
                        tran.Commit();
                    }
                }
            }

            // A successful update or restore returns null, and so does a PUT on the collection
            // URI.
            return null;
        }

        [ResourceDeleteHandler]
        public object DeleteHandler()
        {         
            RequestedResource reqResource = IoC.Container.Resolve<RequestedResource>();
            // The default account is looked up once and compared with each requested ID. One match
            // rejects the whole request, so none of the listed accounts are deleted; for example,
            // deleting IDs 3 and 7 when 7 is the default deletes neither.
            var defaultAccount = IoC.Container.Resolve<EmailAccountRepository>().GetDefaultEmailAccount();
            var ids = reqResource.GetResource<EmailAccountByIdResourceURI>().GetUriVariableValueArray("ID");
            foreach (long id in ids)
            {
                if (defaultAccount.ID == id)
                {
                    return new ExtendedResRep()
                    {
                        Errors = new[] { new ValidationStringifier(EmailValidationLabels.DefaultEmailAccountCannotBeDeleted.ToString()).Message }
                    };
                }
            }

            return DefaultDeleteHandler<EmailAccount>(ids);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Chooses the representation by URI type in a fixed order. An ID that is unknown, or whose
        /// Deleted flag disagrees with the URI kind, gives an empty resource plus a not-found error
        /// rather than an exception. A URI of any other type throws ApplicationException.
        /// </summary>
        private static ExtendedResRep GetResourceBase()
        {
            RequestedResource reqResource = IoC.Container.Resolve<RequestedResource>();
            EmailAccountRepository rep = IoC.Container.Resolve<EmailAccountRepository>();
            if (reqResource.IsResourceType(typeof(EmailAccountByIdResourceURI)))
            {
                var emailAccount = rep.GetByID(reqResource.GetResource<EmailAccountByIdResourceURI>().GetLongUriVariableValue("ID"));
                if (emailAccount != null && !emailAccount.Deleted)
                    return new ExtendedResRep(new EmailAccountResource(reqResource.GetResource<EmailAccountByIdResourceURI>()));
                else
                {
                    EmailAccountResource resource = new EmailAccountResource();
                    return new ExtendedResRep(resource) { Errors = new[] { ResourceNotFoundLabels.EmailAccountNotFoundOrDeleted.ToString() } };
                }
            }
            if (reqResource.IsResourceType(typeof(EmailAccountByIdDeletedResourceURI)))
            {
                var emailAccount = rep.GetDeletedByID(reqResource.GetResource<EmailAccountByIdDeletedResourceURI>().GetLongUriVariableValue("ID"));
                if (emailAccount != null && emailAccount.Deleted)
                    return new ExtendedResRep(new EmailAccountResource(reqResource.GetResource<EmailAccountByIdDeletedResourceURI>()));
                else
                {
                    EmailAccountResource resource = new EmailAccountResource();
                    return new ExtendedResRep(resource) { Errors = new[] { ResourceNotFoundLabels.EmailAccountNotFoundOrUnDeleted.ToString() } };
                }
            }
            if (reqResource.IsResourceType(typeof(EmailAccountResourceURI)))
            {
                return new ExtendedResRep(new EmailAccountResource());                
            }
            throw new ApplicationException("Cannot find proper initializer for resource: " + reqResource.Resource.ToString());
        }
        #endregion
    }
}
