using System;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement
{
    /// <summary>
    /// The incident events a notification is sent on; each value is the ID of its NotificationRule row.
    /// </summary>
    public enum NotificationRules
    {
        IncidentCreated = 1,
        IncidentAssigneeChanged = 2,
        IncidentBusinessUnitChanged = 3,
        IncidentUpdated = 4,
        IncidentStatusNew = 5,
        IncidentStatusInProgress = 6,
        IncidentStatusWaiting = 7,
        IncidentStatusResolved = 8,
        IncidentStatusCompleted = 9,
        IncidentStatusClosed = 10
    }

    /// <summary>
    /// Who of an incident's people a notification goes to.
    /// </summary>
    public enum UserToNotify
    {
        CurrentAssignee = 0,
        ServiceUser = 1,
        AssignedBusinessUnitMembers = 2,
        OldAssignee = 3,
        OldAssignedBusinessUnitMembers = 4
    }

    /// <summary>
    /// One incident event a notification can be sent on (the rows of NotificationRules).
    /// </summary>
    [Component]
    public class NotificationRule : EntityBase
    {
        public virtual string Name { get; set; }
    }

    [Component]
    public class NotificationRuleRepository : RepositoryBase<NotificationRule>
    {
        public NotificationRuleRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }
    }

    /// <summary>
    /// One rule and person pair an e-mail notification is sent to.
    /// </summary>
    [Component]
    public class NotificationRecipient : EntityBase
    {
        public virtual EmailNotification EmailNotification { get; set; }
        public virtual NotificationRule NotificationRule { get; set; }
        public virtual UserToNotify UserToNotify { get; set; }
    }
}
