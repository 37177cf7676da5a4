/*
 * Builds a fixed set of display texts for the web interface, each held in a public static
 * read-only ILabel field. Each field passes an English string to Label, then chains WithGuid with
 * a braced GUID string, and stores the result of that call. Label is called without a qualifier
 * and is not declared here, so it is a static member reached through LanguageLabelsContainer. The
 * runtime runs these static initializers in the order written, before any field is first read.
 * Callers then reference a field, such as UserCurrentResourceLabels.Incidents, and get the
 * finished label. No field can be reassigned afterwards, because each is readonly.
 */
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    /// <summary>
    /// Declares only static fields and an empty constructor, so an instance adds no state of its
    /// own. The labels are reached through the type name, and an instance carries only whatever
    /// LanguageLabelsContainer gives it.
    /// </summary>
    public class UserCurrentResourceLabels : LanguageLabelsContainer
    {
        /// <summary>
        /// The empty body still runs LanguageLabelsContainer's parameterless constructor
        /// implicitly. It does not touch the labels, because the type's static initialization has
        /// already set them up before any instance can be created.
        /// </summary>
        public UserCurrentResourceLabels()
        {
        }

        /// <summary>
        /// Every entry uses the same chain. Label receives the text shown to users, WithGuid is
        /// called on Label's result with a braced GUID string, and the field keeps what WithGuid
        /// returns. A new label is one more line in this form, with a GUID string of its own.
        /// </summary>
        public static readonly ILabel AccountTemplatesDeleted = Label("Deleted Account Templates").WithGuid("{D826D697-161E-4940-AEDE-73F1A73D6E7E}");
        public static readonly ILabel Account = Label("Account").WithGuid("{D5A622AA-0FA1-4236-AC38-A921E97F8095}");
        public static readonly ILabel AccountTemplate = Label("Account Template").WithGuid("{95AFDCB7-D6E5-4340-AFE7-5FA5B6E8EBA2}");
        public static readonly ILabel AccountTemplates = Label("Account Templates").WithGuid("{E6B50EB3-F30A-47F3-8EDB-6CEA5B682974}");
        public static readonly ILabel Accounts = Label("Accounts").WithGuid("{8C7DF5B1-4A2E-43B9-90DD-0CAC91E944BD}");
        public static readonly ILabel AccountsDeleted = Label("Deleted Accounts").WithGuid("{3C557D3A-EFD2-4DE9-BDBF-519441BA8105}");
        public static readonly ILabel Actionlog = Label("Actionlog").WithGuid("{501CA8EA-1BCC-46e4-B26D-6240B9553E54}");
        public static readonly ILabel ActiveDirectoryImportSchemas = Label("Active Directory Import Schemas").WithGuid("{E312BD6C-0D0F-4D1E-B2C5-F9CAA452E9DE}");
        /// <summary>
        /// The text here is written with no spaces and a lower-case "import", unlike the plural
        /// entry above it. Label receives the string exactly as written.
        /// </summary>
        public static readonly ILabel ActiveDirectoryimportSchema = Label("ActiveDirectoryimportSchema").WithGuid("{F5926DDC-633D-4102-B07A-B0A9A21388A5}");
        /// <summary>
        /// Admin and Administration both pass the text "Administration" but carry different GUID
        /// strings, so they stay two separate fields. Editing the text or GUID of one leaves the
        /// other unchanged.
        /// </summary>
        public static readonly ILabel Admin = Label("Administration").WithGuid("{9D3AA453-BB5D-4B56-95FE-6BE1D61C17CA}");
        public static readonly ILabel AdminItems = Label("Admin Items").WithGuid("{FEBFA2CF-F57A-4879-97C5-D4A4982F1A5C}");
        public static readonly ILabel Administration = Label("Administration").WithGuid("{7AF3C14B-6EF1-44E2-81BA-3C3F70E0B163}");

        /// <summary>
        /// These four team-grouped entries have GUID strings that differ in only a few hex digits.
        /// For example, ByTeamIncidentHistories uses 0BB45ABB-6108-4F53-8350-225828EDDB06 and
        /// ByTeamWorkOrderHistories uses 0BD45ABB-6108-4F53-8250-225828EDDB06. A one-character edit
        /// to any of them can make it equal to another field's GUID string.
        /// </summary>
        public static readonly ILabel ByTeamIncidentHistories = Label("Incident Histories By Team").WithGuid("{0BB45ABB-6108-4F53-8350-225828EDDB06}");
        public static readonly ILabel ByTeamIncidents = Label("Incidents By Team").WithGuid("{0BA45ABB-6A08-4F53-8150-2258285DDB06}");
        public static readonly ILabel ByTeamWorkOrderHistories = Label("Work Order Histories By Team").WithGuid("{0BD45ABB-6108-4F53-8250-225828EDDB06}");
        public static readonly ILabel ByTeamWorkOrders = Label("Work Orders By Team").WithGuid("{0BA45ABB-6108-4F53-C150-225828E4DB06}");
        public static readonly ILabel Categories = Label("Categories").WithGuid("{0A458E0E-2F40-426A-95CF-2C36F1886B90}");
        public static readonly ILabel Category = Label("Category").WithGuid("{107801E3-EC9F-433a-A321-53354DA3A342}");
        public static readonly ILabel ClosureClassification = Label("ClosureClassification").WithGuid("{207C5679-D10C-4a05-88B4-B55635DAC427}");
        public static readonly ILabel ClosureClassifications = Label("Closure Classifications").WithGuid("{8176B7F8-908F-4EE3-9716-B6538124180C}");
        public static readonly ILabel Contact = Label("Contact").WithGuid("{59D46E43-A365-469B-A71F-FF1D7195BCFB}");
        public static readonly ILabel ContactIncidents = Label("Contact Incidents").WithGuid("{E0BE8529-9CD0-495b-A4B6-D4204FA1D880}");
        /// <summary>
        /// The Account-based incident entries sit among the Contact entries rather than in name
        /// order. Their position has no effect: each static field is set by its own initializer,
        /// and none of them reads another field.
        /// </summary>
        public static readonly ILabel AccountIncidents = Label("Incidents by Account").WithGuid("{3F0449B9-1E11-43fd-B55D-7EA1870029CB}");
        public static readonly ILabel AccountIncidentContacts = Label("Contact Incidents by Account").WithGuid("{3A073C75-5304-49b6-9825-85E952CCFFDD}");
        public static readonly ILabel DeletedAccountIncidents = Label("Deleted Incidents by Account").WithGuid("{048829AF-FAAC-4f3f-BACE-63393B7CA26D}");
        public static readonly ILabel DeletedAccountIncidentContacts = Label("Deleted Contact Incidents by Account").WithGuid("{09103923-77C9-4540-8C17-778D448A7E6F}");
        /// <summary>
        /// ContactTemplate and ContactTemplates both pass "Contact Templates" to Label, so the
        /// singular field shows plural text. Their GUID strings differ, so they remain distinct
        /// labels.
        /// </summary>
        public static readonly ILabel ContactTemplate = Label("Contact Templates").WithGuid("{066CD0DB-0329-4c2a-89EE-01E8D8C6693F}");
        public static readonly ILabel ContactTemplates = Label("Contact Templates").WithGuid("{5D89BDDC-C9B0-4ce9-918C-40E22B203C95}");
        public static readonly ILabel ContactTemplatesDeleted = Label("Deleted Contact Templates").WithGuid("{4C781894-5072-4eb6-A440-B1FF94ED735A}");
        public static readonly ILabel Contacts = Label("Contacts").WithGuid("{20D9688E-D70F-4818-BB15-E44261369EF5}");
        public static readonly ILabel ContactsDeleted = Label("Deleted Contacts").WithGuid("{21127B57-104B-4009-AF10-2656029235F0}");
        public static readonly ILabel CreateNew = Label("Create New").WithGuid("{8CA2AEA7-7314-4449-BC94-D5789CD641FE}");
        public static readonly ILabel Deleted = Label("Deleted").WithGuid("{8024C3AD-069F-4b26-8678-833C5AA224C4}");
        /// <summary>
        /// DeletedAccounts repeats the text of AccountsDeleted ("Deleted Accounts") but has its own
        /// GUID string. The same kind of pair exists for contacts, documents, users, workorders and
        /// contact templates, such as DeletedContacts and ContactsDeleted. Because the two fields
        /// in a pair show identical text, the field name is what tells them apart in code.
        /// </summary>
        public static readonly ILabel DeletedAccounts = Label("Deleted Accounts").WithGuid("{3AF3C14B-6EF1-44E2-81BA-3C3FD0E0B163}");
        public static readonly ILabel DeletedCategories = Label("Deleted Categories").WithGuid("{15F3C14B-6EF1-44E2-81BA-3C33D0E0B163}");
        public static readonly ILabel DeletedContactTemplates = Label("Deleted Contact Templates").WithGuid("{2A33C14B-6EF1-44E2-81BA-3C3FD0E0B163}");
        public static readonly ILabel DeletedContacts = Label("Deleted Contacts").WithGuid("{1AF3C14B-6EF1-4422-81BA-3C3FD0E0B163}");
        public static readonly ILabel DeletedDocuments = Label("Deleted Documents").WithGuid("{5AF3C14B-6EF1-44E2-81BA-3C3FD9E0B163}");
        /// <summary>
        /// DeletedDocumentsTemplates and DocumentTemplatesDeleted both show "Deleted Document
        /// Templates" but carry different GUID strings.
        /// </summary>
        public static readonly ILabel DeletedDocumentsTemplates = Label("Deleted Document Templates").WithGuid("{21127B57-104B-4009-A310-2A56029955F0}");
        public static readonly ILabel DeletedEmailAccounts = Label("Deleted Email Accounts").WithGuid("{6E69C65E-3EB9-4a26-A2AB-E53911A62344}");
        public static readonly ILabel DeletedEmailNotifications = Label("Deleted Email Notifications").WithGuid("{18B0FF35-2675-413b-8E9A-66A4A9DA7F2B}");
        public static readonly ILabel DeletedEmailTemplates = Label("Deleted Email Templates").WithGuid("{9714DCC8-43C4-433d-B891-A0BBDCF1ADA7}");
        public static readonly ILabel DeletedIncidentsContacts = Label("Deleted Contact Incidents").WithGuid("{B1B9F082-DA08-4df1-B4FA-32EB8B09735B}");
        public static readonly ILabel DeletedLanguages = Label("Deleted Languages").WithGuid("{0469B3FB-4CE8-41e3-B93E-72C5E635452E}");
        /// <summary>
        /// Several GUID strings in this file share the tail -6EF1-44E2-81BA-3C3FD0E0B163 and differ
        /// only in their first two hex digits. Examples are DeletedOrigins (14F3C14B…),
        /// DeletedAccounts (3AF3C14B…), EmailAccounts (13F3C14B…) and Home (8AF3C14B…). When one of
        /// these is edited, a single changed digit can match another field's GUID string.
        /// </summary>
        public static readonly ILabel DeletedOrigins = Label("Deleted Origins").WithGuid("{14F3C14B-6EF1-44E2-81BA-3C3FD0E0B163}");
        public static readonly ILabel DeletedReportEdits = Label("Deleted ReportEdits").WithGuid("{6AF3C14B-6EF1-44E2-81BA-383FD0E0B163}");
        public static readonly ILabel DeletedRoles = Label("Deleted Roles").WithGuid("{9AF3C14B-6EF1-44E2-81BA-3C3FD0E6B163}");
        /// <summary>
        /// DeletedSLA and DeletedServiceLevels have GUID strings that match in the first four
        /// groups, 12F3C14B-6EF1-44E2-814A. They differ only in the last group, 111AD0E0B163
        /// against 3C3FD0E0B163.
        /// </summary>
        public static readonly ILabel DeletedSLA = Label("Deleted Service Level Agreements").WithGuid("{12F3C14B-6EF1-44E2-814A-111AD0E0B163}");
        public static readonly ILabel DeletedServiceLevels = Label("Deleted Service Levels").WithGuid("{12F3C14B-6EF1-44E2-814A-3C3FD0E0B163}");
        public static readonly ILabel DeletedServices = Label("Deleted Services").WithGuid("{11F3C14B-6EF1-44E2-81BA-3C3FD5E0B163}");
        /// <summary>
        /// DeletedTeamIncidents' GUID string, A1A45ABB-6A08-4F53-8150-2258283DDB06, differs from
        /// ByTeamIncidents' 0BA45ABB-6A08-4F53-8150-2258285DDB06 only in the first group and one
        /// digit of the last. DeletedTeamWorkorders follows the same pattern against
        /// ByTeamWorkOrders.
        /// </summary>
        public static readonly ILabel DeletedTeamIncidents = Label("Deleted Incidents By Team").WithGuid("{A1A45ABB-6A08-4F53-8150-2258283DDB06}");
        public static readonly ILabel DeletedTeamWorkorders = Label("Deleted Work Orders By Team").WithGuid("{A2A45ABB-6108-4F53-C150-22582854DB06}");
        public static readonly ILabel DeletedTeams = Label("Deleted Teams").WithGuid("{4AF3C14B-6EF1-44E2-81BA-3C3FD0E01163}");
        public static readonly ILabel DeletedUserTemplates = Label("Deleted User Templates").WithGuid("{96B6C9B7-F2BC-4a54-9657-A734D1F24176}");
        public static readonly ILabel DeletedUsers = Label("Deleted Users").WithGuid("{43F1F739-F186-4420-B84B-7AD58E9A0343}");
        public static readonly ILabel DeletedWorkorderhistories = Label("Deleted Workorder Histories").WithGuid("{45CD9E17-C302-48e6-9521-75FAEBEA0691}");
        public static readonly ILabel DeletedWorkorders = Label("Deleted Workorders").WithGuid("{F7AE824A-A35A-43e0-818F-7A8559CAA0AB}");
        public static readonly ILabel DeletedWorkordertemplates = Label("Deleted Workorder Templates").WithGuid("{4DED4409-A0D2-4abf-93F0-65CF124DC5F8}");
        public static readonly ILabel Document = Label("Document").WithGuid("{FF23B7DE-850E-11DE-BE48-9AD155D89593}");
        public static readonly ILabel DocumentEdit = Label("DocumentEdit").WithGuid("{348374BD-F4DA-4f14-8110-D5C2686668BC}");
        /// <summary>
        /// DocumentTemplates here and DocumentsTemplates further down both show "Document
        /// Templates". Each has its own GUID string.
        /// </summary>
        public static readonly ILabel DocumentTemplates = Label("Document Templates").WithGuid("{0724A85A-AB87-4454-A141-1B6FC22A253B}");
        public static readonly ILabel DocumentTemplatesDeleted = Label("Deleted Document Templates").WithGuid("{E794E109-8914-4ede-BC6C-5582F963E93B}");
        public static readonly ILabel Documents = Label("Documents").WithGuid("{97586F80-790F-47D9-9690-58FC6FB84B5E}");
        public static readonly ILabel DocumentsDeleted = Label("Deleted Documents").WithGuid("{8A4EB44F-3F59-4724-84A7-15A35E8FB837}");
        public static readonly ILabel DocumentsTemplates = Label("Document Templates").WithGuid("{5D843DDC-C9B0-4ce9-9A8C-40E22B203C95}");
        public static readonly ILabel EmailAccount = Label("Email Account").WithGuid("{A8B3BA9F-286C-4b9f-AC2E-FC66E6FCF687}");
        public static readonly ILabel EmailAccounts = Label("Email Accounts").WithGuid("{13F3C14B-6EF1-44E2-81BA-3C3FD0E0B163}");
        /// <summary>
        /// EmailNotification passes run-together text with no spaces, as do EmailTemplate,
        /// ClosureClassification, ServiceLevel and ServiceLevelAgreement. Their plural counterparts
        /// use spaced text, and Label receives each string verbatim.
        /// </summary>
        public static readonly ILabel EmailNotification = Label("EmailNotification").WithGuid("{92930856-27D6-40ab-A5BB-45B1948FC6CD}");
        public static readonly ILabel EmailNotifications = Label("Email Notifications").WithGuid("{19B0BFC5-8F19-4f88-AF8F-A6E936053E0E}");
        public static readonly ILabel EmailTemplate = Label("EmailTemplate").WithGuid("{95282921-F159-44fb-9E67-41C7ECCD584E}");
        public static readonly ILabel EmailTemplates = Label("Email Templates").WithGuid("{6F723CF3-8D01-4340-817F-2237AEE42E88}");
        public static readonly ILabel Emails = Label("Emails").WithGuid("{B8249211-615F-436b-8B2F-FDE4A91FAC04}");
        public static readonly ILabel EmailsDeleted = Label("Deleted Emails").WithGuid("{AA20BFCC-AC48-4daf-BABC-5567B81B99E7}");
        public static readonly ILabel Filters = Label("Filters").WithGuid("{EE894D2F-4309-40D3-A6CC-3EBD5E826BAB}");
        public static readonly ILabel Home = Label("Home").WithGuid("{8AF3C14B-6EF1-44E2-81BA-3C3FD0E0B163}");
        public static readonly ILabel Importcontactsfromfile = Label("Import Contacts from File").WithGuid("{17F3C14B-6EF1-44E2-81BA-3C3FD0E0B113}");
        public static readonly ILabel Incident = Label("Incident").WithGuid("{82F858BB-DDF0-4A74-B1EB-7D96FF8C4181}");
        public static readonly ILabel IncidentContact = Label("Incident Contact").WithGuid("{54BC666D-769D-424A-BC19-9D194ECC4B49}");
        public static readonly ILabel IncidentContacts = Label("Incident Contacts").WithGuid("{2E1634B5-C193-495E-8EC5-87C92560E11B}");
        public static readonly ILabel IncidentContactsDeleted = Label("Deleted Incident Contacts").WithGuid("{ADD79B63-2A0D-4dc2-A010-BCE0B65596DE}");
        public static readonly ILabel IncidentHistories = Label("Incident Histories").WithGuid("{C63ED6DE-A981-41c7-B679-6D337C93725E}");
        public static readonly ILabel IncidentHistoriesDeleted = Label("Deleted Incident Histories").WithGuid("{FC457BBE-2C3E-48e6-A054-941A736C315D}");
        /// <summary>
        /// IncidentHistoriesTeamDeleted uses A1A45ABB-6A08-4F53-4150-2258285DDB06. This differs
        /// from DeletedTeamIncidents' GUID string only in the fourth group (4150 against 8150) and
        /// one digit of the last (5DDB against 3DDB).
        /// </summary>
        public static readonly ILabel IncidentHistoriesTeamDeleted = Label("Deleted Incident Histories By Team").WithGuid("{A1A45ABB-6A08-4F53-4150-2258285DDB06}");
        public static readonly ILabel IncidentTemplate = Label("Incident Template").WithGuid("{5B7132E8-A396-4d51-87B8-375EB94E708C}");
        public static readonly ILabel IncidentTemplates = Label("Incident Templates").WithGuid("{8C8582CA-B028-48F5-8AE1-F17075E0D4B3}");
        public static readonly ILabel IncidentTemplatesDeleted = Label("Deleted Incident Templates").WithGuid("{B2D4963D-D9C2-4047-A4C7-3B750ABD2339}");
        public static readonly ILabel Incidents = Label("Incidents").WithGuid("{1F330841-C6CD-42D3-B698-7F0C8ADC0BAA}");
        /// <summary>
        /// IncidentsAccount shows "By Account's" and IncidentsTeamTemplate shows "Incidents of
        /// Team". The field name and the displayed text are set independently, so a field's name
        /// alone does not give the text that appears on screen.
        /// </summary>
        public static readonly ILabel IncidentsAccount = Label("By Account's").WithGuid("{0BA45ABB-6108-1456-8150-225828EDDB06}");
        /// <summary>
        /// IncidentsContact repeats the text "Contact Incidents" already used by ContactIncidents,
        /// with a different GUID string.
        /// </summary>
        public static readonly ILabel IncidentsContact = Label("Contact Incidents").WithGuid("{DCCA4BDD-0542-4e12-B4EF-916D823218A9}");
        public static readonly ILabel IncidentsDeleted = Label("Deleted Incidents").WithGuid("{4F30FAE8-907F-490F-91A0-4BDDECD20A0D}");
        public static readonly ILabel IncidentsTeamTemplate = Label("Incidents of Team").WithGuid("{59CCD0E7-56A5-474E-9A6D-FB05F202DA64}");
        public static readonly ILabel Language = Label("Language").WithGuid("{125C4801-C1A0-4ee7-A63F-99B946B0E0DA}");
        public static readonly ILabel Languages = Label("Languages").WithGuid("{016B0C8B-15C2-4977-9A15-9A918C5A5FB5}");
        public static readonly ILabel Licenses = Label("Licenses").WithGuid("{A73F3248-7C37-45a5-A354-33E55500AB22}");
        public static readonly ILabel Logs = Label("Logs").WithGuid("{8E9F6BF8-E7D7-4f8d-B9BA-C466626E83FB}");
        public static readonly ILabel MyFilters = Label("My Filters").WithGuid("{F9E6B082-A3CD-4dfa-B8F0-6BD08AC177E9}");
        public static readonly ILabel Namespace = Label("Namespace").WithGuid("{45B39A52-97DC-47a4-A326-A1BFCF42FB2B}");
        public static readonly ILabel Namespaces = Label("Namespaces").WithGuid("{42C7EE4D-B366-4b52-AD94-AB5DE010B6F5}");
        public static readonly ILabel NamespacesDeleted = Label("Deleted Namespaces").WithGuid("{455526B3-D935-45d0-996B-390B184565EB}");
        public static readonly ILabel Origin = Label("Origin").WithGuid("{B3EB78A2-BF9D-41e1-A812-0621B6DCAE98}");
        public static readonly ILabel Origins = Label("Origins").WithGuid("{D73C89B6-90F8-4663-899D-33E14C7B9C82}");
        public static readonly ILabel Report = Label("Report").WithGuid("{E2AA6BF8-1045-492a-8A86-23EF657530B5}");
        public static readonly ILabel ReportEdit = Label("Report Edit").WithGuid("{80F84029-54E0-45d3-97E9-B16F8D819A59}");
        public static readonly ILabel ReportEdits = Label("ReportEdits").WithGuid("{CF595EA5-A172-41ef-9B7B-D53DF822AE2C}");
        public static readonly ILabel ReportEditsDeleted = Label("Deleted ReportEdits ").WithGuid("{6C065974-AB55-4adf-BBED-4FEA152925ED}");
        public static readonly ILabel Reports = Label("Reports").WithGuid("{3CCAE388-6EA0-4498-B42F-2D5C2CCFD88F}");
        public static readonly ILabel Role = Label("Role").WithGuid("{A6F7F43B-087A-4aae-A064-E71BE6D58F43}");
        public static readonly ILabel Roles = Label("Roles").WithGuid("{03B2EBE1-8F9F-4EB9-BE2D-C658D2335460}");
        public static readonly ILabel Scheduler = Label("Scheduler").WithGuid("{E4CE9998-AC93-4658-BC79-D2D90F06E9E1}");
        public static readonly ILabel Service = Label("Service").WithGuid("{A84BF4D3-81A6-4e16-8931-C6C3BC8DCF08}");
        public static readonly ILabel ServiceLevel = Label("ServiceLevel").WithGuid("{AB685208-0341-43f2-BFA4-3FBCA0052E8E}");
        public static readonly ILabel ServiceLevelAgreement = Label("ServiceLevelAgreement").WithGuid("{5B02033A-2BBF-47ab-9C80-C90BE75BB1A9}");
        public static readonly ILabel ServiceLevelAgreements = Label("Service Level Agreements").WithGuid("{F779382D-1AA2-4DBA-A618-22983528BBC8}");
        public static readonly ILabel ServiceLevels = Label("Service Levels").WithGuid("{BBA5A7B9-FA4E-4186-A1C4-CFB7881756C6}");
        public static readonly ILabel Services = Label("Services").WithGuid("{DF895E66-48FE-49D7-9B8F-7D74C6731DCC}");
        public static readonly ILabel Settings = Label("Settings").WithGuid("{E08CE2DA-6888-4EC5-8B72-77C1F800F121}");
        public static readonly ILabel Tags = Label("Tags").WithGuid("{F934F9C2-B793-4CDB-923B-FBB2288A1275}");
        public static readonly ILabel Team = Label("Team").WithGuid("{7DDCC9EB-2F32-417C-A0F6-AACDD310DAAB}");
        public static readonly ILabel TeamTemplate = Label("Team Template").WithGuid("{139DCDDA-F33D-4aa3-95E3-2F8D4EAD17FC}");
        public static readonly ILabel TeamTemplates = Label("Team Templates").WithGuid("{072FA84A-AB87-4454-AA41-1B6FC2AA25EB}");
        public static readonly ILabel TeamTemplatesDeleted = Label("Deleted Team Templates").WithGuid("{E794E409-8914-4ede-BC6C-5182F963E93B}");
        public static readonly ILabel Teams = Label("Teams").WithGuid("{647CDB9A-82C2-4104-8744-B3F3AFBEFACF}");
        public static readonly ILabel TeamsDeleted = Label("Teams Deleted").WithGuid("{3768639F-E888-4d10-9DB9-37207372C906}");
        public static readonly ILabel User = Label("User").WithGuid("{3AD51953-5931-4B48-BF85-C90AB7701369}");
        public static readonly ILabel UserTemplate = Label("User Template").WithGuid("{8982D793-33C7-4F74-9BC8-6485AEF69E23}");
        public static readonly ILabel UserTemplates = Label("User Templates").WithGuid("{77F268FE-6EF6-4283-BCB4-C3EEE1489ADE}");
        public static readonly ILabel UserTemplatesDeleted = Label("Deleted User Templates").WithGuid("{01CD2970-F8BB-43A1-9421-35B47393F994}");
        public static readonly ILabel Users = Label("Users").WithGuid("{74053B8C-086D-4041-BC31-9C764D40411F}");
        public static readonly ILabel UsersDeleted = Label("Deleted Users").WithGuid("{E77F1BEE-1C08-46b5-A4DA-69314BC7B90D}");
        /// <summary>
        /// View shows the text "Filter", not its own name. Although its text is close to Filters
        /// and MyFilters, it is a separate field with its own GUID string.
        /// </summary>
        public static readonly ILabel View = Label("Filter").WithGuid("{EE91F17D-9850-4b31-9C66-2E90F11DBADF}");
        /// <summary>
        /// WorkOrders and Workorders differ only in the letter case of their names. C# treats them
        /// as two distinct fields, and both show "Work Orders" under different GUID strings.
        /// WorkorderHistories/Workorderhistories and WorkorderTemplates/Workordertemplates form the
        /// same kind of pair.
        /// </summary>
        public static readonly ILabel WorkOrders = Label("Work Orders").WithGuid("{6EEA295A-6FB9-4791-BE24-95CEB33E9648}");
        public static readonly ILabel Workorder = Label("Workorder").WithGuid("{83EE603F-71F6-474F-8569-67E56D1158F2}");
        public static readonly ILabel WorkorderHistories = Label("Workorder Histories").WithGuid("{BADEB2F7-FDE5-44BC-B218-4C90352DA42D}");
        public static readonly ILabel WorkorderHistoriesDeleted = Label("Deleted Workorder Histories").WithGuid("{61E24323-9103-403B-9DA2-EA6357B4C268}");
        public static readonly ILabel WorkorderTemplate = Label("Workorder Template").WithGuid("{4127AC13-7BD0-4ddc-BDD4-19F8116A4626}");
        public static readonly ILabel WorkorderTemplates = Label("Workorder Templates").WithGuid("{7D40159A-437D-4891-BBDA-49492EB2BC43}");
        public static readonly ILabel WorkorderTemplatesDeleted = Label("Deleted Workorder Templates").WithGuid("{5B36ED62-015C-4BB8-91BC-2451F4B1F119}");
        public static readonly ILabel Workorderhistories = Label("Workorder Histories").WithGuid("{CE2BDF98-6836-4df6-A04F-025DBAF8D79D}");
        public static readonly ILabel Workorders = Label("Work Orders").WithGuid("{C09986E4-7BA8-4008-BC8F-8AD8DBEB7465}");
        public static readonly ILabel WorkordersDeleted = Label("Deleted Workorders").WithGuid("{E7A4B80B-87BD-45DA-883E-BC6C84C8FDCE}");
        /// <summary>
        /// WorkordersHistoriesTeamDeleted uses A2A45ABB-6106-4F53-C150-225828E4DB06. This differs
        /// from ByTeamWorkOrders' 0BA45ABB-6108-4F53-C150-225828E4DB06 in the first group and one
        /// digit of the second. DeletedTeamWorkorders uses A2A45ABB-6108-4F53-C150-22582854DB06, so
        /// these three strings lie only a few characters apart.
        /// </summary>
        public static readonly ILabel WorkordersHistoriesTeamDeleted = Label("Deleted Work Order Histories By Team").WithGuid("{A2A45ABB-6106-4F53-C150-225828E4DB06}");
        /// <summary>
        /// This is the last initializer to run. No entry reads another, so a new line can be added
        /// anywhere in the class without changing any existing field's value.
        /// </summary>
        public static readonly ILabel Workordertemplates = Label("Workorder Templates").WithGuid("{797FE611-1D5E-4876-9E43-257C5FE22786}");
    }
}
