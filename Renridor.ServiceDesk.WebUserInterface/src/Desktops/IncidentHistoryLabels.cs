using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    /// <summary>
    /// Labels class for incident history.
    /// </summary>
    public class IncidentHistoryLabels : LanguageLabelsContainer
    {
        /// <summary>
        /// Title label for incident history.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Title =
            Label("Incident History").WithGuid("{F8527EE2-F17F-4CC8-8EE9-C0AB00285A38}");

        /// <summary>
        /// Contains label on the Incident history ID.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel IncidentID =
            Label("Incident ID").WithGuid("{311B2E08-850F-4BBD-BC8A-853A7A6C2D20}");

        /// <summary>
        /// Incident Title label.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel IncidentTitle =
            Label("Incident Title").WithGuid("{038B2055-C1F6-4FFE-AC65-2E5C20A25704}");

        /// <summary>
        /// Contains label for Incident description.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel IncidentDescription =
            Label("Description").WithGuid("{3B03B6F5-F539-447A-B204-772FBBEF84DF}");

        /// <summary>
        /// Label for resolution.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel IncidentResolution =
            Label("Resolution").WithGuid("{EDAA5188-5FF7-4AFB-97C4-E0E99FFED975}");

        /// <summary>
        /// Contains label for category.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Category =
            Label("Incident Category").WithGuid("{B640F2F3-5FBA-4AA1-9296-ED2B786DF320}");

        /// <summary>
        /// This will gives label fro Deleted (If incident is deleted in history).
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Deleted =
            Label("Deleted").WithGuid("{FFF64256-FFD5-496A-A7E8-742B44D41B35}");

        /// <summary>
        /// True label
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel True =
            Label("True").WithGuid("{D01BE458-A0F1-47A0-954E-FEAF09C51418}");


        /// <summary>
        /// False label.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel False =
            Label("False").WithGuid("{697418EB-D6CC-4F5F-AFAD-67B1B156B8E1}");

        /// <summary>
        /// Contains label for event started on.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel CreatedOn =
            Label("Created On").WithGuid("{29C7E2C9-5C0A-474B-AB6A-FD45B886E431}");

        /// <summary>
        /// Contains label for event created by.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel CreatedBy =
            Label("Created By").WithGuid("{A4959440-83E1-45fe-BC56-F5EA83D1F00B}");

        /// <summary>
        /// Contains the label for End Date in Incident History.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel EndedOn =
            Label("Ended On").WithGuid("{99941473-397E-4B75-9DF9-28AB6573A0C4}");

        /// <summary>
        /// This will gives the label for ending date. (If the end date is not present in incident history)
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Pending =
            Label("Pending...").WithGuid("{1668BDAA-F7A4-455F-AB23-32C59C3F4D4B}");

        /// <summary>
        /// In incident history shows the grid info.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel IncidentHistoriesTitle =
            Label("Incident History").WithGuid("{E0AFC144-2CE0-4822-916B-0734C5D43532}");
        
        /// <summary>
        /// Contains label for Incident History(Title) section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel WorkOrderTitle =
            Label("Title").WithGuid("{0EADE2E5-94C2-41E2-B35D-BC579742ABC9}");

        /// <summary>
        /// Title for incident history grid.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel GridCaption =
            Label("Incident History").WithGuid("{92C93BB9-77A5-4036-848A-C11855FDF31B}");

        /// <summary>
        /// Label for account.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Account =
            Label("Account").WithGuid("{890FF3AA-193A-448C-A350-07D809914F84}");


        /// <summary>
        /// Contains label for Team.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Team =
             Label("Team").WithGuid("{AD1C1280-8525-11DE-864B-1C8056D89593}");

    }
}
