/*
 * Defines the fixed set of labels for the email notification screens as static fields on a
 * LanguageLabelsContainer subclass. Each field pairs the default English text passed to Label with
 * a GUID fixed through WithGuid, and the two are set once when the type initializes. Several field
 * names do not match their text: "business unit" names show as "Team", and "Old" names show as
 * "Previous". So look up a label by its field and GUID, not by its wording.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    public class EmailNotificationLabels : LanguageLabelsContainer
    {
        public static readonly ILabel Title =
            Label("Email Notification").WithGuid("{ED3FB31C-C025-459F-8D13-76ECDE4A4098}");

        public static readonly ILabel Notifications =
            Label("Notifications").WithGuid("{D547CE81-FFD9-437D-A7DD-677A505A02A9}");

        /// <summary>
        /// The name speaks of incident events in general, but the text covers only incident
        /// creation. It heads the group with the created-from-HelpDesk and created-from-Email
        /// labels.
        /// </summary>
        public static readonly ILabel NotificationsSentBasedOnIncidentEvents =
            Label("Notifications sent when incident is created").WithGuid("{316428D0-9779-4E34-A41C-AC0AEC1F660F}");

        /// <summary>
        /// This GUID and the two next to it share their first group and parts of later ones, yet no
        /// two are equal. A new label built by editing one of them must still end up with a unique
        /// value.
        /// </summary>
        public static readonly ILabel AutomationSettings =
           Label("Automation Settings").WithGuid("{316428D0-9779-1134-A41C-AC0AEC1F660F}");

        public static readonly ILabel NotificationsSentWhenIncidentPropertiesAreChanged =
            Label("Notifications sent when incident properties are changed").WithGuid("{316428D0-1511-4E34-A41C-AC0AEC1F660F}");

        public static readonly ILabel IncidentCreated =
            Label("Incident created from HelpDesk").WithGuid("{B29D6CA9-C050-4581-823E-5D8F90517D97}");

        public static readonly ILabel IncidentCreatedFromEmail =
            Label("Incident created from Email").WithGuid("{C19D6CA9-C050-4581-823E-5D8F20517D17}");

        public static readonly ILabel IncidentUpdatedFromEmail =
            Label("Incident updated from Email").WithGuid("{C19D22A9-C050-4581-823E-5D8F20517D17}");

        public static readonly ILabel Contact =
            Label("Contact").WithGuid("{CC533F63-9EEE-405E-BD0C-51A50C765667}");

        public static readonly ILabel CurrentUser =
            Label("Current User").WithGuid("{8EC74FB4-2E36-4375-9837-210B1C54CFA3}");

        /// <summary>
        /// The text says "Team" where the name says BusinessUnit. The Old... counterpart below
        /// follows the same mapping, with "Previous" in place of "Current".
        /// </summary>
        public static readonly ILabel AssignedBusinessUnitMembers =
            Label("All Current Team Members").WithGuid("{5BC4810E-9203-43F5-830D-07A765FEE8AB}");

        public static readonly ILabel OldAssignedBusinessUnitMembers =
             Label("All Previous Team Members").WithGuid("{5468D77C-33AD-4DF9-9396-829453465E22}");

        public static readonly ILabel OldUser =
            Label("Previous User").WithGuid("{5A09E58B-C7E0-487D-870D-153D4D6A8C1E}");

        public static readonly ILabel IncidentUserChanged =
            Label("Incident User changed").WithGuid("{4D986A1C-D8AB-4318-8E81-EA83062D858F}");

        public static readonly ILabel IncidentBusinessUnitChanged =
            Label("Incident Team changed").WithGuid("{13F86986-A1EE-46CC-9AB1-CE24E3086168}");

        /// <summary>
        /// The text reads "Conversation updated", which is narrower than the field name suggests.
        /// </summary>
        public static readonly ILabel IncidentUpdated =
            Label("Incident Conversation updated").WithGuid("{535761EB-AC75-4244-93A5-F9F92B4BD002}");

        /// <summary>
        /// Despite the "ChangedTo" name, the text is a whole section heading about status changes,
        /// not a prefix to be followed by a status.
        /// </summary>
        public static readonly ILabel IncidentStatusChangedTo =
            Label("Notifications sent when incident status changes").WithGuid("{84C1C8F1-308E-4E3A-83F1-EDF922CE3F2E}");

        public static readonly ILabel NotificationsSentForPriorityEscalations =
            Label("Notifications sent when incident priority escalates").WithGuid("{470ED8E3-C7A3-470A-ACE1-0526CCBFE315}");

        /// <summary>
        /// GridCaption and EmailNotificationsTitle carry the same text under different GUIDs, so
        /// the two fields are separate labels that merely read alike.
        /// </summary>
        public static readonly ILabel GridCaption = Label("Email Notifications").WithGuid("{A7DED834-EE6A-40AF-A82C-1766F6CA0D51}");

        public static readonly ILabel EmailNotificationsTitle = Label("Email Notifications").WithGuid("{E894D49A-A67C-4E50-B01E-8D18728D3281}");
        
    }
}
