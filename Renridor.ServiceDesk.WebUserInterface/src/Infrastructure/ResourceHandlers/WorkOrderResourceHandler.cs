 /*
  * Handles GET, POST, PUT and DELETE requests for work orders addressed by ID, by ID within a
  * team, as deleted or not deleted, or from a template. Each handler resolves the request's URI,
  * the identity, the repositories and the unit of work from the container, then branches on the
  * URI type. Reads look the work order up and return either its representation or one carrying a
  * not-found error. Writes first require a named-licence user, then load, check and change
  * entities inside a transaction and commit only after every check passes. Most failures come back
  * as error lists in the body; GET and DELETE throw when no URI type matches.
  */
 #region

using System;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

#endregion

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// GetHandler branches on all five listed URI types. PutHandler handles four of them (not the
    /// template one) and returns null for the rest. DeleteHandler handles two and throws for the
    /// others.
    /// </summary>
    [ResourceHandler(typeof (WorkOrderByIdResourceURI), typeof (WorkOrderByIdDeletedResourceURI),
        typeof (WorkOrderFromTemplateByIdResourceURI), typeof(WorkOrderIDTeamTeamIDResourceURI), typeof (WorkOrderIDTeamTeamIDDeletedResourceURI))]
    [Component]
    public class WorkOrderResourceHandler : ResourceHandlerBase
    {
        /// <summary>
        /// Returns a representation with no URI; the error results below build the same empty shape
        /// directly.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new WorkOrderResource();
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            // The URI type of this request decides the branch, and each branch reads its ID and
            // TeamID variables from the URI itself.
            var resource = IoC.Container.Resolve<RequestedResource>();

            if (resource.IsResourceType(typeof(WorkOrderIDTeamTeamIDResourceURI)))
            {
                var workOrderRepository = IoC.Container.Resolve<WorkOrderRepository>();
                // TeamID is parsed once as a long for the repository lookup and IsInAccount; the
                // membership check below uses the raw value array instead.
                long teamId = resource.GetResource<WorkOrderIDTeamTeamIDResourceURI>().GetLongUriVariableValue("TeamID");
                var workOrder = workOrderRepository.GetNotDeletedByIDAndTeamID(resource.GetResource<WorkOrderIDTeamTeamIDResourceURI>().GetLongUriVariableValue("ID"), teamId);

                var idCtx = IoC.Container.Resolve<IdentityContext>();
                // All four conditions must hold. A null result short-circuits before Deleted is
                // read, so a missing work order yields the error result rather than an exception.
                if (workOrder != null && !workOrder.Deleted && workOrder.IsInAccount(teamId) &&
                    idCtx.AuthenticatedUser.IsUserInTeams(resource.GetResource<WorkOrderIDTeamTeamIDResourceURI>().GetUriVariableValueArray("TeamID")))
                {
                    // The representation is built from the URI, not from the loaded entity; the
                    // entity only decides whether the URI is answered.
                    var result = new ExtendedResRep(new WorkOrderResource(resource.GetResource<WorkOrderIDTeamTeamIDResourceURI>()));
                    return result;
                }
                // Not found, deleted, outside the account and user not in the team all give the
                // same error, so the response does not tell these cases apart.
                var errResult = new ExtendedResRep(new WorkOrderResource())
                {
                    Errors = new[] {ResourceNotFoundLabels.WorkOrderNotFoundOrDeleted.ToString()}
                };
                return errResult;
            }
            // Deleted counterpart of the team branch: Deleted must be true, and only the
            // repository result and IsInAccount decide; no membership check is made here.
            if (resource.IsResourceType(typeof(WorkOrderIDTeamTeamIDDeletedResourceURI)))
            {
                var workOrderRepository = IoC.Container.Resolve<WorkOrderRepository>();
                long teamId = resource.GetResource<WorkOrderIDTeamTeamIDDeletedResourceURI>().GetLongUriVariableValue("TeamID");

                var workOrder = workOrderRepository.GetDeletedByIDAndTeamID(resource.GetResource<WorkOrderIDTeamTeamIDDeletedResourceURI>().GetLongUriVariableValue("ID"), teamId);

                if (workOrder != null && workOrder.Deleted && workOrder.IsInAccount(teamId))
                {
                    var result = new ExtendedResRep(new WorkOrderResource(resource.GetResource<WorkOrderIDTeamTeamIDDeletedResourceURI>()));
                    return result;
                }
                var errResult = new ExtendedResRep(new WorkOrderResource())
                {
                    Errors = new[] {ResourceNotFoundLabels.WorkOrderNotFoundOrUnDeleted.ToString()}
                };
                return errResult;
            }
            // Plain ID lookup with no team scope; the request is answered only when a not-deleted
            // work order is found.
            if (resource.IsResourceType(typeof (WorkOrderByIdResourceURI)))
            {
                var workOrderRepository = IoC.Container.Resolve<WorkOrderRepository>();

                var workOrder =
                    workOrderRepository.GetNotDeletedByID(resource.GetResource<WorkOrderByIdResourceURI>().GetLongUriVariableValue("ID"));

                if (workOrder != null && !workOrder.Deleted)
                {
                    var result = new ExtendedResRep(new WorkOrderResource(resource.GetResource<WorkOrderByIdResourceURI>()));
                    return result;
                }
                var errResult = new ExtendedResRep(new WorkOrderResource())
                {
                    Errors = new[] {ResourceNotFoundLabels.WorkOrderNotFoundOrDeleted.ToString()}
                };
                return errResult;
            }
            // Mirror of the branch above, with Deleted required to be true and the error label for
            // not found or not deleted.
            if (resource.IsResourceType(typeof (WorkOrderByIdDeletedResourceURI)))
            {
                var workOrderRepository = IoC.Container.Resolve<WorkOrderRepository>();

                var workOrder =
                    workOrderRepository.GetDeletedByID(resource.GetResource<WorkOrderByIdDeletedResourceURI>().GetLongUriVariableValue("ID"));

                if (workOrder != null && workOrder.Deleted)
                {
                    var result = new ExtendedResRep(new WorkOrderResource(resource.GetResource<WorkOrderByIdDeletedResourceURI>()));
                    return result;
                }

                var errResult = new ExtendedResRep(new WorkOrderResource())
                {
                    Errors = new[] {ResourceNotFoundLabels.WorkOrderNotFoundOrUnDeleted.ToString()}
                };
                return errResult;

            }

            // Template URIs are answered without a repository lookup; the representation comes
            // from the URI alone.
            if (resource.IsResourceType(typeof (WorkOrderFromTemplateByIdResourceURI)))
            {
                var result = new ExtendedResRep(
                    new WorkOrderResource(resource.GetResource<WorkOrderFromTemplateByIdResourceURI>()));
                return result;
            }

            // Reached only for a URI type that none of the branches above match.
            throw new ApplicationException("Cannot find proper initializer for resource: " + resource.Resource);
        }

        [ResourcePostHandler]
        public object PostHandler(WorkOrderResource data)
        {

            // Only named-licence users may create work orders. Anyone else gets an error body
            // before a transaction is opened or anything is written.
            var idCtx = IoC.Container.Resolve<IdentityContext>();

            if (!idCtx.AuthenticatedUser.IsUsingNamedLicence())
            {
                return new ExtendedResRep()
                {
                    Errors =
                        new string[]
                        {
                            new ValidationStringifier(CommonValidationLabels.OnlyNamedUsersCanSaveWorkOrders.ToString()).
                                Message
                        }
                };
            }

                // The unit of work supplies the transaction that wraps entity creation, validation
                // and Add.
                var transFac = IoC.Container.Resolve<IUnitOfWork>();

                // Declared outside the using block because it is set after Commit and read once
                // the transaction is disposed.
                long newId;
                using (var trans = transFac.BeginTransaction())
                {
                            var factory = IoC.Container.Resolve<IEntityFactory>();

                            var entity = factory.CreateEntity<WorkOrder>();

                            // The deadline string is checked before anything is copied, so an
                            // unparseable date is reported on its own. The lambda defers reading
                            // data.Deadline.Value until GetViolation runs, while the violation's
                            // argument reads it at once.
                            var constraint = new DateTimeStringValidConstraint(() => data.Deadline.Value,
                                                                               new ConstraintViolation(
                                                                                   CommonValidationLabels.
                                                                                       DateIsNotValid,
                                                                                   data.Deadline.Value));

                            var violation = constraint.GetViolation();

                            // Returning here leaves the using block before Commit is called, so
                            // Add is never reached.
                            if (violation != ConstraintViolation.NotViolated)
                            {
                                var errRes = new ExtendedResRep(new WorkOrderResource()) { Errors = new ValidationStringifier(violation).ToStringArray() };

                                return errRes;
                            }

                            // Request values are copied onto the new entity before validation
                            // because ValidateForCheckin checks the entity, not the request.
                            data.CopyTo(entity);
                            var validationResult = entity.ValidateForCheckin();
                            if (!validationResult.IsValid)
                            {
                                // Unlike the deadline error, this response carries the submitted
                                // data back along with the message.
                                var errResult = new ExtendedResRep(data)
                                                    {
                                                        Errors =
                                                            new string[]
                                                                {new ValidationStringifier(validationResult).Message}
                                                    };
                                return errResult;
                            }

                            var repo = IoC.Container.Resolve<IDataRepository>();

                            // Add comes before Commit so that the new entity is part of this
                            // transaction.
                            repo.Add(entity);

                            trans.Commit();

                            // Read after Commit; this ID becomes the address of the response.
                            newId = entity.ID;
                }

                // Answers 201 Created with a representation addressed by the new ID; for example,
                // an ID of 42 gives a WorkOrderByIdResourceURI for 42.
                this.SetStatusCode(HttpStatusCode.Created);
                var res = new ExtendedResRep(new WorkOrderResource(new WorkOrderByIdResourceURI(newId)));
                return res;
        }

        [ResourcePutHandler]
        public object PutHandler(WorkOrderResource data)
        {
            // Same named-licence gate as POST, applied before any URI branch, so it also covers
            // restoring deleted work orders.
            var idCtx = IoC.Container.Resolve<IdentityContext>();

            if (!idCtx.AuthenticatedUser.IsUsingNamedLicence())
            {
                return new ExtendedResRep()
                {
                    Errors =
                        new string[]
                        {
                            new ValidationStringifier(CommonValidationLabels.OnlyNamedUsersCanSaveWorkOrders.ToString()).
                                Message
                        }
                };
            }

            // repo is used to load work orders, and dataRepo receives the changed entities inside
            // each transaction.
            var resource = IoC.Container.Resolve<RequestedResource>();
            var repo = IoC.Container.Resolve<WorkOrderRepository>();
            var dataRepo = IoC.Container.Resolve<IDataRepository>();

            // Restores deleted work orders. The ID variable may hold several values, and each one
            // is restored.
            if (resource.IsResourceType(typeof (WorkOrderByIdDeletedResourceURI)))
            {
                // Every ID is checked before any is changed, so one missing ID fails the whole
                // request. For example, IDs 5 and 9 with 9 missing restore neither.
                var ids = resource.GetResource<WorkOrderByIdDeletedResourceURI>().GetUriVariableValueArray("ID");
                foreach (var id in ids)
                {
                    if (repo.GetByID(id) == null)
                    {
                        return new ExtendedResRep(new WorkOrderResource())
                        {
                            Errors = new[] {ResourceNotFoundLabels.WorkOrderNotFoundOrUnDeleted.ToString()}
                        };
                    }
                }
                foreach (var id in ids)
                {
                    // Each ID gets its own transaction, so each restore is committed separately.
                    var wo = repo.GetByID(id);
                    var transFac = IoC.Container.Resolve<IUnitOfWork>();
                    using (var trans = transFac.BeginTransaction())
                    {
                        wo.Deleted = false;
                        dataRepo.Add(wo);
                        trans.Commit();
                    }
                }
            }
            else if (resource.IsResourceType(typeof (WorkOrderByIdResourceURI)))
            {
                // Update of a work order by ID; the lookup, the checks and the save all run inside
                // one transaction.
                long id = resource.GetResource<WorkOrderByIdResourceURI>().GetLongUriVariableValue("ID");
                var transFac = IoC.Container.Resolve<IUnitOfWork>();
                using (var trans = transFac.BeginTransaction())
                {
                    var wo = repo.GetByID(id);

                    // A missing work order returns before Commit is called.
                    if (wo == null)
                    {
                        return new ExtendedResRep(new WorkOrderResource())
                        {
                            Errors = new[] {ResourceNotFoundLabels.WorkOrderNotFoundOrDeleted.ToString()}
                        };
                    }

                    // The deadline is checked only after the work order is known to exist, with
                    // the same constraint as in POST.
                    var constraint = new DateTimeStringValidConstraint(() => data.Deadline.Value,
                                                                       new ConstraintViolation(
                                                                           CommonValidationLabels.DateIsNotValid,
                                                                           data.Deadline.Value));

                    var violation = constraint.GetViolation();

                    if (violation != ConstraintViolation.NotViolated)
                    {
                        return new ExtendedResRep(new WorkOrderResource()) { Errors = new ValidationStringifier(violation).ToStringArray() };
                    }

                    // Request values overwrite the loaded entity before validation, and an invalid
                    // result returns before Commit.
                    data.CopyTo(wo);

                    var validationResult = wo.ValidateForCheckin();
                    if (!validationResult.IsValid)
                    {
                        return new ExtendedResRep() {Errors = new[] {new ValidationStringifier(validationResult).Message}};
                    }

                    // Compares the attachment count in the request with that of the last entry in
                    // HistoryEntries, read after CopyTo. For example, 3 sent against 2 recorded
                    // sets ModifiedOn, while 2 against 2 leaves it unchanged.
                    if (data.Attachments.Value.Length !=
                        wo.HistoryEntries[wo.HistoryEntries.Count - 1].Data.Attachments.Count)
                        wo.ModifiedOn = DateTime.Now;

                    // The changed entity is passed to Add and saved by the following Commit.
                    dataRepo.Add(wo);
                    trans.Commit();
                }
            }
            else if (resource.IsResourceType(typeof (WorkOrderIDTeamTeamIDResourceURI)))
            {
                // Team membership is checked before a transaction is opened. A user outside the
                // team gets the same not-found error as for a missing work order.
                var uri = resource.GetResource<WorkOrderIDTeamTeamIDResourceURI>();
                if (!idCtx.AuthenticatedUser.IsUserInTeams(uri.GetUriVariableValueArray("TeamID")))
                {
                    return new ExtendedResRep(new WorkOrderResource())
                    {
                        Errors = new[] {ResourceNotFoundLabels.WorkOrderNotFoundOrDeleted.ToString()}
                    };
                }
                long teamId = uri.GetLongUriVariableValue("TeamID");
                long id = uri.GetLongUriVariableValue("ID");
                var transFac = IoC.Container.Resolve<IUnitOfWork>();
                using (var trans = transFac.BeginTransaction())
                {
                    var wo = repo.GetByID(id);

                    // The work order must exist and belong to the TeamID account; its Deleted flag
                    // is not checked here.
                    if (wo == null || !wo.IsInAccount(teamId))
                    {
                        return new ExtendedResRep(new WorkOrderResource())
                        {
                            Errors = new[] {ResourceNotFoundLabels.WorkOrderNotFoundOrDeleted.ToString()}
                        };
                    }

                    // Same deadline, copy, validation and attachment-count steps as the plain ID
                    // update, all ahead of Commit.
                    var constraint = new DateTimeStringValidConstraint(() => data.Deadline.Value,
                                                                       new ConstraintViolation(
                                                                           CommonValidationLabels.DateIsNotValid,
                                                                           data.Deadline.Value));

                    var violation = constraint.GetViolation();

                    if (violation != ConstraintViolation.NotViolated)
                    {
                        return new ExtendedResRep(new WorkOrderResource()) { Errors = new ValidationStringifier(violation).ToStringArray() };
                    }

                    data.CopyTo(wo);

                    var validationResult = wo.ValidateForCheckin();
                    if (!validationResult.IsValid)
                    {
                        return new ExtendedResRep() { Errors = new[] { new ValidationStringifier(validationResult).Message } };
                    }

                    if (data.Attachments.Value.Length !=
                        wo.HistoryEntries[wo.HistoryEntries.Count - 1].Data.Attachments.Count)
                        wo.ModifiedOn = DateTime.Now;

                    dataRepo.Add(wo);
                    trans.Commit();
                }
            }
            else if (resource.IsResourceType(typeof(WorkOrderIDTeamTeamIDDeletedResourceURI)))
            {
                // Team-scoped restore, gated on membership first.
                var uri = resource.GetResource<WorkOrderIDTeamTeamIDDeletedResourceURI>();
                if (!idCtx.AuthenticatedUser.IsUserInTeams(uri.GetUriVariableValueArray("TeamID")))
                {
                    return new ExtendedResRep(new WorkOrderResource())
                    {
                        Errors = new[] {ResourceNotFoundLabels.WorkOrderNotFoundOrUnDeleted.ToString()}
                    };
                }
                long teamId = uri.GetLongUriVariableValue("TeamID");
                // Unlike the plain restore, IDs are checked and restored one at a time. For
                // example, IDs 5 and 9 with 9 outside the account commits the restore of 5 and
                // then returns the error.
                foreach (var id in uri.GetUriVariableValueArray("ID"))
                {
                    var wo = repo.GetByID(id);
                    if (wo == null || !wo.IsInAccount(teamId))
                    {
                        return new ExtendedResRep(new WorkOrderResource())
                        {
                            Errors = new[] {ResourceNotFoundLabels.WorkOrderNotFoundOrUnDeleted.ToString()}
                        };
                    }
                    var transFac = IoC.Container.Resolve<IUnitOfWork>();
                    using (var trans = transFac.BeginTransaction())
                    {
                        wo.Deleted = false;
                        dataRepo.Add(wo);
                        trans.Commit();
                    }
                }
            }
            // Every branch that completes falls through to here and returns null, as does a URI
            // type that no branch matches.
            return null;
        }

        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            // Deletion uses the same named-licence gate and the same error label as saving.
            var idCtx = IoC.Container.Resolve<IdentityContext>();

            if (!idCtx.AuthenticatedUser.IsUsingNamedLicence())
            {
                return new ExtendedResRep()
                {
                    Errors =
                        new string[]
                        {
                            new ValidationStringifier(CommonValidationLabels.OnlyNamedUsersCanSaveWorkOrders.ToString()).
                                Message
                        }
                };
            }


            var resource = IoC.Container.Resolve<RequestedResource>();

            // Plain ID deletion passes every ID value in the URI to DefaultDeleteHandler without
            // loading any work order here.
            if (resource.IsResourceType(typeof (WorkOrderByIdResourceURI)))
            {
                return DefaultDeleteHandler<WorkOrder>(
                    resource.GetResource<WorkOrderByIdResourceURI>().GetUriVariableValueArray("ID"));
            }

            if(resource.IsResourceType(typeof(WorkOrderIDTeamTeamIDResourceURI)))
            {
                var uri = resource.GetResource<WorkOrderIDTeamTeamIDResourceURI>();
                var teamIds = uri.GetUriVariableValueArray("TeamID");

                // The TeamID values must pass the membership check. Otherwise control drops to the
                // exception at the end.
                if (idCtx.AuthenticatedUser.IsUserInTeams(teamIds))
                {
                    long teamId = uri.GetLongUriVariableValue("TeamID");
                    var repo = IoC.Container.Resolve<WorkOrderRepository>();
                    // Each ID is loaded first, and one found in another account stops the request
                    // before anything is deleted. A missing ID does not stop it here and is passed
                    // on to DefaultDeleteHandler.
                    foreach (var id in uri.GetUriVariableValueArray("ID"))
                    {
                        var wo = repo.GetByID(id);
                        if (wo != null && !wo.IsInAccount(teamId))
                        {
                            return new ExtendedResRep(new WorkOrderResource())
                            {
                                Errors = new[] {ResourceNotFoundLabels.WorkOrderNotFoundOrDeleted.ToString()}
                            };
                        }
                    }
                    return DefaultDeleteHandler<WorkOrder>(
                        uri.GetUriVariableValueArray("ID"));
                }
            }

            // Reached for URI types not handled above and when the user fails the team membership
            // check.
            throw new Exception();
        }
    }
}
