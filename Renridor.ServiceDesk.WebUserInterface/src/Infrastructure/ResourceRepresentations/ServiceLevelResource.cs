using System;
using System.Collections.Generic;
using System.Net;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using POHD=Renridor.ServiceDesk.HelpDesk;
using IoC=Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    #region Service Level Management
    /// <summary>
    /// Service Level Working Hours Resource Representation Fragment
    /// </summary>
    public class ServiceLevelWorkingHoursResource : ResourceRepresentationFragment<ServiceLevelWorkingHoursResource>
    {
        /// <summary>
        /// Hour and minute parts of the day's start and end time; AddWorkingHoursEntity joins each
        /// pair as "H:M" and parses it, so hours must be 0 to 23 and minutes 0 to 59.
        /// </summary>
        public readonly Property<int> StartTimeHours = new Property<int>();
        public readonly Property<int> StartTimeMinutes = new Property<int>();
        public readonly Property<int> EndTimeHours = new Property<int>();
        public readonly Property<int> EndTimeMinutes = new Property<int>();
        /// <summary>
        /// Kept alongside the times so an inactive day still round-trips its hours.
        /// </summary>
        public readonly Property<bool> Active = new Property<bool>();
    }
    /// <summary>
    /// Service Level Priority Escalation Resource Representation Fragment
    /// </summary>
    public class ServiceLevelPriorityEscalationResource : ResourceRepresentationFragment<ServiceLevelPriorityEscalationResource>
    {
        /// <summary>
        /// A limit of 0 hours and 0 minutes means no escalation rule; SavePriorityEscalation stores
        /// nothing for it.
        /// </summary>
        public readonly Property<int> TimeLimitHours = new Property<int>();
        public readonly Property<int> TimeLimitMinutes = new Property<int>();
    }
    /// <summary>
    /// A Service Level Blocked Date Resource Representation Fragment
    /// </summary>
    public class ServiceLevelBlockedDateResource : ResourceRepresentationFragment<ServiceLevelBlockedDateResource>
    {
        /// <summary>
        /// Written as "yyyy/MM/dd" on load and read back with DateTime.Parse on save.
        /// </summary>
        public readonly Property<string> Date = new Property<string>();      
    }

    /// <summary>
    /// Service Level Resrouce Representation
    /// </summary>
    public class ServiceLevelResource : ResourceRepresentation<ServiceLevelResource>
    {
        /// <summary>
        /// The name of the service level
        /// </summary>
        public readonly Property<string> Name = new Property<string>();
        /// <summary>
        /// The description of the service level
        /// </summary>
        public readonly Property<string> Description = new Property<string>();
        /// <summary>
        /// Determines if the entity has been deleted
        /// </summary>
        public readonly Property<bool> Deleted = new Property<bool>();
        /// <summary>
        ///  The monday working hours for the entity.
        /// </summary>
        public readonly Property<ServiceLevelWorkingHoursResource> MondayWorkingHours = new Property<ServiceLevelWorkingHoursResource>();
        /// <summary>
        /// The tuesday working hours for the entity
        /// </summary>
        public readonly Property<ServiceLevelWorkingHoursResource> TuesdayWorkingHours = new Property<ServiceLevelWorkingHoursResource>();
        /// <summary>
        /// The wednesday working hours for the enitty.
        /// </summary>
        public readonly Property<ServiceLevelWorkingHoursResource> WednesdayWorkingHours = new Property<ServiceLevelWorkingHoursResource>();
        /// <summary>
        /// The thursday working hours for the entity
        /// </summary>
        public readonly Property<ServiceLevelWorkingHoursResource> ThursdayWorkingHours = new Property<ServiceLevelWorkingHoursResource>();
        /// <summary>
        /// The friday working hours for the entity
        /// </summary>
        public readonly Property<ServiceLevelWorkingHoursResource> FridayWorkingHours = new Property<ServiceLevelWorkingHoursResource>();
        /// <summary>
        /// The saturday working hours for the entity
        /// </summary>
        public readonly Property<ServiceLevelWorkingHoursResource> SaturdayWorkingHours = new Property<ServiceLevelWorkingHoursResource>();
        /// <summary>
        /// The sunday working hours for the entity
        /// </summary>
        public readonly Property<ServiceLevelWorkingHoursResource> SundayWorkingHours = new Property<ServiceLevelWorkingHoursResource>();
        /// <summary>
        /// The Blocked Dates Assocuated with the service level.
        /// </summary>
        public readonly Property<ServiceLevelBlockedDateResource[]> BlockedDates = new Property<ServiceLevelBlockedDateResource[]>();
        /// <summary>
        /// The planing priority escalation rule for the entity
        /// </summary>
        public readonly Property<ServiceLevelPriorityEscalationResource> PlanningPriorityEscalation = new Property<ServiceLevelPriorityEscalationResource>();
        /// <summary>
        /// The low priority escalation rule for the entity
        /// </summary>
        public readonly Property<ServiceLevelPriorityEscalationResource> LowPriorityEscalation = new Property<ServiceLevelPriorityEscalationResource>();
        /// <summary>
        /// The medium priority escalation rule for the entity
        /// </summary>
        public readonly Property<ServiceLevelPriorityEscalationResource> MediumPriorityEscalation = new Property<ServiceLevelPriorityEscalationResource>();
        /// <summary>
        /// The high priority escalation rule for the entity
        /// </summary>
        public readonly Property<ServiceLevelPriorityEscalationResource> HighPriorityEscalation = new Property<ServiceLevelPriorityEscalationResource>();
        /// <summary>
        /// The critical priority escalation rule for the entity
        /// </summary>
        public readonly Property<ServiceLevelPriorityEscalationResource> CriticalPriorityEscalation = new Property<ServiceLevelPriorityEscalationResource>();
        /// <summary>
        /// The person that created this service level
        /// </summary>
        public readonly Property<PersonResourceFragment> CreatedBy = new Property<PersonResourceFragment>();
        /// <summary>
        /// The person that last modified this service level
        /// </summary>
        public readonly Property<PersonResourceFragment> ModifiedBy = new Property<PersonResourceFragment>();
        /// <summary>
        /// The date and time this service level was last modified
        /// </summary>
        public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();
        /// <summary>
        /// The date and time this service level was created
        /// </summary>
        public readonly Property<DateTime> CreatedOn = new Property<DateTime>();

        /// <summary>
        /// Resolved per instance, so every resource constructed (including by the default
        /// constructor on post) pulls these from the container.
        /// </summary>
        private readonly IEntityFactory _entityFactory = IoC.Container.Resolve<IEntityFactory>();
        private readonly NotificationRuleRepository _notificationRuleRepository = IoC.Container.Resolve<NotificationRuleRepository>();
        private readonly Renridor.ServiceDesk.Infrastructure.DataAccess.IDataRepository _dataRepository = IoC.Container.Resolve<Renridor.ServiceDesk.Infrastructure.DataAccess.IDataRepository>();
        /// <summary>
        /// The default constructor for the entity, required to allow the resource to be created via http post.
        /// </summary>
        public ServiceLevelResource()
            : base(new ServiceLevelResourceURI())
        {
            // A fresh entity gives a new resource empty weekdays, zero escalation limits and no
            // blocked dates, so CopyTo can run on it without null fragments.
            Initialise(this._entityFactory.CreateEntity<Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.ServiceLevel>());
        }
        /// <summary>
        /// The constructor required to allow the resource to be converted from an entoty by ID.
        /// </summary>
        public ServiceLevelResource(ServiceLevelByIdResourceURI serviceLevelByIdResource)
            : base(serviceLevelByIdResource)
        {
            Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.ServiceLevelRepository serviceLevelRepository = IoC.Container.Resolve<Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.ServiceLevelRepository>();
            string id = serviceLevelByIdResource.GetUriVariableValue("ID");
            // Convert.ToInt64 throws on a non-numeric ID; a missing ID variable gives 0.
            Initialise(serviceLevelRepository.GetNotDeletedByID(Convert.ToInt64(id)));            
        }
        /// <summary>
        /// The constructor required to allow the resource to be converted from a deleted entoty by ID.
        /// </summary>
        public ServiceLevelResource(ServiceLevelByIdDeletedResourceURI serviceLevelByIdDeletedResource)
            : base(serviceLevelByIdDeletedResource)
        {
            Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.ServiceLevelRepository serviceLevelRepository = IoC.Container.Resolve<Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.ServiceLevelRepository>();
            string id = serviceLevelByIdDeletedResource.GetUriVariableValue("ID");
            // Same as the by-ID constructor but reads only deleted service levels, so one ID
            // resolves through exactly one of the two URIs.
            Initialise(serviceLevelRepository.GetDeletedByID(Convert.ToInt64(id)));            
        }
        /// <summary>
        /// Copies the resources components to a given entity
        /// </summary>
        /// <param name="entity">The entity to copy the resource to</param>
        public void CopyTo(Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.ServiceLevel entity)
        {
            // Name and Description are HTML-decoded, since Initialise HTML-encodes them on the way
            // out.
            entity.Name = WebUtility.HtmlDecode(this.Name.Value);
            entity.Description = WebUtility.HtmlDecode(this.Description.Value);          
            // Both save steps delete and rebuild their child rows, so the resource must carry
            // every weekday, escalation and blocked date, not only the changed ones.
            this.SaveOperationalTime(entity);
            SavePriorityEscalation(entity);
        }

        /// <summary>
        /// Set the properties based on the values of the entity
        /// </summary>
        /// <param name="serviceLevel">The entity to get the values of the properties from</param>
        private void Initialise(Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.ServiceLevel serviceLevel)
        {
            this.ID.Value = serviceLevel.ID;
            // Encoded for output; CopyTo decodes.
            this.Name.Value = HtmlTagConverter.HtmlEncode(serviceLevel.Name);
            this.Description.Value = HtmlTagConverter.HtmlEncode(serviceLevel.Description);
            this.Deleted.Value = serviceLevel.Deleted;
            this.LoadOperationalTime(serviceLevel);     
            this.LoadPriorityEscalation(serviceLevel);
            this.ModifiedOn.Value = serviceLevel.ModifiedOn;
            this.CreatedOn.Value = serviceLevel.CreatedOn;


            // A null creator still yields an empty person fragment, so clients always see the
            // property.
            if (serviceLevel.CreatedBy == null)
            {
                this.CreatedBy.Value = new PersonResourceFragment();
            }
            else if (serviceLevel.CreatedBy.Deleted)
            {
                // Deleted people are linked through the deleted-by-ID URIs so the link still
                // resolves; account users map to contacts, others to users.
                if (serviceLevel.CreatedBy.IsAccountUser)
                {
                    this.CreatedBy.Value = new ContactResourceFragment(new ContactByIdDeletedResourceURI(serviceLevel.CreatedBy.ID));
                }
                else
                {
                    this.CreatedBy.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(serviceLevel.CreatedBy.ID));
                }
            }
            else
            {
                if (serviceLevel.CreatedBy.IsAccountUser)
                {
                    this.CreatedBy.Value = new ContactResourceFragment(new ContactByIdResourceURI(serviceLevel.CreatedBy.ID));
                }
                else
                {
                    this.CreatedBy.Value = new UserResourceFragment(new UserByIdResourceURI(serviceLevel.CreatedBy.ID));
                }
            }


            // Same mapping as CreatedBy: null gives an empty fragment, deleted people use the
            // deleted-by-ID URIs.
            if (serviceLevel.ModifiedBy == null)
            {
                this.ModifiedBy.Value = new PersonResourceFragment();
            }
            else if (serviceLevel.ModifiedBy.Deleted)
            {

                if (serviceLevel.ModifiedBy.IsAccountUser)
                {
                    this.ModifiedBy.Value = new ContactResourceFragment(new ContactByIdDeletedResourceURI(serviceLevel.ModifiedBy.ID));
                }
                else
                {
                    this.ModifiedBy.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(serviceLevel.ModifiedBy.ID));
                }
            }
            else
            {

                if (serviceLevel.ModifiedBy.IsAccountUser)
                {
                    this.ModifiedBy.Value = new ContactResourceFragment(new ContactByIdResourceURI(serviceLevel.ModifiedBy.ID));
                }
                else
                {
                    this.ModifiedBy.Value = new UserResourceFragment(new UserByIdResourceURI(serviceLevel.ModifiedBy.ID));
                }
            }
        }
        //--------------------------------------
        //                                     |
        // PRIORITY ESCLATION SAVE             |
        //                                     |
        //--------------------------------------
        /// <summary>
        /// Adds a priority escalation timing entity for a service level provided it is valid
        /// </summary>
        /// <param name="priority">The priority this rule relates to</param>
        /// <param name="resRep">The Priorty Escalation Ressource Representation data</param>
        /// <param name="entity">The service level that created the escalation time for.</param>
        private void AddPriorityEscalationEntity(Priority priority, Property<ServiceLevelPriorityEscalationResource> resRep, Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.ServiceLevel entity)
        {
            // The casts to Int16 wrap silently for values beyond 32767 rather than throwing.
            Int16 hours = (Int16)resRep.Value.TimeLimitHours.Value;
            Int16 minutes = (Int16)resRep.Value.TimeLimitMinutes.Value;

            // Zero hours and zero minutes means no limit, so no row is kept for that priority.
            if (hours == 0 && minutes == 0) return;

            Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.PriorityEscalationTime psc = this._entityFactory.CreateEntity<Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.PriorityEscalationTime>();
            psc.Priority = priority;
            psc.Hours = hours;
            psc.Minutes = minutes;
            psc.ServiceLevel = entity;
            entity.PriorityEscalationTimes.Add(psc);

        }
        /// <summary>
        /// Saves the Priority Escalation Resource Representations to Entity Representations
        /// </summary>
        /// <param name="entity">The entity to add the priority escalation times to.</param>
        private void SavePriorityEscalation(Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.ServiceLevel entity)
        {
            // Children are deleted from the data store before the collection is cleared, otherwise
            // the old rows would remain as orphans next to the new ones.
            foreach (Renridor.ServiceDesk.Infrastructure.Domain.IEntity et in entity.PriorityEscalationTimes)
            {
                this._dataRepository.Delete(et);
            }
            entity.ClearPriorityEscalationTimes();

            // Each call dereferences resRep.Value, so all five escalation fragments must be
            // present in the posted resource.
            this.AddPriorityEscalationEntity(Priority.Planning, this.PlanningPriorityEscalation, entity);
            this.AddPriorityEscalationEntity(Priority.Low, this.LowPriorityEscalation, entity);
            this.AddPriorityEscalationEntity(Priority.Medium, this.MediumPriorityEscalation, entity);
            this.AddPriorityEscalationEntity(Priority.High, this.HighPriorityEscalation, entity);
            this.AddPriorityEscalationEntity(Priority.Critical, this.CriticalPriorityEscalation, entity);
        }
        /// <summary>
        /// Assigns Priority Escalation Entity Values to their respective Service Level Priority Esclation Resoruce Representation
        /// </summary>
        private void SetPriorityEscalation(Property<ServiceLevelPriorityEscalationResource> resRep, Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.PriorityEscalationTime escalation)
        {
            // Called once per stored escalation; if a priority has several rows the last one read
            // wins.
            resRep.Value.TimeLimitHours.Value = escalation.Hours;
            resRep.Value.TimeLimitMinutes.Value = escalation.Minutes;
        }
        /// <summary>
        /// Sets the Priority Escalation Entity Values to Service Level Priority Escalation Ressource Representation Fragement
        /// </summary>
        /// <param name="entity"></param>
        private void LoadPriorityEscalation(Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.ServiceLevel entity)
        {

            // Every priority gets an empty fragment first, so priorities with no stored rule
            // report 0 hours and 0 minutes instead of null.
            this.PlanningPriorityEscalation.Value = new ServiceLevelPriorityEscalationResource();
            this.LowPriorityEscalation.Value = new ServiceLevelPriorityEscalationResource();
            this.MediumPriorityEscalation.Value = new ServiceLevelPriorityEscalationResource();
            this.HighPriorityEscalation.Value = new ServiceLevelPriorityEscalationResource();
            this.CriticalPriorityEscalation.Value = new ServiceLevelPriorityEscalationResource();

            foreach (Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.PriorityEscalationTime escalation in entity.PriorityEscalationTimes)
            {
                Priority priority = escalation.Priority;

                // Priorities outside Planning to Critical are skipped, relying on that range being
                // contiguous in the enum.
                if (priority > Priority.Critical || priority < Priority.Planning) continue;

                switch (priority)
                {
                    case Priority.Planning:
                        this.SetPriorityEscalation(this.PlanningPriorityEscalation, escalation);
                        break;
                    case Priority.Low:
                        this.SetPriorityEscalation(this.LowPriorityEscalation, escalation);
                        break;
                    case Priority.Medium:
                        this.SetPriorityEscalation(this.MediumPriorityEscalation, escalation);
                        break;
                    case Priority.High:
                        this.SetPriorityEscalation(this.HighPriorityEscalation, escalation);
                        break;
                    case Priority.Critical:
                        this.SetPriorityEscalation(this.CriticalPriorityEscalation, escalation);
                        break;
                }
            }

        }
        // -----------------------
        //                        |
        // OPERATIONAL TIMES SAVE |
        //                        |
        // -----------------------
        /// <summary>
        /// Assigns Working Hours Entity Values to their respective Service Level Working Hours Ressource Representation Fragements
        /// </summary>
        private void SetWorkingHoursEntity(Property<ServiceLevelWorkingHoursResource> resRep, byte dayOfTheWeek, Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.ServiceLevel entity)
        {
            // A fresh fragment means a weekday with no stored row reports 00:00 to 00:00,
            // inactive.
            resRep.Value = new ServiceLevelWorkingHoursResource();
            foreach (Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.WorkingHour wh in entity.WorkingHours)
            {
                // If several rows share a weekday, the last one read overwrites the others.
                if (wh.DayOfTheWeek == dayOfTheWeek)
                {
                    resRep.Value.StartTimeHours.Value = wh.StartTime.Hour;
                    resRep.Value.StartTimeMinutes.Value = wh.StartTime.Minute;
                    resRep.Value.EndTimeHours.Value = wh.EndTime.Hour;
                    resRep.Value.EndTimeMinutes.Value = wh.EndTime.Minute;
                    resRep.Value.Active.Value = wh.Active;
                }
            }
        }
        /// <summary>
        /// Sets the Working Hours and Blocked Date Entity Values to the Service Level Working Hours and Blocked Date Ressource Representation Fragements
        /// </summary>
        /// <param name="entity"></param>
        private void LoadOperationalTime(Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.ServiceLevel entity)
        {
            // Day numbers run 1 for Monday to 7 for Sunday; SaveOperationalTime must use the same
            // mapping.
            this.SetWorkingHoursEntity(this.MondayWorkingHours, 1, entity);
            this.SetWorkingHoursEntity(this.TuesdayWorkingHours, 2, entity);
            this.SetWorkingHoursEntity(this.WednesdayWorkingHours, 3, entity);
            this.SetWorkingHoursEntity(this.ThursdayWorkingHours, 4, entity);
            this.SetWorkingHoursEntity(this.FridayWorkingHours, 5, entity);
            this.SetWorkingHoursEntity(this.SaturdayWorkingHours, 6, entity);
            this.SetWorkingHoursEntity(this.SundayWorkingHours, 7, entity);

            List<ServiceLevelBlockedDateResource> blockedDates = new List<ServiceLevelBlockedDateResource>();
            ServiceLevelBlockedDateResource blockedDate;

            foreach (Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.BlockedDate date in entity.BlockedDates)
            {
                blockedDate = new ServiceLevelBlockedDateResource();
                // Fixed pattern but the current culture's date separator applies, since "/" is not
                // escaped.
                blockedDate.Date.Value = date.Date.ToString("yyyy/MM/dd");
                blockedDates.Add(blockedDate);
            }

            this.BlockedDates.Value = blockedDates.ToArray();
        }
        /// <summary>
        /// Adds a working hours entity for a service level.
        /// </summary>
        /// <param name="resRep">The Service Level Working Hours Resource Representation data</param>
        /// <param name="dayOfTheWeek">The day the working hour relates to</param>
        /// <param name="entity">The service level that created the working hours for.</param>
        private void AddWorkingHoursEntity(ServiceLevelWorkingHoursResource resRep, byte dayOfTheWeek, Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.ServiceLevel entity)
        {
            Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.WorkingHour wh = this._entityFactory.CreateEntity<Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.WorkingHour>();
            // Parsing "H:M" gives today's date with that time; only Hour and Minute are read back.
            // Example: 9 and 5 become "9:5", parsed as 09:05.
            wh.StartTime = DateTime.Parse(resRep.StartTimeHours.Value + ":" + resRep.StartTimeMinutes.Value);
            wh.EndTime = DateTime.Parse(resRep.EndTimeHours.Value + ":" + resRep.EndTimeMinutes.Value);
            wh.Active = resRep.Active.Value;
            wh.ServiceLevel = entity;
            wh.DayOfTheWeek = dayOfTheWeek;
            entity.WorkingHours.Add(wh);
        }
        /// <summary>
        /// Saves the Working Hours and Blocked Date Resource Representations to Entity Representations
        /// </summary>
        /// <param name="entity">The entity to add the working hours to.</param>
        private void SaveOperationalTime(Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.ServiceLevel entity)
        {
            // Old working hours are deleted and replaced, so each save writes exactly seven rows,
            // one per weekday.
            foreach (WorkingHour wh in entity.WorkingHours)
            {
                this._dataRepository.Delete(wh);
            }
            entity.WorkingHours.Clear();

            // A missing weekday fragment throws here, after the old rows were already deleted.
            this.AddWorkingHoursEntity(this.MondayWorkingHours.Value, 1, entity);
            this.AddWorkingHoursEntity(this.TuesdayWorkingHours.Value, 2, entity);
            this.AddWorkingHoursEntity(this.WednesdayWorkingHours.Value, 3, entity);
            this.AddWorkingHoursEntity(this.ThursdayWorkingHours.Value, 4, entity);
            this.AddWorkingHoursEntity(this.FridayWorkingHours.Value, 5, entity);
            this.AddWorkingHoursEntity(this.SaturdayWorkingHours.Value, 6, entity);
            this.AddWorkingHoursEntity(this.SundayWorkingHours.Value, 7, entity);

            foreach (BlockedDate item in entity.BlockedDates)
            {
                this._dataRepository.Delete(item);
            }
            entity.BlockedDates.Clear();

            // A null BlockedDates array throws here; an empty array leaves the service level with
            // no blocked dates.
            foreach (ServiceLevelBlockedDateResource date in this.BlockedDates.Value)
            {
                if (!string.IsNullOrEmpty(date.Date.Value))
                {
                    string dateString = date.Date.Value.Trim();
                    // Whitespace-only entries are skipped; any other unparseable text makes
                    // DateTime.Parse throw.
                    if (string.Empty != dateString)
                    {
                        BlockedDate blockedDate = this._entityFactory.CreateEntity<BlockedDate>();
                        blockedDate.Date = DateTime.Parse(dateString);
                        blockedDate.ServiceLevel = entity;
                        entity.BlockedDates.Add(blockedDate);
                    }
                }
            }
        }

    }
    #endregion
}
