using System;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// What a work order says; a work order template and each work order history entry hold one
    /// too.
    /// </summary>
    public class WorkOrderData : CategorisedData
    {

        public WorkOrderData()
        {
            Priority = Priority.Medium;
        }

        public virtual string Title { get; set; }
        public virtual string Description { get; set; }
        public virtual string Note { get; set; }
        public virtual DateTime? Deadline { get; set; }
        public virtual Priority Priority { get; set; }
        public virtual WorkOrderStatus Status { get; set; }
        public virtual User Contact { get; set; }
        public virtual User User { get; set; }
        public virtual BusinessUnit Account { get; set; }
        public virtual BusinessUnit Team { get; set; }
        public virtual Incident AttachedToIncident { get; set; }

        /// <summary>
        /// Takes every value of the other data, with lists of its own.
        /// </summary>
        public virtual void CopyFrom(WorkOrderData source)
        {
            Title = source.Title;
            Description = source.Description;
            Note = source.Note;
            Deadline = source.Deadline;
            Priority = source.Priority;
            Status = source.Status;
            Contact = source.Contact;
            User = source.User;
            Account = source.Account;
            Team = source.Team;
            AttachedToIncident = source.AttachedToIncident;
            CopyListsFrom(source);
        }
    }
}
