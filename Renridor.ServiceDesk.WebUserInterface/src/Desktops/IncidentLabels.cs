/*
 * Declares the fixed set of localizable captions used by the incident desktop screens. Each field
 * is built once, when the class is first used, by calling Label with default English text and then
 * WithGuid with a fixed identifier. Callers read the fields directly and never create these labels
 * themselves. Label and WithGuid are reached through the LanguageLabelsContainer base or the
 * imported namespaces, so how a caption is looked up per language is decided by those members, not
 * by this class.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    /// <summary>
    /// Holds only static readonly ILabel fields and no instance state, so callers name a field
    /// directly, for example IncidentLabels.IncidentStatus.
    /// </summary>
    public class IncidentLabels : LanguageLabelsContainer
    {
        /// <summary>
        /// The string given to Label is the default caption, and the braced value given to WithGuid
        /// is the label's identifier. The field name need not match the caption: IncidentStatus
        /// shows Status.
        /// </summary>
        public static readonly ILabel IncidentID = Label("Incident ID").WithGuid("{F9342D0C-421D-4F70-93C4-5D8CFDFAA99E}");
        public static readonly ILabel Contact = Label("Contact").WithGuid("{51A5A142-2ED3-4A6E-831A-780E967CDDD0}");   
        public static readonly ILabel IncidentStatus = Label("Status").WithGuid("{13CA6751-F866-48A2-B6B2-2D85A83610C1}");
        public static readonly ILabel IncidentPriority = Label("Priority").WithGuid("{70DBDB72-3EF6-4BC7-BF09-C920837FDD44}");
        public static readonly ILabel Account = Label("Account").WithGuid("{BEE63BB5-D659-416D-894D-1C4C11471678}");
        public static readonly ILabel Team = Label("Team").WithGuid("{E53ACFAF-D180-4D81-8A3D-15207EBB6209}");
        public static readonly ILabel User = Label("User").WithGuid("{2998CF50-6399-4CD9-9725-17D3CE9B0B7C}");
        public static readonly ILabel ReportUser = Label("Report User").WithGuid("{2778CF50-6399-4CD9-9725-17D3CE9B0B7C}"); 		        
        public static readonly ILabel AssignToServiceUser = Label("Assign To Service User").WithGuid("{CC1444EF-7797-4FD9-91A4-E786322778C3}");
        public static readonly ILabel AssignToBusinessUnit = Label("Assign To Business Unit").WithGuid("{DEB88730-93E2-485B-8E1A-E50AF0D27E31}");
        public static readonly ILabel AssignToSupporter = Label("Assign To Supporter").WithGuid("{A33BF20B-42CB-487F-A5F6-7DD786FD6C18}");
        public static readonly ILabel Service = Label("Service").WithGuid("{DAF9987F-3080-493A-A3F0-5BEC5879275C}");   
        public static readonly ILabel ServiceLevel = Label("Service Level").WithGuid("{B4966A6C-B1B5-4C05-B946-B44BE9E17692}");
        /// <summary>
        /// The caption is the short form SLA, while the field name spells it out.
        /// </summary>
        public static readonly ILabel ServiceLevelAgreement = Label("SLA").WithGuid("{84045E04-6DE1-481B-9286-6A3DE11F1BE9}");
        public static readonly ILabel IncidentToGroup = Label("To Group").WithGuid("{FABBAC3F-6273-487F-BD43-CA11B1166745}");
        public static readonly ILabel IncidentToPerson = Label("To Person").WithGuid("{73A48F21-A6C6-403B-9534-E6D9192CAF39}");
        public static readonly ILabel IncidentDescription = Label("Description").WithGuid("{DF09CF51-4060-49A3-8A19-6C931383E437}");
        public static readonly ILabel IncidentResolution = Label("Resolution").WithGuid("{A4E40456-845D-426A-8071-EBF93EE8FAF0}");
        public static readonly ILabel ClosureClassification = Label("Closure Classification").WithGuid("{87E6E592-6F7E-40F8-B774-AC3081736D1B}");
        public static readonly ILabel Origin = Label("Incident Origin").WithGuid("{242750C2-14AA-4C0E-88E6-43CA67E65E71}");
        public static readonly ILabel Category = Label("Incident Category").WithGuid("{A03904FB-2CD8-4A6C-AD2F-C7D8FD9170BF}");
        /// <summary>
        /// IncidentsTitle and GridCaption share the default text Incidents but carry different
        /// identifiers, so they stay two separate labels.
        /// </summary>
        public static readonly ILabel IncidentsTitle = Label("Incidents").WithGuid("{FB138300-6738-448A-B59F-E763812051FE}");
        public static readonly ILabel GridCaption = Label("Incidents").WithGuid("{41A76FF8-2743-4FFB-BA7D-783C572E5370}");
        public static readonly ILabel WorkOrders = Label("Work Orders").WithGuid("{B7492A27-DF4D-4687-A088-8213B99E2A62}");
        public static readonly ILabel AddWorkOrder = Label("Add Work Order").WithGuid("{427B6F82-382F-4C6F-969C-E154016DF2AD}");
        public static readonly ILabel HideThisIncidentFromAnonymousUsers = Label("Hide this incident from anonymous users").WithGuid("{2FD770B2-7174-449D-8D3F-C0032B814FA7}");
        public static readonly ILabel MoreActionsMenuButton = Label("More Actions").WithGuid("{1D5F4BD6-8BF2-403a-A265-5F48757111C6}");
        public static readonly ILabel CopyFromMenuButton = Label("Copy From").WithGuid("{1D5F4BD6-8BF2-403a-AA65-5F48757122C6}");
        public static readonly ILabel AddWorkOrderMenuItem = Label("Add Work Order ").WithGuid("{4AA5D6D3-098D-4b91-A644-760524ED568C}");
        public static readonly ILabel ShowWorkOrdersMenuItem = Label("Show Work Orders ").WithGuid("{419C52DC-7232-4cf4-8406-911A61B29DDA}");
        public static readonly ILabel ViewIncidentHistoryMenuItem = Label("View Incident History").WithGuid("{023D64D9-CC64-403c-96E3-CA434B8A5122}");
        /// <summary>
        /// The field is named AssigneIncidentToMe as written, and references must use that
        /// spelling.
        /// </summary>
        public static readonly ILabel AssigneIncidentToMe = Label("Assign to me").WithGuid("{2F6DD13A-26E9-4660-90AC-9C886E32EA30}");

    }
}
