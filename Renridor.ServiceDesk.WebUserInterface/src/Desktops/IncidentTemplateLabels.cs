/*
 * Holds the localizable captions for the incident template screens as static labels, created once
 * when the type is first used. Each label pairs its default English text, passed to Label, with a
 * fixed GUID through WithGuid. Pages read these fields rather than hard-coding the text.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    using Renridor.ServiceDesk.Infrastructure.Domain;
    using Renridor.ServiceDesk.Infrastructure.Localization;

    public class IncidentTemplateLabels : LanguageLabelsContainer
    {

        /// <summary>
        /// Each GUID stays tied to its field, so changing one gives the label a new identity even
        /// though its text is unchanged.
        /// </summary>
        public static readonly ILabel Name = Label("Name").WithGuid("{7740C1DB-CB51-4D0C-AFF1-AF677548DA93}");

        public static readonly ILabel IncidentEditTitle = Label("Incident Template Edit").WithGuid("{65A46D03-7F43-4355-80DA-0CC58C6158FD}");
        
        public static readonly ILabel SLA = Label("SLA").WithGuid("{6B583471-5F76-4A37-AE46-101749DC8110}");

        /// <summary>
        /// The field is called Title, but its default text is "Incident", not a template caption.
        /// </summary>
        public static readonly ILabel Title = Label("Incident").WithGuid("{D19F0F21-1FB8-433D-931E-E654F9EBB3F5}");

        public static readonly ILabel IncidentID = Label("Incident ID").WithGuid("{80BD0987-BCFF-43DE-B035-9DC0532FB88A}");

        public static readonly ILabel IncidentTitle = Label("Incident Title").WithGuid("{11766487-58E0-4228-BB6E-29DDFD4845F8}");

        /// <summary>
        /// The trailing colon is part of the label text, so forms using it should not add another
        /// one. The same holds for BusinessUnit and Supporter.
        /// </summary>
        public static readonly ILabel IncidentServiceUser = Label("Service User:").WithGuid("{055BAEC7-23C8-4908-B4B2-DE0CE4D03EB0}");

        public static readonly ILabel IncidentStatus = Label("Status").WithGuid("{9A46BABF-C6C7-4498-B262-5438CD1A0114}");

        public static readonly ILabel IncidentPriority = Label("Priority").WithGuid("{0CE6B9A2-F7C6-4DE3-AAEE-044FAD7F97C5}");

        public static readonly ILabel BusinessUnit = Label("Business Unit:").WithGuid("{2E238334-22AD-46B8-A2EF-928544990156}");

        public static readonly ILabel Supporter = Label("Supporter:").WithGuid("{DA9C625D-E5D9-47F9-A906-89CF8218F77D}");

        public static readonly ILabel AssignToServiceUser = Label("Assign To Service User").WithGuid("{580D1C39-54A6-4DB4-A3CA-9A1DB4079578}");

        public static readonly ILabel AssignToBusinessUnit = Label("Assign To Business Unit").WithGuid("{EB446A4D-4C30-4586-975D-238643146521}");

        public static readonly ILabel AssignToSupporter = Label("Assign To Supporter").WithGuid("{FEDE873A-5092-4388-A41B-1507E2C56137}");

        public static readonly ILabel Service = Label("Service").WithGuid("{0350351C-A55E-4752-9251-17553B308C72}");

        public static readonly ILabel ServiceLevel = Label("Service Level").WithGuid("{155DCC0B-6907-421C-915E-1C42B0B81228}");

        public static readonly ILabel ServiceLevelAgreement = Label("Service Level Agreement").WithGuid("{B849D16E-B9EF-4CB0-8128-B2944ECA38B1}");

        /// <summary>
        /// Both this label and IncidentToPerson are short phrases that read as parts of one
        /// assignment choice, one for a group and one for a person.
        /// </summary>
        public static readonly ILabel IncidentToGroup = Label("To Group").WithGuid("{D15D1860-E011-4CD1-97D7-2D4D75D8FF3E}");

        public static readonly ILabel IncidentToPerson = Label("To Person").WithGuid("{B2184826-87D4-4F20-BC3C-FD831F88F933}");

        public static readonly ILabel IncidentDescription = Label("Description").WithGuid("{9C7B255D-B377-426D-848A-28F248642722}");

        public static readonly ILabel IncidentResolution = Label("Resolution").WithGuid("{8D172FE2-640E-4875-850F-9BBD8160243E}");

        public static readonly ILabel AssociatedEmailAccount = Label("Associated Email Account").WithGuid("{BC65F25C-611F-4F12-96A2-71AB1043F11D}");

        /// <summary>
        /// IncidentTemplatesTitle and GridCaption have the same default text but different GUIDs,
        /// so they are separate labels. Each one can be changed or translated without affecting the
        /// other.
        /// </summary>
        public static readonly ILabel IncidentTemplatesTitle = Label("Incident Templates").WithGuid("{A66AFB56-1D69-414A-A4DF-E300F25A3512}");

        public static readonly ILabel GridCaption = Label("Incident Templates").WithGuid("{0AD6A8B4-E9C0-4142-9030-944F1EA4ECAB}");

        public static readonly ILabel Contact = Label("Contact").WithGuid("{D8B91D5F-CB95-4666-A364-5CCAAC7305B4}");

    }
}
