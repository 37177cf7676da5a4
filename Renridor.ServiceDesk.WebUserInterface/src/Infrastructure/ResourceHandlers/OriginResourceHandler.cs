/*
 * Handles GET, POST, PUT and DELETE for origins: the collection URI, a live origin by ID and a
 * deleted origin by ID. Each handler resolves the current RequestedResource, the repositories and
 * the unit of work from the IoC container, then branches on which URI type matched. Writes run
 * inside a unit-of-work transaction and commit only after the entity passes ValidateForCheckin.
 * Failures come back as an ExtendedResRep whose Errors hold a label or a validation message,
 * rather than as an exception. GET goes through GetResourceBase, which also checks the origin's
 * Deleted flag against the kind of URI.
 */
using System;
using System.Web;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using System.Collections.Generic;
using Renridor.ServiceDesk.HelpDesk.Emails;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(
        typeof(OriginResourceURI),
        typeof(OriginByIdResourceURI),
        typeof(OriginByIdDeletedResourceURI)
        )]
    public class OriginResourceHandler : ResourceHandlerBase
    {
        public override object GetEmptyResource()
        {
            return new OriginResource();
        }

        [ResourceGetHandler]
        public Object GetHandler()
        {
            return GetResourceBase();
        }

        [ResourcePostHandler]
        public Object PostHandler(OriginResource data)
        {
            IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();

            // When validation fails, the early return inside this using block leaves the
            // transaction uncommitted.
            using (var transaction = unitOfWork.BeginTransaction())
            {
                var entityFactory = IoC.Container.Resolve<IEntityFactory>();
                var entity = entityFactory.CreateEntity<Origin>();
                data.CopyTo(entity);

                ValidationResult vr = entity.ValidateForCheckin();
                if (vr.IsValid == false)
                {
                    // On invalid input the posted data is echoed back as the resource, with the
                    // validation summary as the only error.
                    return new ExtendedResRep(data, new ValidationStringifier(vr).Message);
                }

                IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();
                dataRepository.Add(entity);
                transaction.Commit();

                // 201 Created marks a successful insert. The body is a fresh OriginResource built
                // from a by-ID URI that carries the ID of the entity just added.
                SetStatusCode(System.Net.HttpStatusCode.Created);

                return new ExtendedResRep(new OriginResource(new OriginByIdResourceURI(entity.ID)));
            }
        }

        /// <summary>
        /// On a live ID this updates the origin; on a deleted URI it restores each listed ID. Both
        /// paths return null on success.
        /// </summary>
        [ResourcePutHandler]
        public Object PutHandler(OriginResource data)
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            OriginRepository repo = IoC.Container.Resolve<OriginRepository>();
            IDataRepository dataRep = IoC.Container.Resolve<IDataRepository>();

            if (requestedResource.IsResourceType(typeof(OriginByIdResourceURI)))
            {
                // The live-ID branch reads one ID, while the deleted branch reads an array of IDs
                // under the same variable name.
                Int64 Id = requestedResource.GetResource<OriginByIdResourceURI>().GetLongUriVariableValue("ID");

                IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();

                using (ITransaction transaction = unitOfWork.BeginTransaction())
                {
                    Origin entity = repo.GetByID(Id);
                    if (entity == null)
                    {
                        return new ExtendedResRep(new OriginResource()) { Errors = new[] { ResourceNotFoundLabels.OriginNotFoundOrDeleted.ToString() } };
                    }
                    data.CopyTo(entity);

                    ValidationResult vr = entity.ValidateForCheckin();
                    if (vr.IsValid == false)
                    {
                        // This response has no resource, so ExtendedResRep.Serialize starts from
                        // {} and emits only Errors, Messages and LabelsCommon.
                        return new ExtendedResRep{ Errors = new[]{ new ValidationStringifier(vr).Message } };
                    }

                    // The entity was loaded, updated and added inside this one transaction, so the
                    // lookup, the copy and the commit share a unit of work.
                    dataRep.Add(entity);
                    transaction.Commit();
                }
            }
            else if (requestedResource.IsResourceType(typeof(OriginByIdDeletedResourceURI)))
            {
                Int64[] idArray = requestedResource.GetResource<OriginByIdDeletedResourceURI>().GetUriVariableValueArray("ID");

                // Every ID is checked before any origin is restored. One missing ID therefore
                // returns an error with none of the listed origins changed.
                foreach (Int64 Id in idArray)
                {
                    if (repo.GetByID(Id) == null)
                    {
                        return new ExtendedResRep(new OriginResource()) { Errors = new[] { ResourceNotFoundLabels.OriginNotFoundOrUnDeleted.ToString() } };
                    }
                }

                // Each origin is restored in its own transaction. If a later commit fails, the
                // restores made earlier in the list stay committed.
                foreach (Int64 Id in idArray)
                {
                    Origin entity = repo.GetByID(Id);

                    IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                    using (ITransaction transaction = unitOfWork.BeginTransaction())
                    {
                        entity.Deleted = false;
                        dataRep.Add(entity);
                        transaction.Commit();
                    }
                }
            }
            // Null is also the result when the URI matches neither by-ID type, such as the
            // collection URI.
            return null;
        }

        [ResourceDeleteHandler]
        public Object DeleteHandler()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            // The IDs come as an array from the by-ID URI, and the whole list goes to
            // DefaultDeleteHandler in one call.
            Int64[] ID = requestedResource.GetResource<OriginByIdResourceURI>().GetUriVariableValueArray("ID");

            return DefaultDeleteHandler<Origin>(ID);
        }

        /// <summary>
        /// A by-ID URI resolves only to an origin that exists and is not deleted. A deleted-ID URI
        /// uses GetDeletedByID and requires Deleted to be true. A miss in either case returns an
        /// empty OriginResource with the matching not-found label instead of throwing. Only an
        /// unknown URI type throws.
        /// </summary>
        private static ExtendedResRep GetResourceBase()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            OriginRepository originRepository = IoC.Container.Resolve<OriginRepository>();

            if (requestedResource.IsResourceType(typeof(OriginByIdResourceURI)))
            {
                Origin origin = originRepository.GetByID(requestedResource.GetResource<OriginByIdResourceURI>().GetLongUriVariableValue("ID"));

                if (origin != null && origin.Deleted == false)
                {
                    // The resource is built from the URI, not from the origin that was loaded for
                    // the check.
                    return new ExtendedResRep(new OriginResource(requestedResource.GetResource<OriginByIdResourceURI>()));
                }
                else
                {
                    var originResource = new OriginResource();
                    return new ExtendedResRep(originResource) { Errors = new[] { ResourceNotFoundLabels.OriginNotFoundOrDeleted.ToString() } };
                }
            }
            else if (requestedResource.IsResourceType(typeof(OriginByIdDeletedResourceURI)))
            {
                Origin origin = originRepository.GetDeletedByID(requestedResource.GetResource<OriginByIdDeletedResourceURI>().GetLongUriVariableValue("ID"));

                if (origin != null && origin.Deleted == true)
                {
                    return new ExtendedResRep(new OriginResource(requestedResource.GetResource<OriginByIdDeletedResourceURI>()));
                }
                else
                {
                    var originResource = new OriginResource();
                    return new ExtendedResRep(originResource) { Errors = new[] { ResourceNotFoundLabels.OriginNotFoundOrUnDeleted.ToString() } };
                }
            }
            else if (requestedResource.IsResourceType(typeof(OriginResourceURI)))
            {
                return new ExtendedResRep(new OriginResource());
            }

            else
            {
                throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource.ToString());
            }
        }
    }
}
