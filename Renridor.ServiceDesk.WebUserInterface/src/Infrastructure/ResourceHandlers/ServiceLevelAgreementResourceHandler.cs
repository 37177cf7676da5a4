/*
 * Handles GET, POST, PUT and DELETE for service level agreements over three URI types: the
 * collection, one agreement by ID, and a deleted agreement by ID. Each handler resolves its
 * services and the current RequestedResource from the IoC container, then branches on the URI
 * type. Writes go through IUnitOfWork transactions. Request data is copied onto a
 * ServiceLevelAgreement entity and checked with ValidateForCheckin, and it is added to
 * IDataRepository and committed only when valid. Missing or wrongly flagged agreements are
 * answered with an ExtendedResRep carrying an error label rather than with an exception.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers {
    using System;
    using System.Net;
    using HelpDesk;
    using HelpDesk.ServiceLevelManagement;
    using Renridor.ServiceDesk.Infrastructure.DataAccess;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
    using ResourceRepresentations;

    [Component, ResourceHandler(typeof(ServiceLevelAgreementResourceURI), typeof(ServiceLevelAgreementByIdResourceURI), typeof(ServiceLevelAgreementByIdDeletedResourceURI))]
    public class ServiceLevelAgreementResourceHandler : ResourceHandlerBase {
        public override Object GetEmptyResource() {
            return new ServiceLevelAgreementResource();
        }

        [ResourceGetHandler]
        public Object GetHandler() {
            var repository = IoC.Container.Resolve<ServiceLevelAgreementRepository>();
            var requestedResource = IoC.Container.Resolve<RequestedResource>();

            // The by-ID form answers only for an agreement that exists and is not flagged deleted.
            // Otherwise it returns an empty resource with the not-found-or-deleted label instead
            // of throwing.
            if (requestedResource.IsResourceType(typeof(ServiceLevelAgreementByIdResourceURI))) {
                var slaID_URI = requestedResource.GetResource<ServiceLevelAgreementByIdResourceURI>();

                long id = slaID_URI.GetLongUriVariableValue("ID");
                ServiceLevelAgreement sla = repository.GetByID(id);

                if (sla != null && sla.Deleted != true)
                    return new ExtendedResRep(new ServiceLevelAgreementResource(requestedResource.GetResource<ServiceLevelAgreementByIdResourceURI>()));
                else {
                    var r = new ServiceLevelAgreementResource();
                    return new ExtendedResRep(r)
                           {Errors = new[] {ResourceNotFoundLabels.ServiceLevelAgreementNotFoundOrDeleted.ToString()}};
                }
            }
            else if (requestedResource.IsResourceType(typeof(ServiceLevelAgreementByIdDeletedResourceURI))) {
                // This branch mirrors the by-ID branch, but the lookup uses GetDeletedByID and
                // success needs Deleted to be true. A live agreement requested on this URI
                // therefore gets the not-found-or-undeleted label.
                var slaID_URI = requestedResource.GetResource<ServiceLevelAgreementByIdDeletedResourceURI>();

                long id = slaID_URI.GetLongUriVariableValue("ID");
                ServiceLevelAgreement sla = repository.GetDeletedByID(id);

                if (sla != null && sla.Deleted == true)
                    return new ExtendedResRep(new ServiceLevelAgreementResource(requestedResource.GetResource<ServiceLevelAgreementByIdDeletedResourceURI>()));
                else {
                    var r = new ServiceLevelAgreementResource();
                    return new ExtendedResRep(r)
                           {Errors = new[] {ResourceNotFoundLabels.ServiceLevelAgreementNotFoundOrUnDeleted.ToString()}};
                }
            }
            else if (requestedResource.IsResourceType(typeof(ServiceLevelAgreementResourceURI))) {
                // The collection URI gets a blank resource, and no repository lookup takes place.
                var r = new ServiceLevelAgreementResource();
                return new ExtendedResRep(r);
            }

            // This is reached only when the URI matches none of the three types tested above.
            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource.ToString());
        }

        [ResourcePostHandler]
        public Object PostHandler(ServiceLevelAgreementResource data) {
            // The id is declared outside the using block so that it outlives the transaction and
            // can build the by-ID URI returned in the Created response.
            long id;

            var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            using (ITransaction trans = unitOfWork.BeginTransaction()) {
                var factory = IoC.Container.Resolve<Renridor.ServiceDesk.Infrastructure.Domain.IEntityFactory>();
                var sla = factory.CreateEntity<ServiceLevelAgreement>();

                data.CopyTo(sla);
                var result = sla.ValidateForCheckin();

                // An invalid entity returns the submitted data with the validation message before
                // Commit is reached, so Add is never called for it.
                if (result.IsValid == false)
                    return new ExtendedResRep(data) {
                                                        Errors = new[] { new ValidationStringifier(result).Message}
                                                    };

                else {
                    IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();
                    dataRepository.Add(sla);
                    trans.Commit();

                    // The ID is read only after Add and Commit have both run.
                    id = sla.ID;
                }
            }

           
            // The 201 status is set only on the successful path, and the body describes the new
            // agreement through its by-ID URI.
            SetStatusCode(HttpStatusCode.Created);
            return new ExtendedResRep(new ServiceLevelAgreementResource(new ServiceLevelAgreementByIdResourceURI(id)));
        }

        [ResourcePutHandler]
        public object PutHandler(ServiceLevelAgreementResource data) {

            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            var repository = IoC.Container.Resolve<ServiceLevelAgreementRepository>();
            var dataRepository = IoC.Container.Resolve<IDataRepository>();
            var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            
            #region logic for un-deleting resources
            // In the un-delete branch, one PUT on the deleted-by-ID URI may name several IDs, and
            // the request body is not used.
            if (requestedResource.IsResourceType(typeof(ServiceLevelAgreementByIdDeletedResourceURI))) {
                var uriHandler = requestedResource.GetResource<ServiceLevelAgreementByIdDeletedResourceURI>();

                // get all the ids and foreach id un-delete the resource
                long[] ids = uriHandler.GetUriVariableValueArray("ID");
                // Every ID is checked before anything changes, so a single unknown ID rejects the
                // whole request with nothing modified.
                foreach (long id in ids) {
                    if (repository.GetByID(id) == null)
                        return new ExtendedResRep(new ServiceLevelAgreementResource())
                               {Errors = new[] {ResourceNotFoundLabels.ServiceLevelAgreementNotFoundOrUnDeleted.ToString()}};
                }
                foreach (long id in ids) {
                    // This uses GetByID, not GetDeletedByID; every ID was checked above, so the
                    // result is not null.
                    ServiceLevelAgreement deleted = repository.GetByID(id);

                    // Each ID is committed in its own transaction, so agreements handled earlier
                    // stay restored if a later iteration throws.
                    using (ITransaction trans = unitOfWork.BeginTransaction()) {
                        deleted.Deleted = false;
                        dataRepository.Add(deleted);
                        trans.Commit();
                    }
                }
            }
            #endregion

            else if (requestedResource.IsResourceType(typeof (ServiceLevelAgreementByIdResourceURI))) {
                // The update reads, copies, validates and saves inside one transaction. Both early
                // returns leave the block before Commit.
                using (ITransaction trans = unitOfWork.BeginTransaction()) {
               
                    var uriHandler = requestedResource.GetResource<ServiceLevelAgreementByIdResourceURI>();
                    long id = uriHandler.GetLongUriVariableValue("ID");

                    ServiceLevelAgreement sla = repository.GetByID(id);
                    // A missing ID gives null here and is answered as not found.
                    if (sla == null)
                        return new ExtendedResRep(new ServiceLevelAgreementResource())
                               {Errors = new[] {ResourceNotFoundLabels.ServiceLevelAgreementNotFoundOrDeleted.ToString()}};
                    data.CopyTo(sla);

                    var result = sla.ValidateForCheckin();

                    if (result.IsValid == false)
                        return new ExtendedResRep {
                                                  Errors = new[] { new ValidationStringifier(result).Message }
                                              };
                    else {
                        dataRepository.Add(sla);
                        trans.Commit();
                    }
                }
            }

            // Success in either branch returns null, and so does a PUT on the collection URI,
            // which matches neither branch.
            return null;

        }

        [ResourceDeleteHandler]
        public object DeleteHandler() {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            // The URI is read as the by-ID type, and its ID variable may carry several values. All
            // of them are passed to the base DefaultDeleteHandler for ServiceLevelAgreement.
            var data =
                requestedResource.GetResource<ServiceLevelAgreementByIdResourceURI>().GetUriVariableValueArray("ID");
            return DefaultDeleteHandler<ServiceLevelAgreement>(data);
        }

    }
}
