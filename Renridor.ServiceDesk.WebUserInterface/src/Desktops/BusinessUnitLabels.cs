/*
 * Declares a fixed set of user-interface text labels for business unit, team and account screens
 * as static read-only ILabel fields. Each field is built by passing English text to the inherited
 * Label helper and then giving the result a GUID through WithGuid. The fields hold no other state
 * and have no methods, and C# runs their initializers once, in the order written, before the
 * class's static members are first used.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    /// <summary>
    /// Label is called without qualification and is not declared in this class body, so it comes
    /// from LanguageLabelsContainer or one of its bases.
    /// </summary>
    public class BusinessUnitLabels : LanguageLabelsContainer
    {
        #region Public Fields

        /// <summary>
        /// Each field is built in two steps: Label takes the English text, then WithGuid attaches
        /// the literal GUID. Both results are stored in a field that can never be reassigned.
        /// </summary>
        public static readonly ILabel Title = Label("Business Unit").WithGuid("{68BED6FD-944C-432E-BF94-7B5942D49CD0}");

        public static readonly ILabel MainPhone = Label("Main Phone").WithGuid("{C7A4B54C-1279-4B6D-8BD1-D5C31E7F42C6}");

        public static readonly ILabel WebSiteUrl = Label("Web Site").WithGuid("{60E86B5C-70EC-4609-AE4D-6E30A1537CDA}");

        public static readonly ILabel Fax = Label("Fax").WithGuid("{67AC9239-3113-4BDA-A1CA-D3A76B33E930}");

        public static readonly ILabel OtherPhone = Label("Other Phone").WithGuid("{4FAD57A0-4264-4762-BDE6-42ABA1911B3E}");

        public static readonly ILabel Note = Label("Note").WithGuid("{00D9AAE4-9134-4529-BDD8-949F848B2507}");

        public static readonly ILabel PostalCode = Label("ZIP/Postal Code").WithGuid("{C69CD995-D416-4F0A-B83C-068AE87AF69C}");

        public static readonly ILabel StateProvince = Label("State/Province").WithGuid("{37968535-ACDB-4265-ADC7-D664A626BF56}");

        public static readonly ILabel City = Label("City").WithGuid("{0191FFA7-59C7-4691-88CE-56C8CFCA3987}");

        public static readonly ILabel Street = Label("Street").WithGuid("{F507DB25-6C74-4F74-B052-9729E953BCBB}");

        public static readonly ILabel Email = Label("Email").WithGuid("{4B48E6B1-57EA-4365-8C2C-2B9D8A6EC864}");

        public static readonly ILabel Language = Label("Language").WithGuid("{F4A393BA-9E51-4E4E-A861-D33DE62CF901}");

        public static readonly ILabel ParentBusinessUnit = Label("Parent Business Unit").WithGuid("{4FA582D6-38DC-4E36-B103-5EEA7C9F303C}");

        public static readonly ILabel Division = Label("Division").WithGuid("{D5F1FEE5-3D5E-4FAE-B0C6-52A8A2F4F95E}");

        /// <summary>
        /// This field and Members below use the same English text but different GUIDs. So they stay
        /// two separate fields, and the text is not what tells them apart.
        /// </summary>
        public static readonly ILabel MembersDataTableCaption = Label("Business Unit Members").WithGuid("{65AFDBB7-EC04-4CFD-B90F-4667A2DB5B5A}");

        public static readonly ILabel Members = Label("Business Unit Members").WithGuid("{4464A2D4-8888-48D4-AC96-85FD0BC0C305}");

        /// <summary>
        /// The text and the GUID are separate arguments. Editing the English text here leaves the
        /// GUID passed to WithGuid as it is, and editing the GUID leaves the text as it is.
        /// </summary>
        public static readonly ILabel BusinessUnitType = Label("Business Unit Type").WithGuid("{59805363-E8D6-47FA-93E0-3395957C805C}");

        /// <summary>
        /// Its text is the same as BusinessUnitType above but its GUID differs. Code that refers to
        /// this field gets a separate ILabel object, even though the two read the same.
        /// </summary>
        public static readonly ILabel SupportBusinessUnit = Label("Business Unit Type").WithGuid("{9DF6EB68-B0F8-4A06-A187-0344CFF22A3E}");

        public static readonly ILabel AddressAndTelephones = Label("Address & Telephone Numbers").WithGuid("{AB4D0939-1186-45D7-A122-61191770BBB3}");

        public static readonly ILabel AddMember = Label("Add Member").WithGuid("{3DA333E4-0149-4E31-B79C-356B8D076CFD}");

        public static readonly ILabel Roles = Label("Roles").WithGuid("{799B2A6E-DA24-4470-8E2E-E438BC0A9D84}");

        public static readonly ILabel AddRole = Label("Add Role").WithGuid("{BB0CF5BB-D39E-4D44-927E-884E65B4CC60}");

        public static readonly ILabel EmailSettings = Label("Email Settings").WithGuid("{025DA97D-08BF-4569-9184-532C246C998B}");

        public static readonly ILabel EmailNotification = Label("Email Notification").WithGuid("{D5946340-CDBF-4964-A8ED-D3F3C9E94F7D}");

        /// <summary>
        /// The team labels follow the same pattern as the business unit ones: a title, a template
        /// title, members, a members caption and a parent.
        /// </summary>
        public static readonly ILabel TeamTitle = Label("Team").WithGuid("{8AE6AF8E-4402-4C26-9AC7-FEF086C82AC6}");

        public static readonly ILabel TeamTemplateTitle = Label("Team Template").WithGuid("{35809EC0-A065-4EAC-886A-07A7CB280881}");

        public static readonly ILabel TeamMembers = Label("Team Members").WithGuid("{993D4BE6-0721-4857-A111-EE9DF942FFCB}");

        /// <summary>
        /// Shares the text "Team Members" with TeamMembers above. The two fields differ only in
        /// their GUID strings.
        /// </summary>
        public static readonly ILabel TeamMembersDataTableCaption = Label("Team Members").WithGuid("{5B7957D4-AD74-4A52-98E0-7A3CBAC8D852}");

        public static readonly ILabel ParentTeam = Label("Parent Team").WithGuid("{FAEFF93A-0153-4566-8A35-D8B51F23B84A}");

        public static readonly ILabel TeamName = Label("Team Name").WithGuid("{4234C84E-037E-4DD0-8B8A-81F5D4CDB39A}");

        /// <summary>
        /// The account labels repeat the team block one for one, with "Account" in place of "Team"
        /// in each text.
        /// </summary>
        public static readonly ILabel AccountTitle = Label("Account").WithGuid("{2151376C-443A-4631-AE38-3543BCD5065C}");

        public static readonly ILabel AccountTemplateTitle = Label("Account Template").WithGuid("{B91E4E01-8A9D-4643-8D96-D18CF143304F}");

        public static readonly ILabel AccountMembers = Label("Account Members").WithGuid("{5C53B61A-A485-48A6-9B41-4446FAA0B109}");

        public static readonly ILabel AccountMembersDataTableCaption = Label("Account Members").WithGuid("{DDBC205A-4C7C-4F11-90EA-F9DB6F80200A}");

        public static readonly ILabel ParentAccount = Label("Parent Account").WithGuid("{41E7B2AC-99ED-4322-B253-994F45C7E428}");

        public static readonly ILabel AccountName = Label("Account Name").WithGuid("{041CC816-94D5-4FE4-8648-4E63B62D8BA5}");

        /// <summary>
        /// Shares its text with BusinessUnitsTitle below. Likewise TeamsTitle and TeamsGridCaption
        /// share text, as do the template and account title and grid caption pairs that follow. In
        /// each pair only the GUID differs.
        /// </summary>
        public static readonly ILabel GridCaption = Label("Business Units").WithGuid("{F49B5A7D-6535-4A8B-BBBB-DF12F7F4054B}");
        
        public static readonly ILabel Name = Label("Name").WithGuid("{32F7998F-3CAF-44F4-BFA2-D359F4BDEF38}");

        public static readonly ILabel BusinessUnitsTitle = Label("Business Units").WithGuid("{DAC3F8B3-E1E8-4413-9E5D-7E6965155078}");

        public static readonly ILabel TeamsTitle = Label("Teams").WithGuid("{E7EFE1C8-31D4-49C4-BA3F-4401BC98E2D4}");

        public static readonly ILabel TeamTemplatesTitle = Label("Team Templates").WithGuid("{71A034D9-4C4B-487F-8948-43C1C1CFBB74}");

        /// <summary>
        /// Grid caption fields keep the text of the matching title field. To change the text on
        /// screen in both places, edit both fields.
        /// </summary>
        public static readonly ILabel TeamTemplatesGridCaption = Label("Team Templates").WithGuid("{9A72F506-E678-4E90-A7C1-0D06081DEA19}");

        public static readonly ILabel TeamsGridCaption = Label("Teams").WithGuid("{D9658C0C-3BDC-4B5D-A462-CA70572D9BB2}");

        public static readonly ILabel AccountTemplatesTitle = Label("Account Templates").WithGuid("{848B82B6-0897-44C0-BBA9-097C6F0467DE}");

        public static readonly ILabel AccountsTitle = Label("Accounts").WithGuid("{EEF1C3DC-A897-4B24-A0DA-8044113CEEEC}");

        public static readonly ILabel AccountTemplatesGridCaption = Label("Account Templates").WithGuid("{2E4B6962-9DC0-48D3-A8BC-79C3228FF183}");

        public static readonly ILabel AccountsGridCaption = Label("Accounts").WithGuid("{2A626D2E-E586-46D7-A841-8EF32417265C}");

        /// <summary>
        /// Like every field above, this one is set once during static initialization and only read
        /// after that. A new label added to this class follows the same Label(...).WithGuid(...)
        /// form with its own GUID.
        /// </summary>
        public static readonly ILabel AssignableTeam = Label("Assignable Team").WithGuid("{1C0286CA-5E32-44FA-A218-4A2C65C460D1}");

        #endregion Public Fields
    }
}
