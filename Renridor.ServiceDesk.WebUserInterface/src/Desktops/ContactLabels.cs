/*
 * Declares the contact-related localizable labels as static fields. Label creates each one with
 * its default English text, and WithGuid tags it with a fixed GUID string. Code refers to a label
 * through its field, so a field's name and its text can differ. Being static readonly, the fields
 * are set once, in declaration order, when the class is first used.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
	/// <summary>
	/// Inherits LanguageLabelsContainer, which supplies the Label helper called unqualified by
	/// every field initializer.
	/// </summary>
	public class ContactLabels : LanguageLabelsContainer
	{
		/// <summary>
		/// AddBusinessUnit and ContactEditTitle caption an action and a heading rather than a
		/// contact field.
		/// </summary>
		public static readonly ILabel AddBusinessUnit = Label("Add Business Unit").WithGuid("{8DD07B72-DC5C-45AB-BB74-E6495461B631}");
		public static readonly ILabel ContactEditTitle = Label("Contact Edit").WithGuid("{FCF1BD78-C9A9-4821-818C-78CA5170D9D6}");
		public static readonly ILabel ID = Label("Contact ID").WithGuid("{1B695A63-5EAF-4B2E-AC05-C7BB818719BF}");
		/// <summary>
		/// The field is ContactName, but its default text is "User Name".
		/// </summary>
		public static readonly ILabel ContactName = Label("User Name").WithGuid("{EF196089-688B-4F3D-8D9D-6976871EB13D}");
		public static readonly ILabel ContactFirstName = Label("First Name").WithGuid("{A0499DF5-2910-415D-905E-7542CE129838}");
		public static readonly ILabel ContactLastName = Label("Last Name").WithGuid("{14868031-DEDF-44A1-A35E-44A8AE43C760}");
		public static readonly ILabel Title = Label("Title").WithGuid("{4C87560A-CF69-4DC3-9C70-4D1C475E6797}");
		public static readonly ILabel PrimaryAccount = Label("Primary Account").WithGuid("{BBBB560A-CF69-4DC3-9C70-4D1C475E6797}");
		public static readonly ILabel Email = Label("Email").WithGuid("{E0AB31D3-36CE-41E3-BA4B-66E3557BE9F3}");
		public static readonly ILabel Password = Label("Password").WithGuid("{1A95EF4E-E020-449C-87BF-C39F57A6060C}");
		public static readonly ILabel Description = Label("Description").WithGuid("{82E71FE4-B0A9-4FB8-929F-E5AD95F49CFE}");
		public static readonly ILabel Office = Label("Office").WithGuid("{3803A9A7-C1AF-434E-ACA4-CA4E011A5B54}");
		public static readonly ILabel WebPage = Label("Web Page").WithGuid("{4E477204-C442-4B35-9D03-04A2FB8E7ED1}");
		/// <summary>
		/// Street through ZipPostalCode caption the address fields; Address further down is a
		/// separate label with its own GUID.
		/// </summary>
		public static readonly ILabel Street = Label("Street").WithGuid("{7E019873-F4F4-4894-87CB-F527D5BFEBEC}");
		public static readonly ILabel PoBox = Label("PoBox").WithGuid("{26D45D5C-7308-4542-9DC2-0E572B3701D8}");
		public static readonly ILabel City = Label("City").WithGuid("{D18BF741-5C25-42AB-953A-F5CEDBD02785}");
		public static readonly ILabel StateProvince = Label("State/Province").WithGuid("{A68CAC2F-5B72-46BD-A234-7A28B88D11A2}");
		public static readonly ILabel ZipPostalCode = Label("Zip/Postal Code").WithGuid("{7237F66B-98DA-49CC-A13E-0104C00A593D}");
		/// <summary>
		/// The telephone labels carry only the kind of number as text: TelephoneNumber shows
		/// "Business" and TelephonePage shows "Pager".
		/// </summary>
		public static readonly ILabel TelephoneNumber = Label("Business").WithGuid("{1A9CD4AC-D042-486D-8F86-6CA77D68B31D}");
        public static readonly ILabel TelephoneHome = Label("Home").WithGuid("{FD062459-1808-4FF3-AB07-21275441A753}");
		public static readonly ILabel TelephoneMobile = Label("Mobile").WithGuid("{FAFE08BC-B138-40DF-AA48-2056FE42D7E5}");
        public static readonly ILabel TelephonePage = Label("Pager").WithGuid("{FD033072-AA05-47AF-B461-5699033B37E5}");
        public static readonly ILabel TelephoneFax = Label("Fax").WithGuid("{398EE628-BDCA-4CB8-8C88-06F33A1408F4}");
		public static readonly ILabel ReceiveEmails = Label("Receive emails").WithGuid("{B2F72F6F-9510-4583-8AD9-518340DB3C49}");
		public static readonly ILabel ContactAccountStatus = Label("Account Status").WithGuid("{903BD9AA-3323-4C71-BAAB-A4559D10FD0F}");
		/// <summary>
		/// IncidentsContact and ContactAssignedIncidents have different texts and GUIDs, so the two
		/// incident lists are captioned by separate labels.
		/// </summary>
		public static readonly ILabel IncidentsContact = Label("Contact Incidents").WithGuid("{BF2BD357-20A5-48B5-9682-FE9B85234C07}");
		public static readonly ILabel Telephones = Label("Telephones").WithGuid("{1335DE93-FACD-4AA5-B9A1-51236E382B85}");
		public static readonly ILabel Address = Label("Address").WithGuid("{19ABDC5A-049C-46AE-B39A-6B727D72A360}");
		public static readonly ILabel ContactAssignedIncidents = Label("Incidents Assigned To Contact").WithGuid("{36A5A8A4-0C7A-4E70-AF5F-D85141B097AD}");
		/// <summary>
		/// CantSaveTeamBusinessUnit and CantDeleteTeamContact hold whole permission messages rather
		/// than captions.
		/// </summary>
		public static readonly ILabel CantSaveTeamBusinessUnit = Label("You do not have permissions to add contacts into Teams.").WithGuid("{B3C48D24-B7F7-4050-A732-DE0D54D9E2E4}");
		public static readonly ILabel CantDeleteTeamContact = Label("You do not have permissions to add contacts who belong to one of the Teams.").WithGuid("{5C067981-3D9E-4162-AB96-3CD63B8602C9}");
		/// <summary>
		/// ContactsTitle, GridCaption and ContactTemplatesTitle share the text "Contacts" but have
		/// different GUIDs, so each remains a separate label.
		/// </summary>
		public static readonly ILabel ContactsTitle = Label("Contacts").WithGuid("{3E1A02E7-C532-4567-8EBA-E2FB26EAFBED}");
		public static readonly ILabel GridCaption = Label("Contacts").WithGuid("{D4CBE72E-8FD3-49F6-95D8-66441750A14B}");
		public static readonly ILabel ContactTemplatesTitle = Label("Contacts").WithGuid("{7E9EEC5F-FB8A-4B13-B666-6C91B1CE382C}");
		/// <summary>
		/// Of the four list captions, this is the only one whose text differs, reading "Contact
		/// Templates".
		/// </summary>
		public static readonly ILabel ContactTemplatesGridCaption = Label("Contact Templates").WithGuid("{6386FEBF-EB90-4131-A885-775E8B22885F}");
	}
}
