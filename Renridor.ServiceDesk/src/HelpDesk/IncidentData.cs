/*
 * Holds what an incident states (its texts, status, priority, people, units, origin and
 * service-level terms) in one object, so templates and history snapshots carry the same shape and
 * can be copied into one another. CopyFrom is the path for that copying:
 * IncidentTemplate.ConstructEntity uses it to seed a new incident, and IncidentHistoryEntry.Record
 * uses it to snapshot one.
 */
using Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// What an incident says; an incident template and each incident history entry hold one too.
    /// </summary>
    public class IncidentData : CategorisedData
    {

        /// <summary>
        /// New data, and so every new incident, template or history entry built on it, starts at
        /// Medium priority and New status until a caller or CopyFrom sets other values.
        /// </summary>
        public IncidentData()
        {
            Priority = Priority.Medium;
            Status = Status.New;
        }

        public virtual string Title { get; set; }
        public virtual string Description { get; set; }
        public virtual string Resolution { get; set; }
        public virtual string Note { get; set; }
        public virtual string Conversation { get; set; }
        public virtual Status Status { get; set; }
        public virtual Priority Priority { get; set; }
        public virtual IncidentInternalOrigin InternalOrigin { get; set; }
        public virtual User Contact { get; set; }
        public virtual User User { get; set; }
        public virtual BusinessUnit Account { get; set; }
        public virtual BusinessUnit Team { get; set; }
        public virtual Origin Origin { get; set; }
        public virtual ClosureClassification ClosureClassification { get; set; }
        public virtual Service Service { get; set; }
        public virtual ServiceLevel ServiceLevel { get; set; }
        public virtual ServiceLevelAgreement ServiceLevelAgreement { get; set; }

        /// <summary>
        /// Takes every value of the other data, with lists of its own.
        /// </summary>
        public virtual void CopyFrom(IncidentData source)
        {
            // Each value is assigned directly, so related entities such as Contact, Team or
            // Service end up as the same objects in both data; only the lists go through
            // CopyListsFrom.
            Title = source.Title;
            Description = source.Description;
            Resolution = source.Resolution;
            Note = source.Note;
            Conversation = source.Conversation;
            Status = source.Status;
            Priority = source.Priority;
            InternalOrigin = source.InternalOrigin;
            Contact = source.Contact;
            User = source.User;
            Account = source.Account;
            Team = source.Team;
            Origin = source.Origin;
            ClosureClassification = source.ClosureClassification;
            Service = source.Service;
            ServiceLevel = source.ServiceLevel;
            ServiceLevelAgreement = source.ServiceLevelAgreement;
            CopyListsFrom(source);
        }
    }
}
