/*
 * Serves single work order templates over the resource API, with one handler method for each HTTP
 * verb, all of them reading the current request from a RequestedResource resolved from the
 * container on every call. GET picks one of three URI kinds: the plain template resource, an
 * active template by ID, or a deleted template by ID. The two by-ID kinds use the entity's Deleted
 * flag to decide whether it counts as found. POST and PUT run the same checks in the same order:
 * the deadline string first, then CopyTo, then ValidateForCheckin, then Add and Commit. PUT on the
 * deleted-by-ID URI restores templates instead of updating one, and DELETE hands its ID array to
 * the base class's default delete.
 */
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(new[] { typeof(WorkOrderTemplateResourceURI), typeof(WorkOrderTemplateByIdResourceURI), typeof(WorkOrderTemplateByIdDeletedResourceURI) })]
    public class WorkOrderTemplateResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            if (requestedResource.IsResourceType(typeof(WorkOrderTemplateResourceURI)))
            {
                // The plain template URI is wrapped straight away without any repository lookup.
                return new ExtendedResRep(
                    new WorkOrderTemplateResource(
                        requestedResource.GetResource<WorkOrderTemplateResourceURI>()));
            }
            if (requestedResource.IsResourceType(typeof(WorkOrderTemplateByIdResourceURI)))
            {
                WorkOrderTemplateRepository asRepository = IoC.Container.Resolve<WorkOrderTemplateRepository>();
                // Reads the single long "ID" variable from the URI and loads the entity, which may
                // be null.
                WorkOrderTemplate entity = asRepository.GetByID(requestedResource.GetResource<WorkOrderTemplateByIdResourceURI>().GetLongUriVariableValue("ID"));
                // Only a template that exists and is not flagged Deleted is served on this URI.
                if(entity!=null && !entity.Deleted)
                {
                    return new ExtendedResRep(
                        new WorkOrderTemplateResource(
                            requestedResource.GetResource<WorkOrderTemplateByIdResourceURI>()));                    
                }
                // Not found and soft-deleted are both answered in the same way: an empty
                // representation carrying an error label, not an exception.
                var res = new WorkOrderTemplateResource() ;
                return new ExtendedResRep(res) { Errors = new[] { ResourceNotFoundLabels.WorkOrderTemplateNotFoundOrDeleted.ToString() } };                
            }
            if(requestedResource.IsResourceType(typeof(WorkOrderTemplateByIdDeletedResourceURI)))
            {
                WorkOrderTemplateRepository asRepository = IoC.Container.Resolve<WorkOrderTemplateRepository>();
                WorkOrderTemplate entity = asRepository.GetByID(requestedResource.GetResource<WorkOrderTemplateByIdDeletedResourceURI>().GetLongUriVariableValue("ID"));
                // This is the mirror of the active case: only an existing template with Deleted
                // set is served on the deleted URI.
                if(entity!=null && entity.Deleted)
                {
                    return new ExtendedResRep(
                        new WorkOrderTemplateResource(
                            requestedResource.GetResource<WorkOrderTemplateByIdDeletedResourceURI>()));                    
                }
                var res = new WorkOrderTemplateResource() ;
                return new ExtendedResRep(res) { Errors = new[] { ResourceNotFoundLabels.WorkOrderTemplateNotFoundOrUnDeleted.ToString() } };                
            }
            // Any resource type that none of the three branches matches ends here with an
            // exception naming the requested resource.
            throw new System.ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
        }
        
        public override object GetEmptyResource()
        {
            return new WorkOrderTemplateResource();
        }
        
        [ResourcePostHandler]
        public object PostHandler(WorkOrderTemplateResource data)
        {
            long templateId;
            IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();

            using (ITransaction transaction = unitOfWork.BeginTransaction())
            {
                var factory = IoC.Container.Resolve<IEntityFactory>();

                WorkOrderTemplate template = factory.CreateEntity<WorkOrderTemplate>();

      
                // The deadline string is checked before CopyTo, so an unparseable date never
                // reaches the entity, and the deadline's own value is used as the violation
                // argument.
                var dateConstraint =
                    new DateTimeStringValidConstraint(() => data.Deadline.Value,
                                                      new ConstraintViolation(
                                                          CommonValidationLabels.DateIsNotValid,
                                                          data.Deadline.Value));

                ConstraintViolation violation = dateConstraint.GetViolation();
                if (violation != ConstraintViolation.NotViolated)
                {
                    // This return leaves the using block without calling Commit or Add.
                    return new ExtendedResRep(new WorkOrderResource())
                    {
                        Errors = new ValidationStringifier(violation).ToStringArray()
                    };
                }

                // The posted fields are copied onto the freshly created entity, so the
                // entity-level validation below sees the request's values.
                data.CopyTo(template);


                // When check-in validation fails, the posted data goes back unchanged together
                // with a single combined message.
                ValidationResult validation = template.ValidateForCheckin();
                if (!validation.IsValid)
                {
                    return new ExtendedResRep(data)
                    {
                        Errors = new[] { new ValidationStringifier(validation).Message }
                    };
                }

                var repository = IoC.Container.Resolve<IDataRepository>();
                repository.Add(template);

                transaction.Commit();
                // The new ID is copied out of the transaction scope so that the response can be
                // built after the transaction has been disposed.
                templateId = template.ID;
            }
            
            // The 201 status is set only on this success path; every early return above keeps the
            // default status.
            SetStatusCode(System.Net.HttpStatusCode.Created);
            // The response points at the by-ID URI of the new template rather than echoing the
            // posted data.
            return new ExtendedResRep(new WorkOrderTemplateResource(
                        new WorkOrderTemplateByIdResourceURI(templateId)
                ));


        }
        
        [ResourcePutHandler]
        public object PutHandler(WorkOrderTemplateResource data)
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            var repo = IoC.Container.Resolve<WorkOrderTemplateRepository>();
            var repository = IoC.Container.Resolve<IDataRepository>();


            // On the deleted-by-ID URI, PUT undeletes templates; the URI may carry several IDs in
            // one array.
            if (requestedResource.IsResourceType(typeof(WorkOrderTemplateByIdDeletedResourceURI)))
            {
                long[] ids = requestedResource.GetResource<WorkOrderTemplateByIdDeletedResourceURI>().
                       GetUriVariableValueArray("ID");
                foreach (long id in ids)
                {
                    // GetByID returns null for an unknown id, which is answered as not found
                    // before any id is restored.
                    if (repo.GetByID(id) == null)
                    {
                        return new ExtendedResRep(new WorkOrderTemplateResource()) { Errors = new[] { ResourceNotFoundLabels.WorkOrderTemplateNotFoundOrUnDeleted.ToString() } };
                    }
                }
                // Every ID was checked in the loop above, so each entity loaded here is non-null;
                // each one is restored and committed in its own transaction, one after another.
                foreach (long id in ids)
                {
                    WorkOrderTemplate entity = repo.GetByID(id);
                    IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                    using (ITransaction transaction = unitOfWork.BeginTransaction())
                    {
                        // Clearing Deleted and adding the entity back is all that a restore does;
                        // the request body is not copied.
                        entity.Deleted = false;
                        repository.Add(entity);
                        transaction.Commit();
                    }
                }
            }
            else if (requestedResource.IsResourceType(typeof(WorkOrderTemplateByIdResourceURI)))
            {
                long id = requestedResource.GetResource<WorkOrderTemplateByIdResourceURI>().GetLongUriVariableValue("ID");
                IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                using (ITransaction transaction = unitOfWork.BeginTransaction())
                {
                    // The entity is loaded inside the transaction that will commit the update.
                    WorkOrderTemplate entity = repo.GetByID(id);
                    if (entity == null)
                    {
                        return new ExtendedResRep(new WorkOrderTemplateResource()) { Errors = new[] { ResourceNotFoundLabels.WorkOrderTemplateNotFoundOrDeleted.ToString() } };
                    }

                    var dateConstraint =
                        new DateTimeStringValidConstraint(() => data.Deadline.Value,
                                                          new ConstraintViolation(
                                                              CommonValidationLabels.DateIsNotValid,
                                                              data.Deadline.Value));

                    ConstraintViolation violation = dateConstraint.GetViolation();
                    if (violation != ConstraintViolation.NotViolated)
                    {
                        return new ExtendedResRep(new WorkOrderResource())
                        {
                            Errors = new ValidationStringifier(violation).ToStringArray()
                        };
                    }

                    // The incoming fields are copied onto the loaded entity before validation, so
                    // ValidateForCheckin judges the merged state.
                    data.CopyTo(entity);
                    ValidationResult validation = entity.ValidateForCheckin();
                    if (!validation.IsValid)
                    {
                        return new ExtendedResRep()
                        {
                            Errors = new[] { new ValidationStringifier(validation).Message }
                        };
                    }

                    // The update is saved only after both the deadline check and the check-in
                    // validation have passed.
                    repository.Add(entity);
                    transaction.Commit();
                }
            }

            // A successful PUT of either kind returns null, and so does a URI that matches neither
            // branch.
            return null;

        }
        
        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            // DELETE always reads the ID array through the by-ID URI type and leaves the soft or
            // hard delete to DefaultDeleteHandler.
            return DefaultDeleteHandler<WorkOrderTemplate>(requestedResource.GetResource<WorkOrderTemplateByIdResourceURI>().GetUriVariableValueArray("ID"));
        }

    }
}
