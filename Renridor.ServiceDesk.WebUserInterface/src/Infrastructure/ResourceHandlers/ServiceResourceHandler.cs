/*
 * Handles requests for services on three URI shapes: the collection, one service by ID, and one
 * deleted service by ID. GET checks each by-ID lookup against the deleted flag and returns either
 * a representation built from the URI or an empty one with a not-found error. POST creates,
 * validates and stores a new service, then answers 201 Created with a representation of its by-ID
 * URI. PUT either updates one service or restores every listed deleted ID, and DELETE passes the
 * IDs to the base class. Repositories and the unit of work are resolved from the IoC container on
 * each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Net;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(typeof(ServiceResourceURI),
                    typeof(ServiceByIdResourceURI),
                    typeof(ServiceByIdDeletedResourceURI))]
    public class ServiceResourceHandler : ResourceHandlerBase
    {
        public override object GetEmptyResource()
        {
            return new Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations.ServiceResource();
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            var req = IoC.Container.Resolve<RequestedResource>();
            var serviceRepos = IoC.Container.Resolve<ServiceRepository>();

            if (req.IsResourceType(typeof(ServiceByIdResourceURI)))
            {
                var service = serviceRepos.GetByID(req.GetResource<ServiceByIdResourceURI>().GetLongUriVariableValue("ID"));

                // A service flagged as deleted counts as not found on this URI.
                if (service != null && !service.Deleted)
                {
                    return new ExtendedResRep(new ServiceResource(req.GetResource<ServiceByIdResourceURI>()));
                }
                else
                {
                    var emptyresource = new ServiceResource();

                    return new ExtendedResRep(emptyresource)
                    {
                        Errors = new[] { ResourceNotFoundLabels.ServiceNotFoundOrDeleted.ToString() }
                    };
                }
            }

            if (req.IsResourceType(typeof(ServiceByIdDeletedResourceURI)))
            {
                // The deleted branch looks up with GetByID and then requires Deleted to be true,
                // so a live service gives the not-found-or-undeleted error.
                var service = serviceRepos.GetByID(req.GetResource<ServiceByIdDeletedResourceURI>().GetLongUriVariableValue("ID"));

                if (service != null && service.Deleted)
                {
                    return new ExtendedResRep(new ServiceResource(req.GetResource<ServiceByIdDeletedResourceURI>()));
                }
                else
                {
                    var emptyresource = new ServiceResource();

                    return new ExtendedResRep(emptyresource)
                    {
                        Errors = new[] { ResourceNotFoundLabels.ServiceNotFoundOrUnDeleted.ToString() }
                    };
                }
            }

            if (req.IsResourceType(typeof(ServiceResourceURI)))
            {
                // The collection URI gets a blank representation, with no lookup.
                return new ExtendedResRep(new ServiceResource());
            }

            // Reached only for a URI type outside the three checks above.
            throw new ApplicationException("Cannot find proper initializer for resource: " +
                req.Resource.ToString());
        }

        [ResourcePostHandler]
        public object PostHandler(ServiceResource data)
        {
            // Declared outside the using block so the new ID is still available after the
            // transaction is disposed.
            long serviceID;

            var uow = IoC.Container.Resolve<IUnitOfWork>();
            using (var tx = uow.BeginTransaction())
            {
                var entityFactory = IoC.Container.Resolve<IEntityFactory>();
                var entity = entityFactory.CreateEntity<Service>();
                // Posted values go onto the new entity before validation, so the rules check the
                // client's data.
                data.CopyTo(entity);
                var validationResult = entity.ValidateForCheckin();

                // On failure the return leaves the using block without calling Commit, and the
                // status code is left unset.
                if (!validationResult.IsValid)
                {
                    return new ExtendedResRep(data)
                    {
                        Errors = new[] { new ValidationStringifier(validationResult).Message }
                    };
                }
                else
                {
                    var repository = IoC.Container.Resolve<IDataRepository>();

                    repository.Add(entity);
                    tx.Commit();
                    serviceID = entity.ID;
                }
            }

            // 201 is set only on the committed path.
            SetStatusCode(HttpStatusCode.Created);

            // The new Uri will be created from the representation
            return new ExtendedResRep(new ServiceResource(
                new ServiceByIdResourceURI(serviceID)));
        }

        [ResourcePutHandler]
        public object PutHandler(ServiceResource data)
        {
            var req = IoC.Container.Resolve<RequestedResource>();
            var serviceRepos = IoC.Container.Resolve<ServiceRepository>();
            var dataRepos = IoC.Container.Resolve<IDataRepository>();
            // One unit of work is resolved and reused for each transaction below.
            var uow = IoC.Container.Resolve<IUnitOfWork>();

            // Restore is checked first; the two URI types are distinct, so the order of the checks
            // does not change which branch runs.
            if (req.IsResourceType(typeof(ServiceByIdDeletedResourceURI)))
            {
                var IDs = req.GetResource<ServiceByIdDeletedResourceURI>().GetUriVariableValueArray("ID");
                // For example, IDs 4 and 9 with 9 unknown: the loop returns the error at 9 before
                // service 4 is restored.
                foreach (var ID in IDs)
                {
                    if (serviceRepos.GetByID(ID) == null)
                    {
                        return new ExtendedResRep(new ServiceResource())
                        {
                            Errors = new[] { ResourceNotFoundLabels.ServiceNotFoundOrUnDeleted.ToString() }
                        };
                    }
                }
                // Each restore commits in its own transaction, so earlier restores stay committed
                // if a later one fails.
                foreach (var ID in IDs)
                {
                    var service = serviceRepos.GetByID(ID);

                    using (var tx = uow.BeginTransaction())
                    {
                        // Every ID was looked up above, so an unknown ID is answered as not found
                        // before any is restored.
                        service.Deleted = false;
                        dataRepos.Add(service);
                        tx.Commit();
                    }
                }
            }
            else if (req.IsResourceType(typeof(ServiceByIdResourceURI)))
            {
                var ID = req.GetResource<ServiceByIdResourceURI>().GetLongUriVariableValue("ID");

                using (var tx = uow.BeginTransaction())
                {
                    // The lookup and the save share this transaction.
                    var service = serviceRepos.GetByID(ID);
                    if (service == null)
                    {
                        return new ExtendedResRep(new ServiceResource())
                        {
                            Errors = new[] { ResourceNotFoundLabels.ServiceNotFoundOrDeleted.ToString() }
                        };
                    }
                    // The service is changed in memory before validation; a failed check returns
                    // without calling Commit.
                    data.CopyTo(service);
                    var validationResult = service.ValidateForCheckin();

                    if (!validationResult.IsValid)
                    {
                        return new ExtendedResRep()
                        {
                            Errors = new[] { new ValidationStringifier(validationResult).Message }
                        };
                    }

                    // Add is called on the loaded service to store the copied changes before
                    // committing.
                    dataRepos.Add(service);
                    tx.Commit();
                }
            }

            // Both PUT shapes, and any other URI type, answer null on success.
            return null;
        }

        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            var req = IoC.Container.Resolve<RequestedResource>();

            // DELETE reads the ID values as an array from the by-ID URI and passes them to the
            // base class's DefaultDeleteHandler for services.
            return DefaultDeleteHandler<Service>(req.GetResource<ServiceByIdResourceURI>().GetUriVariableValueArray("ID"));
        }
    }
}
