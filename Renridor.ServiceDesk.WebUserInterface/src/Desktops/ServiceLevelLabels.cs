/*
 * Defines the localizable labels for the service level screens, each a static ILabel built from
 * default English text by the inherited Label helper and tagged with a fixed GUID through
 * WithGuid. Regions group the labels by screen section: operational hours, blocked dates, and
 * incident notifications with their recipients, triggering events and priority levels. There is no
 * logic here; other code reads the fields directly.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    public class ServiceLevelLabels : LanguageLabelsContainer
    {
        /// <summary>
        /// Each field is static readonly, so its label is built once, when the class is first used,
        /// and is shared afterwards; the text and GUID are set together in one expression.
        /// </summary>
        public static readonly ILabel Title =
            Label("Service Level").WithGuid("{FF38AE33-63C9-4BE6-A9DD-3D1D29C05F01}");

        public static readonly ILabel OperationalTime =
            Label("Operational Time").WithGuid("{81DBD260-3438-4713-B8ED-C1A70B0D6723}");

        public static readonly ILabel Notifications =
            Label("Notifications").WithGuid("{9E36BAB9-5949-49ED-8968-D31D0059E4F2}");

        #region Operational Hours

        /// <summary>
        /// Headings for the operational hours grid: a section title plus one column each for the
        /// day, start time and end time.
        /// </summary>
        public static readonly ILabel OperationalHours =
            Label("Operational Hours").WithGuid("{D372B418-2E42-4978-AC53-D5D294C03FCF}");

        public static readonly ILabel OperationalHoursDayOfTheWeek =
            Label("Day").WithGuid("{AC58AE9A-2109-481A-AA68-4557664340D9}");

        public static readonly ILabel OperationalHoursStartAt =
            Label("Starts").WithGuid("{F1547292-4E52-4841-8D73-CA9118009CD7}");

        public static readonly ILabel OperationalHoursEndAt =
            Label("Ends").WithGuid("{C7353940-CAA1-4893-9A29-7E545DD46C50}");

        #endregion Operational Hours

        #region Blocked Dates

        public static readonly ILabel BlockedDates =
            Label("Blocked Dates").WithGuid("{B9D458C4-694C-4BAE-80C2-9AB4DFD6535A}");

        /// <summary>
        /// Has the same text as BlockedDates but is a separate field with its own GUID, so the
        /// table caption and the section heading stay separate labels.
        /// </summary>
        public static readonly ILabel BlockedDatesDataTableCaption =
            Label("Blocked Dates").WithGuid("{A63F2DEB-FEB0-4A49-B026-507D61E51AA9}");
        #endregion Blocked Dates

        #region Incident Notifications

        /// <summary>
        /// Heading for the group of notifications that incident events trigger; the recipient and
        /// event labels below fill that group.
        /// </summary>
        public static readonly ILabel NotificationsSentBasedOnIncidentEvents =
            Label("Notifications sent when incident properties are changed").WithGuid(

                "{F2892EA4-EC37-4785-9476-0DB6EDEA791F}");

        public static readonly ILabel IncidentCreated =
            Label("Incident created").WithGuid("{FE975436-3B44-4ACB-8101-31AE1CDDE004}");


        /// <summary>
        /// Recipient choices for a notification; the field names say BusinessUnit where the shown
        /// text says Account, so search by field name rather than by text.
        /// </summary>
        public static readonly ILabel Contact = Label("Contact").WithGuid("{6FCC147D-9C92-4505-BB11-EA907184D485}");
        public static readonly ILabel CurrentUser = Label("Current User").WithGuid("{C33762E4-FA58-4ACF-A07A-91B7BE43C229}");
        public static readonly ILabel AssignedBusinessUnitMembers = Label("All assigned Account members").WithGuid("{71735F42-4877-40D5-A9D9-42AA4DA6949D}");
        public static readonly ILabel OldAssignedBusinessUnitMembers = Label("All old Account members").WithGuid("{DFB97027-8389-426C-B8A1-B0D564F88034}");
        public static readonly ILabel OldUser = Label("Old User").WithGuid("{8E65FFF0-4CED-40D4-BBAD-F574078AB218}");

        /// <summary>
        /// The field name says Assignee while the shown text says User.
        /// </summary>
        public static readonly ILabel IncidentAssigneeChanged =
            Label("Incident User changed").WithGuid("{46A1BBF9-2E65-498C-AE08-9D08D05032D6}");

        public static readonly ILabel IncidentBusinessUnitChanged =
            Label("Incident business unit changed").WithGuid("{B7E79092-D17B-4923-8D95-874A2349F5A5}");

        public static readonly ILabel IncidentUpdated = Label("Incident updated").WithGuid("{78F90CFD-AC24-41BE-AD1C-286CE11BC11B}");

        /// <summary>
        /// Despite the ChangedTo name, the text is a section heading for notifications sent when
        /// the status changes.
        /// </summary>
        public static readonly ILabel IncidentStatusChangedTo = Label("Notifications sent when incident status changes").WithGuid(
            "{C293B25E-6A91-4039-8A49-3D167E95896F}");

        public static readonly ILabel PriorityEscalation =
            Label("Priority Escalation").WithGuid("{9F65FD40-4FDB-4EBD-94EE-E7FDF9FA203C}");

        /// <summary>
        /// Priority levels from Planning to Critical, plus Broken SLA, each a separate label that
        /// escalation rows can show beside a time limit.
        /// </summary>
        public static readonly ILabel PlanningPriority = Label("Planning").WithGuid("{2B6C5575-A9BB-4FFA-B739-8841F24A5398}");
        public static readonly ILabel LowPriority = Label("Low").WithGuid("{D750C8BE-0A11-4771-B322-EFF331E6C301}");
        public static readonly ILabel MediumPriority = Label("Medium").WithGuid("{A82C7993-7C1B-4D78-AA2F-569F15301834}");
        public static readonly ILabel HighPriority = Label("High").WithGuid("{CBF9F411-990A-4019-B399-EC4945761226}");
        public static readonly ILabel CriticalPriority = Label("Critical").WithGuid("{7122D36C-9079-4E48-938C-8637AD35BB41}");
        public static readonly ILabel BrokenSLAPriority = Label("Broken SLA").WithGuid("{7A22D36C-9079-4E48-9C8C-8631AD35BB41}");
        public static readonly ILabel TimeLimit = Label("Time Limit").WithGuid("{6BF1DF5B-418A-498C-8F72-11A88736727E}");
        /// <summary>
        /// Shares the text "Service Levels" with ServiceLevelsTitle below, but each has its own
        /// GUID.
        /// </summary>
        public static readonly ILabel GridCaption = Label("Service Levels").WithGuid("{7997A4C1-7F8B-4AC7-9325-EDB06292B180}");
		
        #endregion

        public static readonly ILabel ServiceLevelsTitle = Label("Service Levels").WithGuid("{E9451ECB-198E-4E22-BBEB-48D5980E727D}");
    }
}
