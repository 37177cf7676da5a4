/*
 * Models a service level as an entity with history that owns three child collections: working
 * hours per weekday, escalation times per priority and blocked dates. Each child points back to
 * its service level through a ServiceLevel property. The owner creates the lists itself and
 * exposes them through getter-only properties, so callers add, remove or clear items in place
 * rather than swapping a list. ServiceLevelRepository finds service levels by filter, deleted or
 * not, and looks up the default one whose ID the options service holds. The labels class carries
 * the validation messages for these entities.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Renridor.ServiceDesk.HelpDesk.Configuration;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement
{
    /// <summary>
    /// The working hours of each weekday, the escalation time of each priority and the days off
    /// under which incidents are served.
    /// </summary>
    [Component]
    public class ServiceLevel : EntityWithHistory
    {
        /// <summary>
        /// Each list starts empty, so a new service level has no working hours, escalation times or
        /// blocked dates until items are added, and the getters never return null.
        /// </summary>
        private ICollection<WorkingHour> _workingHours = new List<WorkingHour>();
        private ICollection<PriorityEscalationTime> _priorityEscalationTimes = new List<PriorityEscalationTime>();
        private ICollection<BlockedDate> _blockedDates = new List<BlockedDate>();

        public virtual string Name { get; set; }
        public virtual string Description { get; set; }

        public virtual ICollection<WorkingHour> WorkingHours
        {
            get { return _workingHours; }
        }

        public virtual ICollection<PriorityEscalationTime> PriorityEscalationTimes
        {
            get { return _priorityEscalationTimes; }
        }

        public virtual ICollection<BlockedDate> BlockedDates
        {
            get { return _blockedDates; }
        }

        /// <summary>
        /// Empties the existing list in place; the collection object itself stays the same, since
        /// the property has no setter.
        /// </summary>
        public virtual void ClearPriorityEscalationTimes()
        {
            _priorityEscalationTimes.Clear();
        }
    }

    /// <summary>
    /// The service hours of one weekday (1 is Monday, 7 Sunday); only the time of day is used.
    /// </summary>
    [Component]
    public class WorkingHour : EntityBase
    {
        public virtual ServiceLevel ServiceLevel { get; set; }
        public virtual byte DayOfTheWeek { get; set; }
        public virtual DateTime StartTime { get; set; }
        public virtual DateTime EndTime { get; set; }
        public virtual bool Active { get; set; }
    }

    /// <summary>
    /// The time within which an incident of the priority must be dealt with.
    /// </summary>
    [Component]
    public class PriorityEscalationTime : EntityBase
    {
        public virtual ServiceLevel ServiceLevel { get; set; }
        public virtual Priority Priority { get; set; }
        /// <summary>
        /// Hours and Minutes together give the escalation time, so 1 and 30 stand for 90 minutes;
        /// the labels below bound only the minutes, to 0 through 59.
        /// </summary>
        public virtual short Hours { get; set; }
        public virtual short Minutes { get; set; }
    }

    /// <summary>
    /// A day on which the service level gives no service.
    /// </summary>
    [Component]
    public class BlockedDate : EntityBase
    {
        public virtual ServiceLevel ServiceLevel { get; set; }
        public virtual DateTime Date { get; set; }
    }

    [Component]
    public class ServiceLevelRepository : FilteredRepository<ServiceLevel>
    {
        public ServiceLevelRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        /// <summary>
        /// Turns Find's result into a list, whereas FindDeletedByFilter hands Find's result back
        /// unchanged; apart from that, the two differ only in the deleted flag they pass to Find.
        /// </summary>
        public virtual IList FindByFilter(NameValueCollection filter)
        {
            return ToList(Find(false, filter));
        }

        public virtual IEnumerable FindDeletedByFilter(NameValueCollection filter)
        {
            return Find(true, filter);
        }

        /// <summary>
        /// The service level the settings name as default.
        /// </summary>
        public virtual ServiceLevel GetDefaultServiceLevel()
        {
            // Resolves the options service from the container on every call and passes its
            // DefaultServiceLevel to GetByID, so the result is whichever service level has that
            // ID.
            return GetByID(IoC.Container.Resolve<OptionsService>().DefaultServiceLevel);
        }
    }

    /// <summary>
    /// Each label pairs its English message with a fixed GUID.
    /// </summary>
    public class ServiceLevelValidationLabels : LanguageLabelsContainer
    {
        public static readonly ILabel BlockedDateInvalid = Label("A blocked date is not valid.").WithGuid("{4C2E8A61-93B7-4F0D-8E25-1A6D3B7C9E01}");
        public static readonly ILabel DefaultServiceLevelCannotBeDeleted = Label("The default service level cannot be deleted.").WithGuid("{4C2E8A61-93B7-4F0D-8E25-1A6D3B7C9E02}");
        public static readonly ILabel OperationStartTimeEndTimeMismatch = Label("The start of the working hours must not be later than their end.").WithGuid("{4C2E8A61-93B7-4F0D-8E25-1A6D3B7C9E03}");
        /// <summary>
        /// The stated ranges apply to the hour and minute parts of a working hour's StartTime and
        /// EndTime.
        /// </summary>
        public static readonly ILabel OperationTimeOutOfRange = Label("Working hours must be from 0 to 23 and minutes from 0 to 59.").WithGuid("{4C2E8A61-93B7-4F0D-8E25-1A6D3B7C9E04}");
        public static readonly ILabel PriorityEscalationTimeOutOfRange = Label("Escalation minutes must be from 0 to 59.").WithGuid("{4C2E8A61-93B7-4F0D-8E25-1A6D3B7C9E05}");
    }
}
