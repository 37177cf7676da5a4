/*
 * Holds the English display texts for the user, contact, person and template edit screens, each as
 * a static readonly ILabel built by passing the text to Label and chaining WithGuid with a GUID
 * literal. The fields are set up once, in declaration order, when the class is first used. Each of
 * the 44 fields in this class carries a different GUID. Field names and visible texts do not
 * always match, so find a label by its field name rather than by its text.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    /// <summary>
    /// Contains only static readonly label fields and no instance members.
    /// </summary>
    public class UserLabels : LanguageLabelsContainer
    {
        /// <summary>
        /// The edit screen title is the single word "User", while the list title further down reads
        /// "Users".
        /// </summary>
        public static readonly ILabel UserEditTitle = Label("User")
                .WithGuid("{F4423FE5-4733-47FE-8AEB-B259B57D53AD}");

        /// <summary>
        /// The field is named ID, but its text reads "User ID".
        /// </summary>
        public static readonly ILabel ID = Label("User ID")
                .WithGuid("{0393B140-E0E1-46F5-956C-4245BA78F543}");

        public static readonly ILabel UserName = Label("User Name")
                .WithGuid("{64FEC86F-D2FF-46F6-B34B-9605C8545B77}");

        public static readonly ILabel UserFirstName = Label("First Name")
                .WithGuid("{A7DD7882-CC5E-4061-98C9-55E3FCB08092}");

        public static readonly ILabel UserLastName = Label("Last Name")
                .WithGuid("{496AC197-C0C9-432C-A2B2-1585D50A98E1}");

        public static readonly ILabel Title = Label("Title")
                .WithGuid("{E0098E9A-3548-4841-8561-EF6C1CC63AD0}");

        public static readonly ILabel Email = Label("Email")
                .WithGuid("{178D58D3-6879-45F4-A421-F883D0B1BCB9}");

        public static readonly ILabel Password = Label("Password")
                .WithGuid("{2BE80C0B-0AA0-4090-9C48-130CF3963E27}");

        public static readonly ILabel Description = Label("Description")
                .WithGuid("{A5D0C39D-EBD1-48F2-8573-9E79BDC4386A}");

        public static readonly ILabel Office = Label("Office")
                .WithGuid("{34553B96-3E05-4846-AD46-2CCA768A4AA3}");

        public static readonly ILabel WebPage = Label("Web Page")
                .WithGuid("{C5C0B518-BA4B-4255-9585-8407456DF3F5}");

        public static readonly ILabel Street = Label("Street")
                .WithGuid("{C3EB7E3E-AF8F-4FD4-8736-3D12333517B3}");

        public static readonly ILabel PoBox = Label("PoBox")
                .WithGuid("{B50E5C87-49E7-4755-BDBC-95DAE53558B0}");

        public static readonly ILabel City = Label("City")
                .WithGuid("{D775C298-3530-4D2D-84DB-856522FD864B}");

        public static readonly ILabel StateProvince = Label("State/Province")
                .WithGuid("{F145BCB9-2657-4FCC-B505-F4A25861FDC9}");

        public static readonly ILabel ZipPostalCode = Label("Zip/Postal Code")
                .WithGuid("{F8CB3413-B377-4E90-8018-DB8DCB4DC1F7}");

        /// <summary>
        /// The phone labels show only the kind of number: TelephoneNumber reads "Business" and
        /// TelephonePage reads "Pager". The heading for the group is the separate Telephones label
        /// further down.
        /// </summary>
        public static readonly ILabel TelephoneNumber = Label("Business")
                .WithGuid("{654D2778-B96D-4F6C-AC91-0A0299798799}");

        public static readonly ILabel TelephoneHome = Label("Home")
                .WithGuid("{56D2993D-4E79-47B1-8072-06F8985DBB43}");

        public static readonly ILabel TelephoneMobile = Label("Mobile")
                .WithGuid("{57BC2E79-DC21-402D-A11C-75A3DF36EC22}");

        public static readonly ILabel TelephonePage = Label("Pager")
                .WithGuid("{938C58A1-6B7F-4637-AF09-C4E8F5A4BE80}");

        public static readonly ILabel TelephoneFax = Label("Fax")
                .WithGuid("{82876A9F-12B8-4ED6-A690-76CA5FB604EA}");

        /// <summary>
        /// The text "Receive emails" is written in sentence case, unlike the title-case captions
        /// around it.
        /// </summary>
        public static readonly ILabel ReceiveEmails = Label("Receive emails")
                .WithGuid("{CDE034B8-EE7D-402D-A1E3-1BDB63C4F7E2}");

        public static readonly ILabel ProfileStatus = Label("Profile Status")
                .WithGuid("{81203C62-0204-4DC4-BA94-D1B2AC7E31A9}");

        /// <summary>
        /// Token and UserAPIToken are two separate labels with different GUIDs and texts ("API
        /// Token" and "User API Token"), so changing one leaves the other as it is.
        /// </summary>
        public static readonly ILabel Token = Label("API Token")
                .WithGuid("{0DABD0F9-0617-4265-9519-86724493A86E}");

        public static readonly ILabel UserAPIToken = Label("User API Token")
                .WithGuid("{B5A5215E-C851-4710-971C-088D0DD94DA7}");

        public static readonly ILabel GenerateNewToken = Label("Generate New Token")
                .WithGuid("{44F6E4AF-5DAC-4de8-B0CB-24CED490B476}");

        public static readonly ILabel RemoveToken = Label("Remove Token")
                .WithGuid("{74C81A4C-B5C5-4311-8F2D-2B86C23BADDD}");

        /// <summary>
        /// IncidentsContact reads "User incidents", while UserAssignedIncidents below reads
        /// "Incidents Assigned To User"; they are distinct labels.
        /// </summary>
        public static readonly ILabel IncidentsContact = Label("User incidents")
                .WithGuid("{03C3A8BA-763C-41DF-98E8-6520CA373D25}");

        public static readonly ILabel Telephones = Label("Telephones")
                .WithGuid("{A627D3C6-38F0-4584-98BD-787ED7634634}");

        public static readonly ILabel Address = Label("Address")
                .WithGuid("{72F15B47-EEBC-413B-B36B-B11822BD0708}");

        public static readonly ILabel UserAssignedIncidents = Label("Incidents Assigned To User")
                .WithGuid("{1F880427-D818-42A5-93DF-F68E95036888}");

        /// <summary>
        /// This field and the next hold full sentences about missing permissions rather than short
        /// captions.
        /// </summary>
        public static readonly ILabel CantSaveTeamBusinessUnit = Label("You do not have permissions to add users into Teams.")
            .WithGuid("{F1CC8480-7671-4DE3-B5F6-D4E76891E38D}");

        public static readonly ILabel CantDeleteTeamUser = Label("You do not have permissions to add users who belong to one of the Teams.")
            .WithGuid("{D9FB6892-6B82-4D61-AB05-D8CA28494BEA}");

        public static readonly ILabel Language = Label("Language")
            .WithGuid("{35CB62D1-BFDF-4BD1-9D00-B3E24FB635AC}");

        /// <summary>
        /// These are the template edit titles for users and contacts; the plain edit titles for
        /// contacts and persons come further down.
        /// </summary>
        public static readonly ILabel UserTemplateEditTitle = Label("User Template Edit")
            .WithGuid("{EB16883A-2BE1-4DB5-A031-881E9983CE16}");

        public static readonly ILabel ContactTemplateEditTitle = Label("Contact Template Edit")
            .WithGuid("{85040AD4-887F-4D86-8BEF-5CEB1C5E305B}");

        public static readonly ILabel UserAccountStatus = Label("User Account Status")
            .WithGuid("{8E461874-D502-431F-91F3-E1AACABAC486}");

        /// <summary>
        /// AddBusinessUnit, AddAccount and AddTeam are three separate action labels, each with its
        /// own GUID.
        /// </summary>
        public static readonly ILabel AddBusinessUnit = Label("Add Business Unit")
            .WithGuid("{1A17DBCD-B4F3-45CC-822C-E0C81913FBC1}");

        public static readonly ILabel AddAccount = Label("Add Account")
            .WithGuid("{CEF76749-64A5-4D7C-86DB-ECCDA6CB75E5}");

        public static readonly ILabel AddTeam = Label("Add Team")
            .WithGuid("{C8C70955-AF95-42D5-8052-6F8DB6B41B81}");

        public static readonly ILabel ContactEditTitle = Label("Contact Edit")
            .WithGuid("{977C688B-29B0-4753-A24A-B536D69B8CD5}");

        public static readonly ILabel PersonEditTitle = Label("Person Edit")
            .WithGuid("{97E1E604-DFA1-4FD5-9279-87C4F9FDAB6B}");

        /// <summary>
        /// UsersTitle and GridCaption both read "Users" but have different GUIDs, so they are
        /// separate labels and the text of one can change without touching the other.
        /// </summary>
        public static readonly ILabel UsersTitle = Label("Users")
            .WithGuid("{1674CF60-DDE7-4A82-A488-A5F3AE3D29EB}");

        public static readonly ILabel GridCaption = Label("Users")
            .WithGuid("{4F282ECC-EAB8-4792-AFB0-4B08953CEB11}");

    }
}
