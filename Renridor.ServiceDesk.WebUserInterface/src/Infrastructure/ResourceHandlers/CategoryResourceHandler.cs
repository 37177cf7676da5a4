/*
 * Serves category resources over three URI shapes: the category collection, a single category by
 * ID, and one or more deleted categories by ID. GET delegates to GetResourceBase, which picks the
 * representation by URI type. POST creates a category, and PUT either updates one category or
 * restores deleted ones, depending on the URI. DELETE hands the ID list to the base class. POST
 * and PUT resolve a unit of work from the container and commit only after validation passes, so an
 * early return leaves the transaction uncommitted.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.Core;
using Iesi.Collections.Generic;


namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(typeof(CategoryResourceURI),typeof(CategoryByIdResourceURI), typeof(CategoryByIdDeletedResourceURI))]
    public class CategoryResourceHandler : ResourceHandlerBase
    {
        public override object GetEmptyResource()
        {
            return new CategoryResource();
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            return GetResourceBase();
        }

        [ResourcePostHandler]
        public object PostHandler(CategoryResource data)
        {
            // Assigned only on the success path; the validation branch returns before it is
            // needed.
            long categoryID;
            var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            using (var transaction = unitOfWork.BeginTransaction())
            {
                var factory = IoC.Container.Resolve<IEntityFactory>();
                var category = factory.CreateEntity<Category>();
                // The posted fields are copied onto a fresh factory-built entity before
                // validation, so validation sees the client's values.
                data.CopyTo(category);
                var validationResult = category.ValidateForCheckin();
                if (!validationResult.IsValid)
                {
                    // On failure the posted data is echoed back with one combined error message
                    // and nothing is committed.
                    return new ExtendedResRep(data) { Errors = new string[] { new ValidationStringifier(validationResult).Message } };
                }
                else
                {
                    var repository = IoC.Container.Resolve<IDataRepository>();
                    repository.Add(category);
                    transaction.Commit();
                    // Read after Commit; the response below builds a by-ID URI from it and the
                    // status is set to 201 Created.
                    categoryID = category.ID;
                }
            }   
            SetStatusCode(HttpStatusCode.Created);
            return new ExtendedResRep(new CategoryResource(new CategoryByIdResourceURI(categoryID)));
        }

        [ResourcePutHandler]
        public object PutHandler(CategoryResource data)
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            var repository = IoC.Container.Resolve<CategoryRepository>();
            var dataRepository = IoC.Container.Resolve<IDataRepository>();

            // The by-ID URI updates an existing category in place; Add is also the call that
            // stores the modified entity here.
            if (requestedResource.IsResourceType(typeof(CategoryByIdResourceURI)))
            {
                long categoryId = requestedResource.GetResource<CategoryByIdResourceURI>().GetLongUriVariableValue("ID");
                var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                using (var transaction = unitOfWork.BeginTransaction())
                {
                    var category = repository.GetByID(categoryId);
                    if (category == null)
                    {
                        // A missing category returns an empty resource with a not-found error
                        // instead of throwing.
                        return new ExtendedResRep(new CategoryResource()) { Errors = new string[] { ResourceNotFoundLabels.CategoryNotFoundOrDeleted.ToString() } };
                    }
                    data.CopyTo(category);
                    var validationResult = category.ValidateForCheckin();
                    if (!validationResult.IsValid)
                    {
                        // Unlike POST, a validation failure here returns an empty representation
                        // rather than the posted data.
                        return new ExtendedResRep() { Errors = new string[] { new ValidationStringifier(validationResult).Message } };
                    }
                    dataRepository.Add(category);
                    transaction.Commit();
                }   
            }
            else if (requestedResource.IsResourceType(typeof(CategoryByIdDeletedResourceURI)))
            {
                // The deleted-URI form carries an array of IDs, each restored by clearing its
                // Deleted flag.
                var categoryDeletedIds = requestedResource.GetResource<CategoryByIdDeletedResourceURI>().GetUriVariableValueArray("ID");
                // All IDs are checked before any change, so one missing ID restores none of them.
                foreach (var categoryDeletedId in categoryDeletedIds)
                {
                    if (repository.GetByID(categoryDeletedId) == null)
                    {
                        return new ExtendedResRep(new CategoryResource()) { Errors = new string[] { ResourceNotFoundLabels.CategoryNotFoundOrUnDeleted.ToString() } };
                    }
                }
                foreach (var categoryDeletedId in categoryDeletedIds)
                {
                    var category = repository.GetByID(categoryDeletedId);
                    var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                    // Each restore commits in its own transaction, so an exception partway leaves
                    // earlier categories already restored.
                    using (var transaction = unitOfWork.BeginTransaction())
                    {
                        category.Deleted = false;
                        dataRepository.Add(category);
                        transaction.Commit();
                    }   
                }
            }

            // Success, or a URI of neither type, returns null with no representation.
            return null;
        }

        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            // The ID array comes from the by-ID URI; the deletion itself is handled by
            // DefaultDeleteHandler in the base class.
            return DefaultDeleteHandler<Category>(requestedResource.GetResource<CategoryByIdResourceURI>().GetUriVariableValueArray("ID"));
        }

        private static ExtendedResRep GetResourceBase()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            var repository = IoC.Container.Resolve<CategoryRepository>();
            var resource = new CategoryResource();

            if (requestedResource.IsResourceType(typeof(CategoryByIdResourceURI)))
            {
                var category = repository.GetByID(requestedResource.GetResource<CategoryByIdResourceURI>().GetLongUriVariableValue("ID")) as Category;
                // A category that exists but is marked Deleted is reported as not found on this
                // URI.
                if (category != null && !category.Deleted)
                {
                    return new ExtendedResRep(new CategoryResource(requestedResource.GetResource<CategoryByIdResourceURI>()));
                }
                else
                {
                    return new ExtendedResRep(resource) { Errors = new string[] { ResourceNotFoundLabels.CategoryNotFoundOrDeleted.ToString() } };
                }
            }
            else if (requestedResource.IsResourceType(typeof(CategoryByIdDeletedResourceURI)))
            {
                // Deleted categories are looked up with GetDeletedByID and must have Deleted set
                // to be returned.
                var category = repository.GetDeletedByID(requestedResource.GetResource<CategoryByIdDeletedResourceURI>().GetLongUriVariableValue("ID")) as Category;
                if (category != null && category.Deleted)
                {
                    return new ExtendedResRep(new CategoryResource(requestedResource.GetResource<CategoryByIdDeletedResourceURI>()));
                }
                else
                {
                    return new ExtendedResRep(resource) { Errors = new string[] { ResourceNotFoundLabels.CategoryNotFoundOrUnDeleted.ToString() } };
                }
            }
            else if (requestedResource.IsResourceType(typeof(CategoryResourceURI)))
            {
                // The collection URI yields a blank category representation.
                return new ExtendedResRep(new CategoryResource());
            }
            else
            {
                // Any other URI type reaching this handler is an error.
                throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
            }
        }
    }
}
