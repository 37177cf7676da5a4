/*
 * Exposes service levels over GET, POST, PUT and DELETE for three URI types: the collection, a
 * single ID, and an ID addressed as deleted. GET and PUT branch on the requested URI type and read
 * IDs from the URI. POST and PUT first run range checks on working hours, escalation times and
 * blocked dates, then copy the body onto a ServiceLevel entity, run its ValidateForCheckin, and
 * commit. PUT on the deleted URI restores entities by clearing their Deleted flag, and DELETE
 * refuses any batch containing the default service level before handing off to the base class.
 */
using System;
using System.Net;
using Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(typeof (ServiceLevelResourceURI), typeof(ServiceLevelByIdResourceURI), typeof(ServiceLevelByIdDeletedResourceURI))]
    public class ServiceLevelResourceHandler : ResourceHandlerBase
    {
        public override object GetEmptyResource()
        {
            return new ServiceLevelResource();
        }

        #region GET handler (entity by id and function based)

        [ResourceGetHandler]
        public object GetHandler()
        {
            var repository = IoC.Container.Resolve<ServiceLevelRepository>();
            var resource = IoC.Container.Resolve<RequestedResource>();
            if (resource.IsResourceType(typeof(ServiceLevelByIdResourceURI)))
            {
                var id = resource.GetResource<ServiceLevelByIdResourceURI>().GetLongUriVariableValue("ID");
                // The entity is loaded only to check that it exists and is not deleted; the
                // returned resource is built from a fresh URI with the same ID, not from this
                // entity.
                var toReturn = repository.GetByID(id);
                // A missing or soft-deleted record returns an empty resource carrying
                // ServiceLevelNotFoundOrDeleted, with no HTTP status code set.
                if (toReturn == null || toReturn.Deleted)
                {
                    var nonexistentSL = new ServiceLevelResource();
                    return new ExtendedResRep(nonexistentSL) {Errors = new[] {ResourceNotFoundLabels.ServiceLevelNotFoundOrDeleted.ToString()}};
                }
                else
                {
                    return new ExtendedResRep(new ServiceLevelResource(new ServiceLevelByIdResourceURI(id)));
                }
            }

            if (resource.IsResourceType(typeof(ServiceLevelByIdDeletedResourceURI)))
            {
                var id = resource.GetResource<ServiceLevelByIdDeletedResourceURI>().GetLongUriVariableValue("ID");
                var toReturn = repository.GetByID(id);
                // The deleted URI inverts the check: it succeeds only for a record that exists and
                // has Deleted set, so a live record gives ServiceLevelNotFoundOrUnDeleted.
                if (toReturn != null && toReturn.Deleted)
                {
                    return new ExtendedResRep(new ServiceLevelResource(resource.GetResource<ServiceLevelByIdDeletedResourceURI>()));
                }
                else
                {
                    var nonexistentSL = new ServiceLevelResource();
                    return new ExtendedResRep(nonexistentSL) {Errors = new[] {ResourceNotFoundLabels.ServiceLevelNotFoundOrUnDeleted.ToString()}};
                }
            }

            if (resource.IsResourceType(typeof(ServiceLevelResourceURI)))
            {
                return new ExtendedResRep(new ServiceLevelResource());
            }

            // Reached only when the requested URI is none of the three types listed in the
            // ResourceHandler attribute.
            throw new ApplicationException("Cannot find proper initializer for resource: " + resource.Resource);
        }

        #endregion

        #region POST, PUT, DELETE handlers

        [ResourcePostHandler]
        public object PostHandler(ServiceLevelResource data)
        {
            // The range checks run before any transaction is opened, so a bad body returns before
            // an entity is created.
            var validationResult = Validate(data);
            if (validationResult != null)
            {
                return new ExtendedResRep(data) {Errors = new[] {validationResult.Message}};
            }

            IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            using (ITransaction transaction = unitOfWork.BeginTransaction())
            {
                // The entity comes from IEntityFactory and is filled by CopyTo; ValidateForCheckin
                // then runs the entity's own check-in validation after the handler's range checks.
                var serviceLevel = IoC.Container.Resolve<IEntityFactory>().CreateEntity<ServiceLevel>();

                data.CopyTo(serviceLevel);

                ValidationResult result = serviceLevel.ValidateForCheckin();
                if (!result.IsValid)
                {
                    // Returning here leaves the transaction uncommitted when the using block
                    // disposes it.
                    return new ExtendedResRep(data) { Errors = new[] { new ValidationStringifier(result).Message } };
                }

                var repository = IoC.Container.Resolve<IDataRepository>();
                repository.Add(serviceLevel);

                transaction.Commit();
                // The ID is read after Commit and used to build the URI of the new resource, which
                // is returned with status 201 Created.
                long id = serviceLevel.ID;

                SetStatusCode(HttpStatusCode.Created);
                return new ExtendedResRep(new ServiceLevelResource(new ServiceLevelByIdResourceURI(id)));
            }
        }

        [ResourcePutHandler]
        public object PutHandler(ServiceLevelResource data)
        {
            // A null body skips the range checks. The restore branch reads no body, and the by-ID
            // branch below rejects it before calling CopyTo.
            if (data != null)
            {
                var validationResult = Validate(data);
                if (validationResult != null)
                {
                    return new ExtendedResRep() { Errors = new[] { validationResult.Message } };
                }
            }

            var resource = IoC.Container.Resolve<RequestedResource>();
            
            var repository = IoC.Container.Resolve<ServiceLevelRepository>();
            var dataRepository = IoC.Container.Resolve<IDataRepository>();
            var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            
            if (resource.IsResourceType(typeof(ServiceLevelByIdDeletedResourceURI)))
            {
                // ID holds an array, so one request can restore several service levels.
                var serviceLevelIds = resource.GetResource<ServiceLevelByIdDeletedResourceURI>().GetUriVariableValueArray("ID");
                // Every ID is checked for existence before any is restored, so one unknown ID
                // rejects the whole request with nothing changed; the check does not look at
                // Deleted, so an ID that is already live passes and is simply saved again with
                // Deleted false.
                foreach (var serviceLevelId in serviceLevelIds)
                {
                    if (repository.GetByID(serviceLevelId) == null)
                    {
                        return new ExtendedResRep(new ServiceLevelResource()) {Errors = new[] {ResourceNotFoundLabels.ServiceLevelNotFoundOrUnDeleted.ToString()}};
                    }
                }
                foreach (var serviceLevelId in serviceLevelIds)
                {
                    var serviceLevel = repository.GetByID(serviceLevelId);
                    // Each restore commits in its own transaction, so if a later save throws, the
                    // earlier ones stay restored.
                    using(var transaction = unitOfWork.BeginTransaction())
                    {
                        serviceLevel.Deleted = false;
                        dataRepository.Add(serviceLevel);
                        transaction.Commit();
                    }
                }
            }
            else if (resource.IsResourceType(typeof(ServiceLevelByIdResourceURI)))
            {
                using (var transaction = unitOfWork.BeginTransaction())
                {
                    var serviceLevelId = resource.GetResource<ServiceLevelByIdResourceURI>().GetLongUriVariableValue("ID");
                    var serviceLevel = repository.GetByID(serviceLevelId);
                    // The body check comes after the lookup but before the existence check, so a
                    // null body yields 400 Bad Request even for an ID that does not exist; the
                    // transaction is left uncommitted on every early return.
                    if (data == null)
                    {
                        SetStatusCode(HttpStatusCode.BadRequest);
                        return new ExtendedResRep();
                    }
                    // Unlike GET by ID, this branch does not check Deleted, so a soft-deleted
                    // service level can still be updated through this URI.
                    if (serviceLevel == null)
                    {
                        return new ExtendedResRep(new ServiceLevelResource()) {Errors = new[] {ResourceNotFoundLabels.ServiceLevelNotFoundOrDeleted.ToString()}};
                    }

                    data.CopyTo(serviceLevel);

                    ValidationResult result = serviceLevel.ValidateForCheckin();
                    if (!result.IsValid)
                    {
                        return new ExtendedResRep() { Errors = new[] { new ValidationStringifier(result).Message } };
                    }

                    dataRepository.Add(serviceLevel);

                    transaction.Commit();
                }
            }
            // Reached on success, and also when the URI is the plain collection type, for which
            // PUT changes nothing.
            return null;
        }

        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            var resource = IoC.Container.Resolve<RequestedResource>();
            // The IDs are read through ServiceLevelByIdResourceURI as an array, so several service
            // levels can be deleted in one request.
            long[] ids = resource.GetResource<ServiceLevelByIdResourceURI>().GetUriVariableValueArray("ID");
            var serviceLevelRepository = IoC.Container.Resolve<ServiceLevelRepository>();
            var defaultServiceLevelInListOfIdsToDelete = false;
            // GetDefaultServiceLevel is called once per ID. If any ID equals the default's ID, the
            // whole batch is refused: deleting IDs 3 and 7 when the default is 7 deletes neither.
            foreach (var idToDelete in ids)
            {
                if (serviceLevelRepository.GetDefaultServiceLevel().ID == idToDelete)
                {
                    defaultServiceLevelInListOfIdsToDelete = true;
                }
            }
            if (defaultServiceLevelInListOfIdsToDelete)
            {
                return
                    new ExtendedResRep{
                        Errors = new[] 
                            { 
                                new ValidationStringifier(ServiceLevelValidationLabels.DefaultServiceLevelCannotBeDeleted.ToString()).Message 
                            }
                    };
            }
            // The deletion of the checked IDs is left to the base class's DefaultDeleteHandler.
            return DefaultDeleteHandler<ServiceLevel>(ids);
        }

        #endregion

        #region validation

        /// <summary>
        /// Runs the range and format checks in a fixed order: Monday to Friday, then Sunday, then
        /// Saturday, then the five priority escalations, then the blocked dates. It returns only
        /// the first failure, or null when all pass. A null resource or any null nested value
        /// throws NullReferenceException here.
        /// </summary>
        private ValidationStringifier Validate(ServiceLevelResource resource)
        {
            ValidationStringifier workingHoursValidationResult = ValidateWorkingHours(resource.MondayWorkingHours.Value);
            if (workingHoursValidationResult != null)
            {
                return workingHoursValidationResult;
            }
            
            workingHoursValidationResult = ValidateWorkingHours(resource.TuesdayWorkingHours.Value);
            if (workingHoursValidationResult != null)
            {
                return workingHoursValidationResult;
            }

            workingHoursValidationResult = ValidateWorkingHours(resource.WednesdayWorkingHours.Value);
            if (workingHoursValidationResult != null)
            {
                return workingHoursValidationResult;
            }

            workingHoursValidationResult = ValidateWorkingHours(resource.ThursdayWorkingHours.Value);
            if (workingHoursValidationResult != null)
            {
                return workingHoursValidationResult;
            }

            workingHoursValidationResult = ValidateWorkingHours(resource.FridayWorkingHours.Value);
            if (workingHoursValidationResult != null)
            {
                return workingHoursValidationResult;
            }

            workingHoursValidationResult = ValidateWorkingHours(resource.SundayWorkingHours.Value);
            if (workingHoursValidationResult != null)
            {
                return workingHoursValidationResult;
            }

            workingHoursValidationResult = ValidateWorkingHours(resource.SaturdayWorkingHours.Value);
            if (workingHoursValidationResult != null)
            {
                return workingHoursValidationResult;
            }

            ValidationStringifier escalationTimeValidationResult = ValidateEscalationTime(resource.PlanningPriorityEscalation.Value);
            if (escalationTimeValidationResult != null)
            {
                return escalationTimeValidationResult;
            }

            escalationTimeValidationResult = ValidateEscalationTime(resource.LowPriorityEscalation.Value);
            if (escalationTimeValidationResult != null)
            {
                return escalationTimeValidationResult;
            }

            escalationTimeValidationResult = ValidateEscalationTime(resource.MediumPriorityEscalation.Value);
            if (escalationTimeValidationResult != null)
            {
                return escalationTimeValidationResult;
            }

            escalationTimeValidationResult = ValidateEscalationTime(resource.HighPriorityEscalation.Value);
            if (escalationTimeValidationResult != null)
            {
                return escalationTimeValidationResult;
            }

            escalationTimeValidationResult = ValidateEscalationTime(resource.CriticalPriorityEscalation.Value);
            if (escalationTimeValidationResult != null)
            {
                return escalationTimeValidationResult;
            }

            ValidationStringifier blockedDatesValidationResult = ValidateBlockedDateFormat(resource);
            if (blockedDatesValidationResult != null)
            {
                return blockedDatesValidationResult;
            }

            return null;
        }

        private ValidationStringifier ValidateWorkingHours(ServiceLevelWorkingHoursResource resource)
        {
            // Each of the four fields must be within 0 to 23 for hours or 0 to 59 for minutes;
            // otherwise OperationTimeOutOfRange is returned before the order check runs.
            if (
                resource.StartTimeHours.Value <= 23 && 
                resource.StartTimeHours.Value >= 0 &&
                resource.StartTimeMinutes.Value <= 59 && 
                resource.StartTimeMinutes.Value >= 0 &&
                resource.EndTimeHours.Value <= 23 && 
                resource.EndTimeHours.Value >= 0 && 
                resource.EndTimeMinutes.Value <= 59 && 
                resource.EndTimeMinutes.Value >= 0)
            {
                // Start must not be after end within one day. 09:30 to 09:15 fails on the minute
                // test and 22:00 to 06:00 fails on the hour test, so no range can cross midnight,
                // while an equal start and end such as 09:00 to 09:00 passes.
                if (resource.StartTimeHours.Value == resource.EndTimeHours.Value && resource.StartTimeMinutes.Value > resource.EndTimeMinutes.Value)
                {
                    return new ValidationStringifier(ServiceLevelValidationLabels.OperationStartTimeEndTimeMismatch.ToString());
                }
                else if (resource.StartTimeHours.Value > resource.EndTimeHours.Value)
                {
                    return new ValidationStringifier(ServiceLevelValidationLabels.OperationStartTimeEndTimeMismatch.ToString());
                }
                else
                {
                    return null;                        
                }
            }
            else
            {
                return new ValidationStringifier(ServiceLevelValidationLabels.OperationTimeOutOfRange.ToString());
            }
        }

        private ValidationStringifier ValidateEscalationTime(ServiceLevelPriorityEscalationResource resource)
        {
            // Only TimeLimitMinutes is checked, and only against 0 to 59, so 60 is rejected with
            // PriorityEscalationTimeOutOfRange while 59 passes.
            if (resource.TimeLimitMinutes.Value <= 59 && resource.TimeLimitMinutes.Value >= 0)
            {
                return null;
            }
            else
            {
                return new ValidationStringifier(ServiceLevelValidationLabels.PriorityEscalationTimeOutOfRange.ToString());
            }
        }

        private ValidationStringifier ValidateBlockedDateFormat(ServiceLevelResource resource)
        {
            // An empty list passes, and the first entry that fails to parse stops the loop.
            foreach (var blockedDate in resource.BlockedDates.Value)
            {
                try
                {
                    // DateTime.Parse follows the current thread culture, so which strings are
                    // accepted depends on the server's culture settings; the parsed value is
                    // discarded and only success matters.
                    DateTime.Parse(blockedDate.Date.Value);
                }
                catch(Exception)
                {
                    // Any exception counts, including ArgumentNullException for a null date
                    // string, and maps to BlockedDateInvalid.
                    return new ValidationStringifier(ServiceLevelValidationLabels.BlockedDateInvalid.ToString());
                }
            }
            return null;
        }

        #endregion
    }
}
