/*
 * Handles requests for closure classifications on three URI shapes: the collection, one item by
 * ID, and one deleted item by ID. GET goes through GetResourceBase, which checks that the entity
 * exists and has the expected deleted flag before building a representation from the URI. POST and
 * PUT copy the posted representation onto an entity, validate it, and save it through the data
 * repository inside a unit-of-work transaction. PUT on the deleted-item URI instead clears the
 * deleted flag on each listed ID. Failures come back as an ExtendedResRep carrying an Errors
 * array, and only an unrecognised URI type throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
	[Component]
    [ResourceHandler(typeof(ClosureClassificationResourceURI),
                    typeof(ClosureClassificationByIdResourceURI),
                    typeof(ClosureClassificationByIdDeletedResourceURI))]
	public class ClosureClassificationResourceHandler  : ResourceHandlerBase
    {
        /// <summary>
        /// Gives a blank representation with no URI or data behind it.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations.ClosureClassificationResource();
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            // All of GET's branching by URI type happens in GetResourceBase.
            return GetResourceBase();
        }

        [ResourcePostHandler]
        public object PostHandler(ClosureClassificationResource data)
        {
            // Declared outside the using block so the new ID can still be read after the
            // transaction is disposed.
            long closureClassificationId;

            var uow = IoC.Container.Resolve<IUnitOfWork>();
            using (var tx = uow.BeginTransaction())
            {
                var entityFactory = IoC.Container.Resolve<IEntityFactory>();
                var entity = entityFactory.CreateEntity<ClosureClassification>();
                // The posted values are copied onto the new entity before validation, so the rules
                // run against the client's data.
                data.CopyTo(entity);
                var validationResult = entity.ValidateForCheckin();

                // On failure the posted data is echoed back with one combined message, and the
                // return leaves the using block without calling Commit.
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
                    // The ID is read only after Commit, and the response is built from a by-ID URI
                    // holding it.
                    closureClassificationId = entity.ID;
                }
            }

            // The new Uri will be created from the representation
            return new ExtendedResRep(new ClosureClassificationResource(
                new ClosureClassificationByIdResourceURI(closureClassificationId)));
        }

        [ResourcePutHandler]
        public object PutHandler(ClosureClassificationResource data)
        {
            var req = IoC.Container.Resolve<RequestedResource>();
            var closureClassificationRepos = IoC.Container.Resolve<ClosureClassificationRepository>();
            var dataRepos = IoC.Container.Resolve<IDataRepository>();

            // The by-ID URI updates one item and the deleted-by-ID URI restores items; any other
            // URI type skips both and ends at the null return.
            if (req.IsResourceType(typeof(ClosureClassificationByIdResourceURI)))
            {
                var ID = req.GetResource<ClosureClassificationByIdResourceURI>().GetLongUriVariableValue("ID");

                var uow = IoC.Container.Resolve<IUnitOfWork>();
                using (var tx = uow.BeginTransaction())
                {
                    // The lookup runs inside the transaction, so the read and the later write
                    // share it.
                    var closureClassification = closureClassificationRepos.GetByID(ID);
                    if (closureClassification == null)
                    {
                        return new ExtendedResRep(new ClosureClassificationResource())
                        {
                            Errors = new[] { ResourceNotFoundLabels.ClosureClassificationNotFoundOrDeleted.ToString() }
                        };
                    }
                    // The entity is changed in memory before validation; on failure, the return
                    // leaves without calling Commit.
                    data.CopyTo(closureClassification);
                    var validationResult = closureClassification.ValidateForCheckin();

                    if (!validationResult.IsValid)
                    {
                        // Unlike POST, a failed update returns no representation, only the error
                        // message.
                        return new ExtendedResRep()
                        {
                            Errors = new[] { new ValidationStringifier(validationResult).Message }
                        };
                    }

                    // Add is called on the entity just loaded, and this together with Commit
                    // stores the changes.
                    dataRepos.Add(closureClassification);
                    tx.Commit();
                }
            }
            else if (req.IsResourceType(typeof(ClosureClassificationByIdDeletedResourceURI)))
            {
                // The ID variable can hold several values, so one request can restore several
                // items.
                var IDs = req.GetResource<ClosureClassificationByIdDeletedResourceURI>().GetUriVariableValueArray("ID");
                // For example, IDs 3 and 7 with 7 unknown: 3 passes, 7 fails the check, and the
                // error returns before 3 is touched.
                foreach (var ID in IDs)
                {
                    if (closureClassificationRepos.GetByID(ID) == null)
                    {
                        return new ExtendedResRep(new ClosureClassificationResource())
                        {
                            Errors = new[] { ResourceNotFoundLabels.ClosureClassificationNotFoundOrUnDeleted.ToString() }
                        };
                    }
                }
                // Each ID gets its own transaction, so a failure on a later commit leaves earlier
                // restores committed.
                foreach (var ID in IDs)
                {
                    var closureClassification = closureClassificationRepos.GetByID(ID);

                    var uow = IoC.Container.Resolve<IUnitOfWork>();
                    using (var tx = uow.BeginTransaction())
                    {
                        // Every ID was looked up above, so an unknown ID is answered as not found
                        // before any is restored.
                        closureClassification.Deleted = false;
                        dataRepos.Add(closureClassification);
                        tx.Commit();
                    }
                }
            }

            // Both PUT shapes, and an unrecognised URI type, answer with null on success.
            return null;
        }

        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            var req = IoC.Container.Resolve<RequestedResource>();

            // DELETE takes the ID values from the by-ID URI as an array and hands them to the base
            // class's DefaultDeleteHandler for this entity type.
            return DefaultDeleteHandler<ClosureClassification>(
                req.GetResource<ClosureClassificationByIdResourceURI>().GetUriVariableValueArray("ID"));
        }

        private static ExtendedResRep GetResourceBase()
        {
            var req = IoC.Container.Resolve<RequestedResource>();
            var closureClassificationRepos = IoC.Container.Resolve<ClosureClassificationRepository>();
            // Shared by both not-found branches so an error response still carries an empty
            // representation.
            var emptyResource = new Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations.ClosureClassificationResource();

            if (req.IsResourceType(typeof(ClosureClassificationByIdResourceURI)))
            {
                // An item flagged as deleted is reported as not found here, so deleted items can
                // be read only through the deleted-by-ID URI.
                ClosureClassification closureClassification =
                    closureClassificationRepos.GetByID(req.GetResource<ClosureClassificationByIdResourceURI>().GetLongUriVariableValue("ID"));

                if (closureClassification != null && !closureClassification.Deleted)
                {
                    // The entity is loaded only to check existence; the representation is built
                    // from the URI itself.
                    return new ExtendedResRep(new ClosureClassificationResource(req.GetResource<ClosureClassificationByIdResourceURI>()));
                }
                else
                {
                    return new ExtendedResRep(emptyResource)
                    {
                        Errors = new[] { ResourceNotFoundLabels.ClosureClassificationNotFoundOrDeleted.ToString() }
                    };
                }
            }
            else if (req.IsResourceType(typeof(ClosureClassificationByIdDeletedResourceURI)))
            {
                // The deleted branch uses GetDeletedByID and also requires Deleted to be true
                // before answering.
                ClosureClassification closureClassification =
                    closureClassificationRepos.GetDeletedByID(req.GetResource<ClosureClassificationByIdDeletedResourceURI>().GetLongUriVariableValue("ID"));

                if (closureClassification != null && closureClassification.Deleted)
                {
                    return new ExtendedResRep(new ClosureClassificationResource(req.GetResource<ClosureClassificationByIdDeletedResourceURI>()));
                }
                else
                {
                    return new ExtendedResRep(emptyResource)
                    {
                        Errors = new[] { ResourceNotFoundLabels.ClosureClassificationNotFoundOrUnDeleted.ToString() }
                    };
                }
            }
            else if (req.IsResourceType(typeof(ClosureClassificationResourceURI)))
            {
                // The collection URI gets a blank representation, with no lookup.
                return new ExtendedResRep(new ClosureClassificationResource());
            }
            else
            {
                // Reached only for a URI type outside the three branches above.
                throw new ApplicationException("Cannot find proper initializer for resource: " + req.Resource);
            }
        }
    }
}
