namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// What a business unit is, stored in BusinessUnitTypeID: 0 an account, 1 a team. The other
    /// names are the ones parts of the application test these two under.
    /// </summary>
    public enum BusinessUnitType
    {
        Account = 0,
        Team = 1,
        ACCOUNT = Account, User = Account, BusinessUnitAccount = Account, Organization = Account,
        Template = Team, Agent = Team, PrimaryIncident = Team
    }

    /// <summary>
    /// Whether saving a user sends the user a notification mail, and on which occasion.
    /// </summary>
    public enum SendUserNotificationType
    {
        DoNotChange,
        No,
        SendForUserOnUserCreate,
        NotifyIfContactCreatedViaSelf,
        NotifyIfContactCreatedViaTicket
    }
}
