/*
 * Serves team templates, stored as BusinessUnitTemplate entities in the
 * BusinessUnitTemplateRepository, through a collection URI, a by-ID URI and a by-ID deleted view.
 * GET checks existence and the Deleted flag for the requested view, POST creates and validates a
 * new template, PUT updates one template or restores several deleted ones, and DELETE hands an ID
 * array to the base DefaultDeleteHandler. Writes follow the same order: copy request data onto the
 * entity, validate for check-in, add to IDataRepository, commit. Failed lookups and validations
 * return early with an ExtendedResRep error.
 */
using System.Net;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [ResourceHandler(new[] { typeof(TeamTemplateResourceURI), typeof(TeamTemplateByIdResourceURI), typeof(TeamTemplateByIdDeletedResourceURI) }), Component]
    public class TeamTemplateResourceHandler : ResourceHandlerBase
    {
        public override object GetEmptyResource()
        {
            return new TeamTemplateResource();
        }

        // GET branches on the URI type; a found template is represented from the URI object, and a
        // missing one yields an empty TeamTemplateResource with a not-found error.
        [ResourceGetHandler]
        public object GetHandler()
        { 
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            if (requestedResource.IsResourceType(typeof(TeamTemplateByIdResourceURI)))
            {
                var templateRepository = IoC.Container.Resolve<BusinessUnitTemplateRepository>();
                var businessUnitTemplate = templateRepository
                    .GetByID(requestedResource.GetResource<TeamTemplateByIdResourceURI>().GetLongUriVariableValue("ID"));
                if (businessUnitTemplate != null && !businessUnitTemplate.Deleted)
                {
                    return new ExtendedResRep(new TeamTemplateResource(requestedResource.GetResource<TeamTemplateByIdResourceURI>()));
                }
                else
                {
                    TeamTemplateResource teamTemplateResource = new TeamTemplateResource();
                    return new ExtendedResRep(teamTemplateResource)
                               {
                                   Errors = new[] { ResourceNotFoundLabels.TeamTemplateNotFoundOrDeleted.ToString() }
                               };
                }
            }
            else if (requestedResource.IsResourceType(typeof(TeamTemplateByIdDeletedResourceURI)))
            {
                var templateRepository = IoC.Container.Resolve<BusinessUnitTemplateRepository>();
                var businessUnitTemplate = templateRepository
                    .GetByID(requestedResource.GetResource<TeamTemplateByIdDeletedResourceURI>().GetLongUriVariableValue("ID"));
                // The deleted view reuses GetByID and then requires the Deleted flag to be set, so
                // a live template is reported as not found here.
                if (businessUnitTemplate != null && businessUnitTemplate.Deleted)
                {
                    return new ExtendedResRep(new TeamTemplateResource(requestedResource.GetResource<TeamTemplateByIdDeletedResourceURI>()));
                }
                else
                {
                    return new ExtendedResRep(new TeamTemplateResource())
                               {
                                   Errors = new[] { ResourceNotFoundLabels.AccountTemplateNotFoundOrUnDeleted.ToString() }
                               };
                }

            }
            else if (requestedResource.IsResourceType(typeof(TeamTemplateResourceURI)))
            {
                // The collection URI has no entity to load, so an empty resource is returned.
                return new ExtendedResRep(new TeamTemplateResource());
            }
            else
                throw new System.ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
        }

        // POST always creates a new entity from the factory; on success it sets 201 Created and
        // returns a representation of the new by-ID URI, and on failed validation it echoes the
        // submitted data with the error.
        [ResourcePostHandler]
        public object PostHandler(TeamTemplateResource data)
        {
            // Held outside the using block so the new ID outlives the transaction.
            long id;
            var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            using (var tx = unitOfWork.BeginTransaction())
            {
                var factory = IoC.Container.Resolve<IEntityFactory>();
                var entity = factory.CreateEntity<BusinessUnitTemplate>();
                data.CopyTo(entity);

                ValidationResult result = entity.ValidateForCheckin();
                if (!result.IsValid)
                {
                    return new ExtendedResRep(data) { Errors = new[] { new ValidationStringifier(result).Message } };
                }

                var repository = IoC.Container.Resolve<IDataRepository>();
                repository.Add(entity);
                tx.Commit();
                id = entity.ID;
            }

            SetStatusCode(HttpStatusCode.Created);
            return new ExtendedResRep(new TeamTemplateResource(new TeamTemplateByIdResourceURI(id)));
        }

        // PUT on the by-ID URI edits one template, on the deleted view it restores every listed
        // ID, and on the collection URI nothing runs and null is returned.
        [ResourcePutHandler]
        public object PutHandler(TeamTemplateResource data)
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            var repository = IoC.Container.Resolve<BusinessUnitTemplateRepository>();
            var dataRepository = IoC.Container.Resolve<IDataRepository>();
            if (requestedResource.IsResourceType(typeof(TeamTemplateByIdResourceURI)))
            {
                var id = requestedResource.GetResource<TeamTemplateByIdResourceURI>().GetLongUriVariableValue("ID");
                var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                using (var tx = unitOfWork.BeginTransaction())
                {
                    var businessUnitTemplateRepository = IoC.Container.Resolve<BusinessUnitTemplateRepository>();
                    var entity = businessUnitTemplateRepository.GetByID(id);
                    if (entity == null)
                    {
                        return new ExtendedResRep(new TeamTemplateResource()) { Errors = new[] { ResourceNotFoundLabels.TeamTemplateNotFoundOrDeleted.ToString() } };
                    }
                    // Only templates of type Team may be edited here; others get 403 Forbidden
                    // with no body, and because the check comes before CopyTo such a template is
                    // left unchanged.
                    if (entity.BusinessUnitType != BusinessUnitType.Team)
                    {
                        SetStatusCode(HttpStatusCode.Forbidden);
                        return null;
                    }
                    // Request data overwrites the loaded entity before validation, so the check-in
                    // rules judge the merged state.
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
            else if (requestedResource.IsResourceType(typeof(TeamTemplateByIdDeletedResourceURI)))
            {
                // ID is read as an array, so several templates can be restored in one request.
                var ids = requestedResource.GetResource<TeamTemplateByIdDeletedResourceURI>().GetUriVariableValueArray("ID");
                // All IDs are checked before any is restored, so one missing ID fails the whole
                // request with nothing restored.
                foreach (var id in ids)
                {
                    if (repository.GetByID(id) == null)
                    {
                        return new ExtendedResRep(new TeamTemplateResource()) { Errors = new[] { ResourceNotFoundLabels.TeamTemplateNotFoundOrUnDeleted.ToString() } };
                    }
                }
                foreach (var id in ids)
                {
                    var entity = repository.GetByID(id);

                    var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                    // Each restore runs in its own transaction; earlier restores stay committed if
                    // a later one fails.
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

        // DELETE reads the ID array from the by-ID URI and deletes every listed template through
        // the base DefaultDeleteHandler.
        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            return DefaultDeleteHandler<BusinessUnitTemplate>(requestedResource.GetResource<TeamTemplateByIdResourceURI>().GetUriVariableValueArray("ID"));
        }
    }
}
