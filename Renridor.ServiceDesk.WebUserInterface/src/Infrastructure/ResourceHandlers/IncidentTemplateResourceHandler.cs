/*
 * Serves incident template requests for three URI shapes: the template collection, one template by
 * ID, and deleted templates by ID. Each handler resolves its collaborators from the IoC container
 * on every call and reads the current URI from RequestedResource. Problems are reported by
 * returning an ExtendedResRep with an Errors array rather than by throwing. POST creates and
 * validates a template inside a transaction. PUT either updates one template or restores a list of
 * deleted ones. DELETE refuses any ID still used by an email account before delegating to
 * DefaultDeleteHandler, and GET dispatches on the URI type in GetResourceBase.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.HelpDesk;
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// GetResourceBase and PutHandler branch on exactly these URI types. A URI type that reaches
    /// GetResourceBase without a matching branch makes it throw ApplicationException.
    /// </summary>
    [ResourceHandler(
        typeof(IncidentTemplateResourceURI),
        typeof(IncidentTemplateByIdResourceURI),
        typeof(IncidentTemplateByIdDeletedResourceURI)
    )]
    [Component]
    public class IncidentTemplateResourceHandler : ResourceHandlerBase
    {
        public override object GetEmptyResource() 
        {
            return new IncidentTemplateResource();
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            return GetResourceBase();
        }

        [ResourcePostHandler]
        public object PostHandler(IncidentTemplateResource data)
        {
            // This is declared outside the transaction scope so the new ID is still available
            // after the transaction has been disposed.
            long idOfNewCreateEntity;

            IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            using (ITransaction transaction = unitOfWork.BeginTransaction())
            {
                IEntityFactory entityFactory = IoC.Container.Resolve<IEntityFactory>();
                // The entity is created empty and then filled from the posted representation, so
                // validation sees the client's values.
                IncidentTemplate incidentTemplate = entityFactory.CreateEntity<IncidentTemplate>();
                data.CopyTo(incidentTemplate);

                // Validation runs before Add. An invalid template returns from inside the using
                // block without Commit, so nothing is added, and the posted data is echoed back
                // with the error message.
                ValidationResult validationResult = incidentTemplate.ValidateForCheckin();
                //JavaScript<->Server Strings, localized or string value, no string before this point
                if (!validationResult.IsValid)
                    return new ExtendedResRep(data)
                    {
                        Errors = new string[] { new ValidationStringifier(validationResult).Message }
                    };

                IDataRepository repository = IoC.Container.Resolve<IDataRepository>();
                repository.Add(incidentTemplate);
                transaction.Commit();
                // The ID is read only after Add and Commit have both run.
                idOfNewCreateEntity = incidentTemplate.ID;
            }

            // The reply is a 201 with a fresh representation built from the new template's by-ID
            // URI, not the posted data.
            SetStatusCode(HttpStatusCode.Created);
            return new ExtendedResRep(new IncidentTemplateResource(new IncidentTemplateByIdResourceURI(idOfNewCreateEntity)));
        }

        [ResourcePutHandler]
        public object PutHandler(IncidentTemplateResource data)
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            IncidentTemplateRepository incidentTemplateRepository = IoC.Container.Resolve<IncidentTemplateRepository>();
            IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();

            // A deleted-by-ID URI means restore. The ID variable may hold several IDs separated by
            // semicolons, for example "5;7" gives [5, 7].
            if (requestedResource.IsResourceType(typeof(IncidentTemplateByIdDeletedResourceURI)))
            {
                long[] ids = requestedResource.GetResource<IncidentTemplateByIdDeletedResourceURI>().GetUriVariableValueArray("ID");
                // Every ID is checked before any change is made, so a single unknown ID aborts the
                // whole request with no template restored.
                foreach (long id in ids)
                {
                    if (incidentTemplateRepository.GetByID(id) == null)
                    {
                        return new ExtendedResRep(new IncidentTemplateResource())
                        {
                            Errors = new String[] { ResourceNotFoundLabels.IncidentTemplateNotFoundOrUnDeleted.ToString() }
                        };
                    }
                }
                // Each template is restored in its own transaction. A failure partway through
                // leaves the templates before it already committed.
                foreach (long id in ids)
                {
                    IncidentTemplate original = incidentTemplateRepository.GetByID(id);
                    IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                    using (ITransaction transaction = unitOfWork.BeginTransaction())
                    {
                        original.Deleted = false;
                        // Add is also used here to persist the change to an entity that already
                        // exists.
                        dataRepository.Add(original);
                        transaction.Commit();
                    }
                }
            }
            else if (requestedResource.IsResourceType(typeof(IncidentTemplateByIdResourceURI)))
            {
                // The update branch handles exactly one ID, parsed as a single long.
                long id = requestedResource.GetResource<IncidentTemplateByIdResourceURI>().GetLongUriVariableValue("ID");

                IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                using (ITransaction transaction = unitOfWork.BeginTransaction())
                {
                    IncidentTemplate incidentTemplate = incidentTemplateRepository.GetByID(id);
                    if (incidentTemplate == null)
                    {
                        return new ExtendedResRep(new IncidentTemplateResource())
                        {
                            Errors = new String[] { ResourceNotFoundLabels.IncidentTemplateNotFoundOrDeleted.ToString() }
                        };
                    }
                    // Posted fields are copied onto the loaded entity inside the open transaction,
                    // so the change is only saved if validation passes and Commit is reached.
                    data.CopyTo(incidentTemplate);

                    ValidationResult validationResult = incidentTemplate.ValidateForCheckin();
                    if (!validationResult.IsValid)
                    {
                        // Unlike POST, this error reply carries no resource, only the message.
                        return new ExtendedResRep()
                        {
                            Errors = new string[] { new ValidationStringifier(validationResult).Message }
                        };
                    }

                    dataRepository.Add(incidentTemplate);
                    transaction.Commit();
                }

                SetStatusCode(HttpStatusCode.OK);
            }
            // Both branches return null on success. Only the update branch sets 200 explicitly. A
            // URI of neither type does nothing and also returns null.
            return null;
        }

        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            long[] ids = requestedResource.GetResource<IncidentTemplateByIdResourceURI>().GetUriVariableValueArray("ID");
            EmailAccountRepository emailAccounts = IoC.Container.Resolve<EmailAccountRepository>();

            // Every requested ID is compared with every email account, so the work grows as IDs
            // times accounts.
            foreach (long id in ids)
            {
                foreach (EmailAccount emailAccount in emailAccounts.GetAll())
                {
                    // One matching account blocks the whole request, and no ID in the list is
                    // deleted.
                    if (emailAccount.IncidentTemplate.ID == id)
                    {
                        return new ExtendedResRep()
                        {
                            Errors = new string[] { new ValidationStringifier(IncidentTemplateValidationLabels.IncidentTemplateIsUsed.ToString()).Message }
                        };
                    }
                }
            }
            return DefaultDeleteHandler<IncidentTemplate>(requestedResource.GetResource<IncidentTemplateByIdResourceURI>().GetUriVariableValueArray("ID"));
        }

        /// <summary>
        /// Picks the representation to build from the concrete URI type. Active and deleted lookups
        /// are kept apart by the Deleted flag, each with its own not-found label.
        /// </summary>
        private static ExtendedResRep GetResourceBase()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            if (requestedResource.IsResourceType(typeof(IncidentTemplateByIdResourceURI)))
            {
                IncidentTemplateByIdResourceURI incidentTemplateByID = requestedResource.GetResource<IncidentTemplateByIdResourceURI>();
                IncidentTemplateRepository incidentTemplates = IoC.Container.Resolve<IncidentTemplateRepository>();

                IncidentTemplate original = incidentTemplates.GetByID(
                    incidentTemplateByID.GetLongUriVariableValue("ID"));

                // A template that exists but is deleted is reported as not found here; it is
                // served only through the deleted URI.
                if (original != null && !original.Deleted)
                {
                    return new ExtendedResRep(new IncidentTemplateResource(incidentTemplateByID));
                }
                IncidentTemplateResource incidentTemplateResource = new IncidentTemplateResource();
                return new ExtendedResRep(incidentTemplateResource)
                {
                    Errors = new String[] { ResourceNotFoundLabels.IncidentTemplateNotFoundOrDeleted.ToString() }
                };
            }
            else if (requestedResource.IsResourceType(typeof(IncidentTemplateByIdDeletedResourceURI)))
            {
                IncidentTemplateByIdDeletedResourceURI incidentTemplateByIdDeleted = requestedResource.GetResource<IncidentTemplateByIdDeletedResourceURI>();
                IncidentTemplateRepository incidentTemplates = IoC.Container.Resolve<IncidentTemplateRepository>();
                IncidentTemplate original = incidentTemplates.GetByID(
                    incidentTemplateByIdDeleted.GetLongUriVariableValue("ID"));

                // The reverse rule applies here: only templates flagged Deleted are served, and
                // active ones get the NotFoundOrUnDeleted error.
                if (original != null && original.Deleted == true)
                {
                    return new ExtendedResRep(new IncidentTemplateResource(incidentTemplateByIdDeleted));
                }
                else
                {
                    IncidentTemplateResource incidentTemplateResource = new IncidentTemplateResource();
                    return new ExtendedResRep(incidentTemplateResource)
                    {
                        Errors = new String[] { ResourceNotFoundLabels.IncidentTemplateNotFoundOrUnDeleted.ToString() }
                    };
                }
            }
            else if (requestedResource.IsResourceType(typeof(IncidentTemplateResourceURI)))
            {
                IncidentTemplateResourceURI incidentTemplateResourceURI = requestedResource.GetResource<IncidentTemplateResourceURI>();
                return new ExtendedResRep(new IncidentTemplateResource(incidentTemplateResourceURI));
            }
            // Reached only when the URI matches none of the three types above.
            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource.ToString());
        
        }

    }
}
