/*
 * Serves role resources over three URI forms: the role collection, a single role by ID, and a
 * deleted role by ID. GET goes through GetResourceBase, which reads the requested URI type from
 * the container and builds a representation or an error label. POST and PUT copy the request body
 * into a Role entity, validate it and store it inside a unit-of-work transaction. PUT on the
 * deleted form restores listed roles instead of editing one. Repositories, the unit of work and
 * the requested resource all come from IoC.Container on each call rather than from fields.
 */
using System;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(typeof(RoleResourceURI), typeof(RoleByIdResourceURI), typeof(RoleByIdDeletedResourceURI))]
    public class RoleResourceHandler : ResourceHandlerBase
    {
        /// <summary>
        /// Supplies a blank RoleResource that is tied to no stored role.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new RoleResource();
        }

        /// <summary>
        /// All lookup is left to GetResourceBase; a missing role comes back as a representation
        /// carrying an error label, and no status code is set for it here.
        /// </summary>
        [ResourceGetHandler]
        public object GetHandler()
        {
            object result = GetResourceBase();

            if (result == null)
            {
                SetStatusCode(HttpStatusCode.Forbidden);
            }
            return result;
        }

        [ResourcePostHandler]
        public object PostHandler(RoleResource data)
        {
            // ID is declared outside the using block so it can still be read after the transaction
            // is disposed, to build the URI of the new role.
            long ID;

            IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            using (var transaction = unitOfWork.BeginTransaction())
            {
                IEntityFactory factory = IoC.Container.Resolve<IEntityFactory>();
                var role = factory.CreateEntity<Role>();
                // The new entity gets the posted fields before validation, so validation checks
                // exactly what would be stored.
                data.CopyTo(role);

                ValidationResult valRes = role.ValidateForCheckin();

                // Returning here skips Commit, so nothing is committed, and the posted data is
                // sent back with the validation message as its only error.
                if (!valRes.IsValid)
                {
                    string valStringified = new ValidationStringifier(valRes).Message;
                    Logger.Warn(this, "Creating role failed. Validation has failed with message: [{0}]", valStringified);
                    return new ExtendedResRep(data) { Errors = new string[] { valStringified } };
                }

                var repo = IoC.Container.Resolve<IDataRepository>();
                repo.Add(role);
                transaction.Commit();
                // ID is read after Commit and becomes the URI of the new role; for example, ID 42
                // gives a RoleByIdResourceURI for 42.
                ID = role.ID;
                Logger.Info(this, "New role with ID [{0}] has been created.", ID);
            }

            SetStatusCode(HttpStatusCode.Created);
            return new ExtendedResRep(new RoleResource(new RoleByIdResourceURI(ID)));
        }

        [ResourcePutHandler]
        public object PutHandler(RoleResource data)
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            var roleRep = IoC.Container.Resolve<RoleRepository>();
            var repo = IoC.Container.Resolve<IDataRepository>();

            // A by-ID URI edits one role from the body; a deleted-form URI with a list of IDs
            // restores those roles and never reads the body.
            if (requestedResource.IsResourceType(typeof(RoleByIdResourceURI)))
            {
                long ID = requestedResource.GetResource<RoleByIdResourceURI>().GetLongUriVariableValue("ID");
                var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                using (var transaction = unitOfWork.BeginTransaction())
                {
                    // An unknown ID is answered with the not-found error before CopyTo.
                    var role = roleRep.GetByID(ID);
                    if (role == null)
                    {
                        return new ExtendedResRep(new RoleResource()) { Errors = new string[] { ResourceNotFoundLabels.RoleNotFoundOrDeleted.ToString() } };
                    }
                    data.CopyTo(role);

                    ValidationResult valRes = role.ValidateForCheckin();
                    if (!valRes.IsValid)
                    {
                        // On failure the reply carries only the message, with no resource, and
                        // Commit is never reached.
                        return new ExtendedResRep() { Errors = new string[] { new ValidationStringifier(valRes).Message } };
                    }

                    // repo.Add is also used to save an existing role that was loaded and changed.
                    repo.Add(role);
                    transaction.Commit();
                    Logger.Info(this, "Role with ID: [{0}] has been modified.", role.ID);
                }
            }
            else if (requestedResource.IsResourceType(typeof(RoleByIdDeletedResourceURI)))
            {
                long[] IDs = requestedResource.GetResource<RoleByIdDeletedResourceURI>().GetUriVariableValueArray("ID");
                // Every ID is checked before anything changes, so one unknown ID in a list such as
                // [3, 9] ends the request and neither role is touched.
                foreach (long ID in IDs)
                {
                    if (roleRep.GetByID(ID) == null)
                    {
                        return new ExtendedResRep(new RoleResource()) { Errors = new string[] { ResourceNotFoundLabels.RoleNotFoundOrUnDeleted.ToString() } };
                    }
                }
                // Each role is restored and committed in its own transaction, so if a later ID
                // fails, the restores before it stay committed.
                foreach (long ID in IDs)
                {
                    var role = roleRep.GetByID(ID);
                    var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                    using (var transaction = unitOfWork.BeginTransaction())
                    {
                        role.Deleted = false;

                        repo.Add(role);
                        transaction.Commit();
                        Logger.Info(this, "Role with ID: [{0}] has been undeleted and is now active.", role.ID);
                    }
                }
            }

            // A successful edit or restore returns no body, and neither branch sets a status code
            // here.
            return null;
        }

        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            // DELETE reads an ID array from the by-ID URI, so one request can delete several
            // roles; the log joins them, so [3, 7] is logged as "3, 7".
            long[] IDs = requestedResource.GetResource<RoleByIdResourceURI>().GetUriVariableValueArray("ID");
            Logger.Warn(this, "Role with ID: [{0}] has been deleted", string.Join(", ", IDs));
            return DefaultDeleteHandler<Role>(IDs);
        }

        /// <summary>
        /// URI types are checked from the most specific to the least; in the two by-ID forms, a
        /// missing role or one in the wrong Deleted state gets an error label instead of an
        /// exception.
        /// </summary>
        private static ExtendedResRep GetResourceBase()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            var roleRep = IoC.Container.Resolve<RoleRepository>();

            if (requestedResource.IsResourceType(typeof(RoleByIdResourceURI)))
            {
                long Id = requestedResource.GetResource<RoleByIdResourceURI>().GetLongUriVariableValue("ID");
                Role role = roleRep.GetByID(Id);
                if (role == null || role.Deleted == true)
                {
                    return new ExtendedResRep(new RoleResource()) { Errors = new string[] { ResourceNotFoundLabels.RoleNotFoundOrDeleted.ToString() } };
                }
                return new ExtendedResRep(new RoleResource(requestedResource.GetResource<RoleByIdResourceURI>()));
            }

            if (requestedResource.IsResourceType(typeof(RoleByIdDeletedResourceURI)))
            {
                // The deleted form loads the role with GetDeletedByID and requires Deleted to be
                // true; an active role at this URI gets RoleNotFoundOrUnDeleted.
                long Id = requestedResource.GetResource<RoleByIdDeletedResourceURI>().GetLongUriVariableValue("ID");
                Role role = roleRep.GetDeletedByID(Id);
                if (role == null || role.Deleted == false)
                {
                    return new ExtendedResRep(new RoleResource()) { Errors = new string[] { ResourceNotFoundLabels.RoleNotFoundOrUnDeleted.ToString() } };
                }
                return new ExtendedResRep(new RoleResource(requestedResource.GetResource<RoleByIdDeletedResourceURI>()));
            }

            if (requestedResource.IsResourceType(typeof(RoleResourceURI)))
            {
                // The plain collection URI yields an empty RoleResource with no lookup.
                return new ExtendedResRep(new RoleResource());
            }
            // Any other requested URI type throws an ApplicationException that names the resource.
            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
        }
    }
}
