/*
 * Defines a fixed set of shared interface texts for the desktop pages as public static labels.
 * Each label is built the same way: an English text goes to the inherited Label method, and
 * WithGuid is chained on with a braced GUID string. The fields are static, so the whole set
 * belongs to the type rather than to an instance. They are created once, when the type is first
 * initialized, in the order they are written. Callers read a field by name, for example
 * CommonLabels.SaveButton. The shown code never looks a label up by its text or its GUID.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
	using Infrastructure = Renridor.ServiceDesk.Infrastructure;
	/// <summary>
	/// The Infrastructure alias on the line above only shortens the base type's name. Deriving from
	/// LanguageLabelsContainer is what lets the unqualified Label calls in the field initializers
	/// resolve, because no Label method is declared in this class.
	/// </summary>
	public class CommonLabels : Infrastructure.Localization.LanguageLabelsContainer
	{

		/// <summary>
		/// The explicit base() does the same as the implicit call would. Since every label below is
		/// static, creating an instance neither creates nor resets any label. An instance adds
		/// nothing beyond what the base constructor sets up.
		/// </summary>
		public CommonLabels()
			: base()
		{ }



		/// <summary>
		/// Every field follows this shape: static readonly, so the reference is assigned once at
		/// type initialization and cannot be replaced later. None of the initializers reads another
		/// field, so moving a line does not change any value. The fields are mostly alphabetical
		/// but not strictly, so placement carries no meaning.
		/// </summary>
		public static readonly ILabel Account = Label("Account").WithGuid("{FE9624F6-56AB-46CA-895B-5739EC66C5FD}");
		/// <summary>
		/// The text is lowercase "clear", unlike most texts here, which start with a capital.
		/// Whatever shows this label gets the lowercase word as written. Hide, Show, FromLowercase
		/// and ToLowercase follow the same pattern.
		/// </summary>
		public static readonly ILabel Clear = Label("clear").WithGuid("{91FA319B-FBA6-43d5-B10F-670C45A654D6}");
		/// <summary>
		/// Most entities come as a singular and plural pair, here Account Template and Account
		/// Templates. Each member of a pair has its own GUID string, so the two are separate labels
		/// and changing one leaves the other as it is.
		/// </summary>
		public static readonly ILabel AccountTemplate = Label("Account Template").WithGuid("{3BA39478-E2D4-4586-A569-2713AB81DCF4}");
		public static readonly ILabel AccountTemplates = Label("Account Templates").WithGuid("{4FC46DFC-A0A9-4923-9329-33DE6C377DBB}");
		public static readonly ILabel Accounts = Label("Accounts").WithGuid("{4ACA4198-D818-4950-A9FE-37DD30FB6776}");
		public static readonly ILabel Active = Label("Active").WithGuid("{A83684BA-C5BE-4D6D-AC1E-ADC27BC495F9}");
		/// <summary>
		/// The singular and plural texts spell out Active Directory in full, while the field names
		/// keep the same words without spaces.
		/// </summary>
		public static readonly ILabel ActiveDirectoryImportSchema = Label("Active Directory Import Schema").WithGuid("{BDF48E4F-443A-49B4-AA49-F0D6D36FFDD8}");
		public static readonly ILabel ActiveDirectoryImportSchemas = Label("Active Directory Import Schemas").WithGuid("{A74FE124-3CA3-4685-B17B-9F84D644C044}");
		/// <summary>
		/// This is a full sentence ending in a period, used as a message rather than a heading. The
		/// text names NTLM authentication explicitly, so it reads as a specific failure notice.
		/// </summary>
		public static readonly ILabel ActiveDirectoryNtlmAuthenticationFailed = Label("Active Directory NTLM authentication has failed.").WithGuid("{CB260E03-4024-4E45-A677-236348D5D14C}");
		public static readonly ILabel Add = Label("Add").WithGuid("{5821D766-C0CE-43E9-B586-5906EE4017B9}");
		/// <summary>
		/// Add Note is a separate label from Add and Note, each with its own GUID. It is not
		/// composed from those two texts, so changing Add does not change this one.
		/// </summary>
		public static readonly ILabel AddNote = Label("Add Note").WithGuid("{9AEC0245-7A36-4bc3-BED6-F607F12DFE1F}");
		public static readonly ILabel Administration = Label("Administration").WithGuid("{EC9091F1-FCFA-4D50-AA37-991EAB4E5D46}");
		public static readonly ILabel Attachments = Label("Attachments").WithGuid("{7A2F7E74-0067-4370-A2E5-66ECFBED7BB6}");
		/// <summary>
		/// The field name speaks of an empty bookmark title, but the text is the general sentence
		/// "Title must be specified." The word bookmark appears only in the name.
		/// </summary>
		public static readonly ILabel BookmarkTitleEmpty = Label("Title must be specified.").WithGuid("{82E88977-52CA-491e-A6AA-78B37A47AFDD}");
		public static readonly ILabel BusinessUnit = Label("Business Unit").WithGuid("{F13BEAE6-B491-479E-A0A5-6D5BD2E05911}");
		/// <summary>
		/// The text keeps the upper-case CSV abbreviation, which matches the import wording in
		/// TranslationTableDescrtiption near the end of the class.
		/// </summary>
		public static readonly ILabel CSVData = Label("CSV Data").WithGuid("{CCD5FC36-4945-466b-BF6A-0F546CACA25E}");
		public static readonly ILabel Categories = Label("Categories").WithGuid("{133AFF02-D22B-11DE-8859-2F3E56D89593}");
		public static readonly ILabel Category = Label("Category").WithGuid("{C9ACBA24-EF16-4203-AB06-BE017194FB4F}");
		/// <summary>
		/// Closure Classification and its plural form another singular and plural pair, like the
		/// template pairs elsewhere in the class.
		/// </summary>
		public static readonly ILabel ClosureClassification = Label("Closure Classification").WithGuid("{9B5DD8DA-D1E7-11DE-9F14-307255D89593}");
		public static readonly ILabel ClosureClassifications = Label("Closure Classifications").WithGuid("{C4D5D03C-D1E7-11DE-89CB-507355D89593}");
		public static readonly ILabel Contact = Label("Contact").WithGuid("{FDEB9E05-038C-402E-80DD-B2F59FF4A142}");
		public static readonly ILabel ContactTemplate = Label("Contact Template").WithGuid("{924C69D1-983D-4E72-AB3B-9DF8217F54BD}");
		public static readonly ILabel ContactTemplates = Label("Contact Templates").WithGuid("{9F58C51E-D22B-11DE-AA01-D04356D89593}");
		public static readonly ILabel Contacts = Label("Contacts").WithGuid("{1268BD02-8896-489D-B633-FD0B0FF453E1}");
		public static readonly ILabel ConversationHistory = Label("Conversation History").WithGuid("{1AEF7AEA-FC4E-40E9-ADA3-3C9EDAF47961}");
		public static readonly ILabel CountryRegion = Label("Country Region").WithGuid("{A0B6EA12-3BBC-4FBF-A05F-2B2FD762B254}");
		/// <summary>
		/// Create And Redirect and Create are two button labels with different texts. Which one a
		/// page uses depends on the caller, not on anything in this class.
		/// </summary>
		public static readonly ILabel CreateAndRedirectButton = Label("Create And Redirect").WithGuid("{055C7A04-43B1-11DE-83CF-279A56D89593}");
		public static readonly ILabel CreateButton = Label("Create").WithGuid("{D8B7FCF9-EB7D-4286-9DD0-ACD4AF8CCD63}");
		public static readonly ILabel Created = Label("Created").WithGuid("{72D88C6D-3D78-469F-A0FC-53A35CB3F347}");
		/// <summary>
		/// FromLowercase and ToLowercase hold the bare lowercase words "from" and "to". Their names
		/// state the casing, so the text should stay lowercase if it is edited.
		/// </summary>
		public static readonly ILabel FromLowercase = Label("from").WithGuid("{B71261FF-AE86-4cbb-BA5C-EDFD1506E413}");
		public static readonly ILabel ToLowercase = Label("to").WithGuid("{A905D9D0-D1BD-4790-8746-E2B70CE08974}");
		public static readonly ILabel CreatedBy = Label("Created By").WithGuid("{F6D99A2C-0183-400a-A9CE-FA9DAE614DC1}");
		/// <summary>
		/// The text is "CreatedOn" with no space, unlike "Created By" on the line above. Any page
		/// showing this label displays the joined word exactly as written.
		/// </summary>
		public static readonly ILabel CreatedOn = Label("CreatedOn").WithGuid("{173FD5AD-FF33-43ad-9C66-EC9AA2742BE4}");
		public static readonly ILabel Critical = Label("Critical").WithGuid("{3DDE6B3C-F654-4236-AD90-D19E2E40989C}");
		public static readonly ILabel Custom = Label("Custom").WithGuid("{A7D7659D-B0EC-43E7-8EF2-2EAB71D34059}");
		public static readonly ILabel Date = Label("Date").WithGuid("{FA0A50CD-6FA6-4E95-B1FE-1E5F37B9B6F0}");
		public static readonly ILabel Deadline = Label("Deadline").WithGuid("{367DF3D3-FD5A-4DEF-85FD-A8FC6B7630D2}");
		public static readonly ILabel Default = Label("Default").WithGuid("{CE066B65-1C87-4078-8643-6296F410EAAD}");
		/// <summary>
		/// Delete and DeleteButton carry the same text "Delete" but different GUID strings, so they
		/// are two distinct labels. Editing one text leaves the other unchanged.
		/// </summary>
		public static readonly ILabel Delete = Label("Delete").WithGuid("{C1FDC238-5869-478C-BF6B-3C4BCEC819C0}");
		public static readonly ILabel DeleteButton = Label("Delete").WithGuid("{C2CDF5FF-FCBA-40F5-B39A-DA1F229DFD5C}");
		public static readonly ILabel Description = Label("Description").WithGuid("{A0492CEF-D7D0-40D2-950D-343C62836351}");
		/// <summary>
		/// The text "DeveloperTools" has no space, the same as the field name, whereas Document
		/// Edit and other nearby texts separate their words.
		/// </summary>
		public static readonly ILabel DeveloperTools = Label("DeveloperTools").WithGuid("{3BC957EA-D1E8-11DE-B708-467655D89593}");
		public static readonly ILabel Document = Label("Document").WithGuid("{F3F3E902-5C17-4E32-8564-4670D656E737}");
		public static readonly ILabel DocumentEdit = Label("Document Edit").WithGuid("{74E18E30-D238-11DE-B525-90AE56D89593}");
		/// <summary>
		/// Document Histories and Document History form a plural and singular pair. Incident,
		/// Namespace, Report Edit and Work Order have matching history pairs.
		/// </summary>
		public static readonly ILabel DocumentHistories = Label("Document Histories").WithGuid("{8D851F10-D1ED-11DE-AACE-D9A055D89593}");
		public static readonly ILabel DocumentHistory = Label("Document History").WithGuid("{D54A1FE4-D1ED-11DE-8576-7FA255D89593}");
		public static readonly ILabel DocumentTemplate = Label("Document Template").WithGuid("{4F2D361A-D22B-11DE-86A3-0B4056D89593}");
		public static readonly ILabel DocumentTemplates = Label("Document Templates").WithGuid("{531E8F9E-D22B-11DE-BD36-3A4056D89593}");
		public static readonly ILabel Documents = Label("Documents").WithGuid("{F25F1113-5F97-4678-A0AA-4D6834F7FFD8}");
		public static readonly ILabel Email = Label("Email").WithGuid("{2CC6F612-3DAB-41B4-A163-CEC7B4837EC8}");
		public static readonly ILabel EmailAccount = Label("Email Account").WithGuid("{3D9950B3-5F79-41AD-A817-954765FED9AB}");
		public static readonly ILabel EmailAccounts = Label("Email Accounts").WithGuid("{2E790306-901A-4CEF-877A-B7104EB0D59E}");
		public static readonly ILabel EmailNotification = Label("Email Notification").WithGuid("{5764BE08-D1EE-11DE-8180-5CA755D89593}");
		public static readonly ILabel EmailNotifications = Label("Email Notifications").WithGuid("{863670E6-D1EE-11DE-9781-89A855D89593}");
		public static readonly ILabel EmailTemplate = Label("Email Template").WithGuid("{B5C846E0-D1EE-11DE-9312-07AB55D89593}");
		public static readonly ILabel EmailTemplates = Label("Email Templates").WithGuid("{CD23E4F2-D1EE-11DE-97AD-EAAB55D89593}");
		public static readonly ILabel Emails = Label("Emails").WithGuid("{695CC2A8-D22B-11DE-8153-F64156D89593}");
		public static readonly ILabel Enabled = Label("Enabled").WithGuid("{33187ED8-0633-43E2-8D7E-FB615B601023}");
		/// <summary>
		/// Export and Import, further down, are single verbs with their own GUIDs. They are not
		/// tied to the CSV labels in this class.
		/// </summary>
		public static readonly ILabel Export = Label("Export").WithGuid("{905A9557-223F-4db5-A331-BD645A8141A3}");
		public static readonly ILabel FileName = Label("File Name").WithGuid("{2B5B1EA4-18C6-4f34-852D-B4C1DEEDCC08}");
		public static readonly ILabel FileSize = Label("File Size").WithGuid("{5B5926A9-D513-4f68-9CE4-017BD81FE4A9}");
		/// <summary>
		/// Filter, QuickFilter and Filters are three separate labels. The field View further down
		/// also has the text "Filter", so "Filter" appears under two different GUIDs.
		/// </summary>
		public static readonly ILabel Filter = Label("Filter").WithGuid("{C68EFF75-4233-4A3E-8378-3179AA8873A0}");
		public static readonly ILabel QuickFilter = Label("Quick filter").WithGuid("{60A303C2-0311-40e8-A82C-A53D11E949B9}");
		public static readonly ILabel Filters = Label("Filters").WithGuid("{FBE0D0D4-D1EE-11DE-9BF8-D2AC55D89593}");
		/// <summary>
		/// Friday is one of seven weekday labels, Monday through Sunday, spread through the class
		/// in alphabetical position rather than in week order.
		/// </summary>
		public static readonly ILabel Friday = Label("Friday").WithGuid("{3EA962E6-9B8C-4E48-93AE-A3EBA191A4A1}");
		/// <summary>
		/// Get, Post and Put hold plain verbs. HttpMethod and HttpStatus nearby carry the
		/// upper-case HTTP prefix in their texts.
		/// </summary>
		public static readonly ILabel Get = Label("Get").WithGuid("{22753F93-0981-4171-9F12-511689AE39A3}");
		public static readonly ILabel Go = Label("Go").WithGuid("{7EC2A1D4-14F3-4E51-9F05-621B328CFAF0}");
		public static readonly ILabel Hide = Label("hide").WithGuid("{977F52F8-48FB-455a-B2A8-A97FFB9DBE47}");
		/// <summary>
		/// High is one of four level words defined here: Critical, High, Medium and Low. Each is a
		/// separate label, with no ordering between them expressed in this class.
		/// </summary>
		public static readonly ILabel High = Label("High").WithGuid("{16B96A02-1FFD-43C1-9F3B-FFC761B19AE1}");
		public static readonly ILabel History = Label("History").WithGuid("{C63EAC1F-8051-4D05-BCF7-71D73FE7D904}");
		public static readonly ILabel HttpMethod = Label("HTTP Method").WithGuid("{DD8CC257-3C53-47b0-BEFE-8053CFC02E1B}");
		public static readonly ILabel HttpStatus = Label("HTTP Status").WithGuid("{E717DD79-3235-4898-B7F8-1AF50136D667}");
		public static readonly ILabel ID = Label("ID").WithGuid("{F023E435-F7DC-41E2-9B68-A85E23E15070}");
		public static readonly ILabel IP = Label("IP").WithGuid("{011A2E92-27C7-4727-A63B-D6A22694E8F6}");
		public static readonly ILabel Import = Label("Import").WithGuid("{D2147E82-82B8-4B01-A702-0375E56C8771}");
		public static readonly ILabel ImportContacts = Label("Import Contacts").WithGuid("{2F8FCA46-1E63-4503-A3DC-CF234A06C460}");
		/// <summary>
		/// The text "ImportContactsFromFile" has no spaces, while ImportContacts on the line above
		/// reads "Import Contacts". The two are distinct labels with different texts.
		/// </summary>
		public static readonly ILabel ImportContactsFromFile = Label("ImportContactsFromFile").WithGuid("{3FE2401A-D1EF-11DE-83FC-02AF55D89593}");
		public static readonly ILabel Incident = Label("Incident").WithGuid("{7362821F-F544-4542-9D24-8900AEF2B2EC}");
		public static readonly ILabel IncidentHistories = Label("Incident Histories").WithGuid("{5D648E25-02A4-45b5-9954-89EAA83CB02E}");
		public static readonly ILabel IncidentHistory = Label("Incident History").WithGuid("{B93E9E43-5CF0-4cff-A5FC-49CDB12158EC}");
		/// <summary>
		/// The text "IncidentID" is joined like its field name, whereas ID on its own is a separate
		/// short label.
		/// </summary>
		public static readonly ILabel IncidentID = Label("IncidentID").WithGuid("{8F75A5DF-0D5E-49f0-A1D3-F2FFA3749A9D}");
		public static readonly ILabel IncidentTemplate = Label("Incident Template").WithGuid("{98E27CA2-D1EF-11DE-8F99-88B255D89593}");
		public static readonly ILabel IncidentTemplates = Label("Incident Templates").WithGuid("{9D27A7D8-D1EF-11DE-8CDF-97B255D89593}");
		public static readonly ILabel Incidents = Label("Incidents").WithGuid("{88D6600E-AFD3-473d-B351-F57F3A4EEFDD}");
		/// <summary>
		/// The long server error message is a single string literal. It ends without a period and
		/// asks the reader to pass on the full message, so it is a message rather than a title.
		/// </summary>
		public static readonly ILabel InternalServerError = Label("Unexpected server error has occured, we are unable to process your request. Please contact administrator with full message").WithGuid("{07226AC9-891E-4461-8007-CDFA3DC19880}");
		public static readonly ILabel Language = Label("Language").WithGuid("{DCB7C630-D1EF-11DE-A798-3BB455D89593}");
		/// <summary>
		/// The text reads "Embedded Language", with the words in the reverse order of the field
		/// name LanguageEmbedded.
		/// </summary>
		public static readonly ILabel LanguageEmbedded = Label("Embedded Language").WithGuid("{E310AA01-C40C-4ABB-BE07-7469854CF9A8}");
		public static readonly ILabel Languages = Label("Languages").WithGuid("{FB017640-D1EF-11DE-A198-B5B555D89593}");
		public static readonly ILabel LastModifiedBy = Label("Last Modified By").WithGuid("{98E45141-DC96-4eae-8F51-B970DF70A919}");
		public static readonly ILabel License = Label("License").WithGuid("{20FC5328-D50C-11DE-A468-EC1A56D89593}");
		public static readonly ILabel Licenses = Label("Licenses").WithGuid("{845B3D10-D2B1-11DE-AAA7-956F56D89593}");
		public static readonly ILabel LogIn = Label("Log In").WithGuid("{F4DD0F38-FD55-480C-895B-804C13B0966D}");
		public static readonly ILabel Logs = Label("Logs").WithGuid("{B052FFA2-0CD0-4f39-9FCB-43729787F205}");
		public static readonly ILabel Low = Label("Low").WithGuid("{AC294C9F-7C5B-4E47-894F-17B1C6BBD315}");
		public static readonly ILabel MaximumResults = Label("Maximum Results").WithGuid("{3C6566F6-7FC9-4DB2-A7CF-095B7B290CF2}");
		public static readonly ILabel Medium = Label("Medium").WithGuid("{1B816675-78A2-4A49-83C7-AC6519D417BF}");
		public static readonly ILabel Member = Label("Member").WithGuid("{B1D5B6E3-B1A6-4857-9646-C31D49362CFD}");
		public static readonly ILabel ModifiedBy = Label("Modified By").WithGuid("{B45D3F7B-F7F2-4d43-8365-369A6352A380}");
		/// <summary>
		/// The field is named ModifiedOn, but its text is just "Modified". CreatedOn, by contrast,
		/// keeps its joined name as its text.
		/// </summary>
		public static readonly ILabel ModifiedOn = Label("Modified").WithGuid("{C99969DF-D2D6-427F-9162-DD0DA83CE8B1}");
		public static readonly ILabel Monday = Label("Monday").WithGuid("{965ED8FD-C091-4279-AA38-E837844B6A48}");
		public static readonly ILabel Name = Label("Name").WithGuid("{9BED57D9-AFFA-4EE9-A0FF-582A95A8492A}");
		public static readonly ILabel Namespace = Label("Namespace").WithGuid("{507E9DC7-113C-46AB-82AE-1D0730610639}");
		public static readonly ILabel NamespaceHistories = Label("Namespace Histories").WithGuid("{6867B6F4-D1F5-11DE-955A-2EE255D89593}");
		public static readonly ILabel NamespaceHistory = Label("Namespace History").WithGuid("{60410B92-D1F0-11DE-8720-1CB955D89593}");
		public static readonly ILabel Namespaces = Label("Namespaces").WithGuid("{A8C12B8E-BE12-49D5-8CB7-F2E049942BC8}");
		/// <summary>
		/// NeedHelpFooter1, NeedHelpFooter2 and NeedHelpFooter3 hold pieces of one sentence. The
		/// first ends with a space and the third starts and ends with one, so the spaces fall at
		/// the joins when the three texts are placed in order 1, 2, 3.
		/// </summary>
		public static readonly ILabel NeedHelpFooter1 = Label("Need Help? See ").WithGuid("{4E2D380A-F327-47f1-A77B-67BB31976398}");
		public static readonly ILabel NeedHelpFooter2 = Label("Help Section").WithGuid("{4E2D380A-F327-47f1-B77B-67BB34972398}");
		public static readonly ILabel NeedHelpFooter3 = Label(" or contact us at ").WithGuid("{4E2D380A-F327-C7f1-877B-67BB34976398}");
		/// <summary>
		/// Several fields named for views carry filter texts instead: NewViewName reads "New Filter
		/// Name", and PublicView, SaveView and AdvancedView all use Filter in their texts. A caller
		/// that picks these fields gets the filter wording.
		/// </summary>
		public static readonly ILabel NewViewName = Label("New Filter Name").WithGuid("{35C2C214-C098-4306-8C11-D6FA9ADFCCE3}");
		/// <summary>
		/// The text speaks of a matching resource for a given URL. PageNotFoundMessage and
		/// PageNotFoundTitle a few lines below give the page-level wording separately.
		/// </summary>
		public static readonly ILabel NoMatchingResourceFoundForSuppliedUrl = Label("There is no matching resource for given URL").WithGuid("{14FFA466-FDD0-417F-A739-FEB772ABBB3D}");
		public static readonly ILabel Note = Label("Note").WithGuid("{C95CB973-163D-4492-B718-1FFA78FC5396}");
		public static readonly ILabel None = Label("None").WithGuid("{BDE6713E-3F1E-4ada-897C-AC9260BAB810}");
		/// <summary>
		/// This is a general success sentence ending in a period. Nothing in the class ties it to
		/// any particular operation.
		/// </summary>
		public static readonly ILabel OperationSuccess = Label("Operation was successful.").WithGuid("{5EDAEE3F-C999-492F-8C1A-A1D8E1ED4DF1}");
		public static readonly ILabel Origin = Label("Origin").WithGuid("{966AB074-D1F0-11DE-8255-9ABA55D89593}");
		public static readonly ILabel Origins = Label("Origins").WithGuid("{9A10CB28-D1F0-11DE-A217-ADBA55D89593}");
		/// <summary>
		/// PageNotFoundMessage and PageNotFoundTitle form a message and title pair. The
		/// Unauthorised labels further down follow the same message, title and resource split.
		/// </summary>
		public static readonly ILabel PageNotFoundMessage = Label("We couldn't find this page.").WithGuid("{05ED46EA-ED06-4729-BB4E-2ED65A1AA2EA}");
		public static readonly ILabel PageNotFoundTitle = Label("Page not found").WithGuid("{7E17094D-B0FF-47FB-A26B-38B75B242390}");
		/// <summary>
		/// Password and RepeatPassword are separate labels, and the second carries "Repeat" in its
		/// text. SendEmail, further down, reads "Email my password".
		/// </summary>
		public static readonly ILabel Password = Label("Password").WithGuid("{A5512DC0-6290-48B7-A2AA-3A962F3B9077}");
		public static readonly ILabel Path = Label("Path").WithGuid("{66241A74-5313-4AD9-A7E0-7ABAA2AF013A}");
		public static readonly ILabel Person = Label("Person").WithGuid("{BB8FAF9C-7EB8-4DA6-B87A-929FA7EEA28B}");
		public static readonly ILabel Planning = Label("Planning").WithGuid("{0B41500E-2125-42A6-9E3E-0BCBAE1E37F0}");
		public static readonly ILabel Post = Label("Post").WithGuid("{56865F6F-B0AE-4F5E-AD40-A9B88F9725E5}");
		/// <summary>
		/// Posted by and Posted on behalf of are separate phrases, each with its own GUID. Neither
		/// is built from the other.
		/// </summary>
		public static readonly ILabel PostedBy = Label("Posted by").WithGuid("{E08CAF92-AAAA-48F2-98CD-505D08AEA367}");
		public static readonly ILabel PostedOnBehalfOf = Label("Posted on behalf of").WithGuid("{E02D8E66-CB15-415D-A3A9-86897F8DE2DC}");
		public static readonly ILabel Priority = Label("Priority").WithGuid("{E816A367-CB83-4B9E-A0C6-E1125F9BC1BA}");
		/// <summary>
		/// Private Tags and Public Tags are distinct from the plain Tags label further down. Each
		/// of the three has its own GUID.
		/// </summary>
		public static readonly ILabel PrivateTags = Label("Private Tags").WithGuid("{5697E723-F011-4E50-AA4F-9CEDDE896407}");
		public static readonly ILabel PublicTags = Label("Public Tags").WithGuid("{26FF98BB-B494-48F4-96A1-A2F33018C608}");
		public static readonly ILabel PublicView = Label("Public Filter").WithGuid("{D4F6261D-9DCD-4C62-8516-DBCBA0D88A59}");
		public static readonly ILabel Put = Label("Put").WithGuid("{7DDA1E52-95AB-4C03-B508-C9614F3CB2BB}");
		public static readonly ILabel Remove = Label("Remove").WithGuid("{B4F31F40-5E97-4D2E-A045-3C41335CAE46}");
		public static readonly ILabel Rename = Label("Rename").WithGuid("{F3A0E433-2548-4ADE-B2E1-31D8DF1F4ECF}");
		public static readonly ILabel Recent = Label("Recent").WithGuid("{225E7EF3-4260-468c-9D56-5D2CCE22EB26}");
		public static readonly ILabel Help = Label("Help").WithGuid("{E55D182B-69F3-408b-A65B-61F05D231DBD}");
		/// <summary>
		/// The text is "Create New..." with three trailing dots, which sets it apart from the plain
		/// Create button text.
		/// </summary>
		public static readonly ILabel CreateNew = Label("Create New...").WithGuid("{51450312-163F-43ef-A6BB-7F2C577D9EA9}");
		public static readonly ILabel RepeatPassword = Label("Repeat Password").WithGuid("{9F1A3FC9-DDCC-4392-9CEE-D434B35507C2}");
		public static readonly ILabel Report = Label("Report").WithGuid("{D8F59832-D1F0-11DE-A0B3-ADBD55D89593}");
		public static readonly ILabel ReportEdit = Label("Report Edit").WithGuid("{EEAF2FC6-D1F5-11DE-9635-A3E655D89593}");
		/// <summary>
		/// The Report Edit family has five labels: the singular and plural, plus a history pair.
		/// Each has its own GUID.
		/// </summary>
		public static readonly ILabel ReportEditHistories = Label("Report Edit Histories").WithGuid("{42BA019A-D1F1-11DE-A4AF-91C055D89593}");
		public static readonly ILabel ReportEditHistory = Label("Report Edit History").WithGuid("{3C07ADCA-D1F1-11DE-96BB-43C055D89593}");
		public static readonly ILabel ReportEdits = Label("Report Edits").WithGuid("{359F7878-D1F1-11DE-9EE7-FABF55D89593}");
		public static readonly ILabel Reports = Label("Reports").WithGuid("{5416DC50-6F1E-4de3-8AA8-69FEBC8AADC7}");
		public static readonly ILabel Resolution = Label("Resolution").WithGuid("{6CCE00AE-2741-46BD-9A9B-7F03336A9FC7}");
		public static readonly ILabel RestoreButton = Label("Restore").WithGuid("{270B8EEF-0412-4C81-A4ED-E02889E93377}");
		public static readonly ILabel ReturnToLogin = Label("Return to the login screen.").WithGuid("{53FD57DE-AA7D-4151-92C6-24DAE254011A}");
		public static readonly ILabel Role = Label("Role").WithGuid("{74A45C74-0316-4781-82CB-9F876B4C8DD9}");
		public static readonly ILabel Roles = Label("Roles").WithGuid("{4880B27B-2337-437C-AB1D-09CCEE4D1A63}");
		public static readonly ILabel Saturday = Label("Saturday").WithGuid("{B24AA762-334D-4FCB-A8FB-FD19D885183E}");
		public static readonly ILabel SaveButton = Label("Save").WithGuid("{8CFBA276-8A2B-4FE2-BB2A-967D143DC2DF}");
		public static readonly ILabel Scheduler = Label("Scheduler").WithGuid("{290BF478-D229-11DE-928D-D22C56D89593}");
		public static readonly ILabel Select = Label("Select").WithGuid("{8F96B59B-FE5B-49F2-B7E6-C5724767ADE6}");
		/// <summary>
		/// The field name says SendEmail, but the text is "Email my password". Callers choosing
		/// this field get the password wording.
		/// </summary>
		public static readonly ILabel SendEmail = Label("Email my password").WithGuid("{FBB52991-A6B2-4CBB-B980-82AB98422182}");
		public static readonly ILabel Service = Label("Service").WithGuid("{F6BB6753-DF7C-4083-9083-B0F157B8BCD2}");
		public static readonly ILabel ServiceLevel = Label("Service Level").WithGuid("{31C1DCCE-6822-4d99-A340-164F30BFCE84}");
		/// <summary>
		/// Service Level Agreement and its plural sit next to Service Level and Service Levels.
		/// These are four distinct labels with different texts.
		/// </summary>
		public static readonly ILabel ServiceLevelAgreement = Label("Service Level Agreement").WithGuid("{328A0F80-D1F2-11DE-8DC3-AFC955D89593}");
		public static readonly ILabel ServiceLevelAgreements = Label("Service Level Agreements").WithGuid("{37538A46-D1F2-11DE-A2FC-C2C955D89593}");
		public static readonly ILabel ServiceLevels = Label("Service Levels").WithGuid("{019DF198-D1F2-11DE-BA53-EEC655D89593}");
		public static readonly ILabel Services = Label("Services").WithGuid("{07583DD2-D1F2-11DE-BBD9-4BC755D89593}");
		public static readonly ILabel Settings = Label("Settings").WithGuid("{1622CEAE-D229-11DE-AB7C-5B2C56D89593}");
		public static readonly ILabel Show = Label("show").WithGuid("{F4AAE758-2BB6-455f-BC3C-6CC36858BF38}");
		/// <summary>
		/// The text "(show/hide)" includes its own parentheses and slash. It is a separate label
		/// from Show and Hide, so it does not change when those two change.
		/// </summary>
		public static readonly ILabel ShowHide = Label("(show/hide)").WithGuid("{BE0E4FD4-9AC1-4193-AE89-7C377ABD3EF2}");
		public static readonly ILabel Status = Label("Status").WithGuid("{D0DBB8F3-3D19-4585-8022-EB6A73A81527}");
		public static readonly ILabel Sunday = Label("Sunday").WithGuid("{5790F38B-C481-42E3-9FBD-1C9C7488E187}");
		public static readonly ILabel Tags = Label("Tags").WithGuid("{2803D70C-A94B-4473-933F-A569E95C18BE}");
		public static readonly ILabel Team = Label("Team").WithGuid("{9A3EAF9C-5966-4CCA-A6C1-C342C7BCB5B9}");
		public static readonly ILabel TeamTemplate = Label("Team Template").WithGuid("{ADF1334C-D1F2-11DE-86B9-6ACC55D89593}");
		public static readonly ILabel TeamTemplates = Label("Team Templates").WithGuid("{B33327D4-D1F2-11DE-8B7D-A6CC55D89593}");
		public static readonly ILabel Teams = Label("Teams").WithGuid("{65FEA6C1-DC8B-4506-885E-82B7DFB58148}");
		public static readonly ILabel Thursday = Label("Thursday").WithGuid("{2C386857-DB77-4D25-850A-2DF51B09E414}");
		public static readonly ILabel Title = Label("Title").WithGuid("{DC8AD7FA-C856-43C2-89E4-2CAB31B3B93A}");
		public static readonly ILabel Translation = Label("Translation").WithGuid("{7F56F778-5E49-44DC-976F-E0B53D2ACFC6}");
		public static readonly ILabel Tuesday = Label("Tuesday").WithGuid("{6B004BF3-EF58-423E-8446-EAC0EBCED9EF}");
		public static readonly ILabel URL = Label("URL").WithGuid("{F561BEBF-E20E-4C33-B3EC-0011B76320C8}");
		public static readonly ILabel Unassigned = Label("Unassigned").WithGuid("{F310DB5C-C0F3-4fff-B29C-8DED008FECFC}");
		/// <summary>
		/// UnauthorisedAccess refers to a resource and UnauthorisedMessage to a page.
		/// UnauthorisedTitle uses the spelling "Unauthorized" in its text while the field names
		/// keep "Unauthorised".
		/// </summary>
		public static readonly ILabel UnauthorisedAccess = Label("You do not have permissions to access this resource.").WithGuid("{52393C63-6BC2-4BE4-A6AF-F7A1F67EDFA3}");
		public static readonly ILabel UnauthorisedMessage = Label("You do not have permissions to access this page.").WithGuid("{79C4EEF0-8868-48D0-9DE6-0070582BEE9C}");
		public static readonly ILabel UnauthorisedTitle = Label("Unauthorized Request").WithGuid("{D5B54662-95DC-43AB-B3F4-B1621B7A889A}");
		public static readonly ILabel UndeleteButton = Label("Undelete").WithGuid("{EB500765-C0A3-47DD-9E6D-D188C19D2D7E}");
		public static readonly ILabel Upload = Label("Upload").WithGuid("{194E9E86-5FD5-4B09-A949-BD67001B182B}");
		/// <summary>
		/// The field is named for a failed upload, but the text asks the user to select a file. It
		/// describes what to do rather than reporting a failure.
		/// </summary>
		public static readonly ILabel UploadFailedMessage = Label("Please select a file to upload.").WithGuid("{3E137272-710F-11DE-9188-ACD055D89593}");
		public static readonly ILabel UsageCount = Label("Usage Count").WithGuid("{8059ECC3-E36E-47C4-B505-F11D39FC855A}");
		public static readonly ILabel User = Label("User").WithGuid("{45F0BD90-678F-43D5-89BE-CD959E02CA9E}");
		public static readonly ILabel UserTemplate = Label("User Template").WithGuid("{5BFF57E3-0BAA-4AB6-9843-2C3DDA8CAF1B}");
		public static readonly ILabel UserTemplates = Label("User Templates").WithGuid("{AB83F48A-D22B-11DE-80DF-1F4456D89593}");
		public static readonly ILabel Username = Label("Username").WithGuid("{2BC04A67-F348-45BA-BA25-1AB50B51F8E0}");
		public static readonly ILabel Users = Label("Users").WithGuid("{A0401C0B-2126-4200-B0E0-19AB7B2DA1D4}");
		/// <summary>
		/// The field is named View, but its text is "Filter", the same as the Filter field, under a
		/// different GUID.
		/// </summary>
		public static readonly ILabel View = Label("Filter").WithGuid("{B1FA2565-2469-4EF2-8640-CEB08C2E8C60}");
		public static readonly ILabel Wednesday = Label("Wednesday").WithGuid("{E8673F72-836E-4319-AFC0-ABC992B30CE4}");
		public static readonly ILabel WorkOrder = Label("Work Order").WithGuid("{04F6CA26-D1F3-11DE-8FE6-DCCF55D89593}");
		public static readonly ILabel WorkOrderHistories = Label("Work Order Histories").WithGuid("{511409E6-D1F3-11DE-8AC0-93D155D89593}");
		public static readonly ILabel WorkOrderHistory = Label("Work Order History").WithGuid("{4C2E2EFC-D1F3-11DE-8C1F-58D155D89593}");
		public static readonly ILabel WorkOrderTemplate = Label("Work Order Template").WithGuid("{547AF72A-D1F3-11DE-8DE6-9FD155D89593}");
		public static readonly ILabel WorkOrderTemplates = Label("Work Order Templates").WithGuid("{5855BD9E-D1F3-11DE-97E4-ABD155D89593}");
		public static readonly ILabel SaveView = Label("Save Filter").WithGuid("{925157C1-9615-4551-AAAB-EBCCAD77F787}");
		public static readonly ILabel AdvancedView = Label("Advanced Filter").WithGuid("{27BEC9C0-8659-4D07-B973-FC7C3E237E98}");
		public static readonly ILabel Search = Label("Search").WithGuid("{CB967606-7942-476F-9147-96C06BBEC88D}");
		/// <summary>
		/// The name keeps the spelling TranslationTableDescrtiption as it stands, so callers must
		/// use that exact name. The text is one string literal split across two source lines. It
		/// speaks of grayed and white text boxes for HelpDesk and CSV fields respectively.
		/// </summary>
		public static readonly ILabel TranslationTableDescrtiption = Label(
			"Translation table instructs the CSV import on how to convert CSV fields into HelpDesk fields. Grayed text boxes are the HelpDesk fields while the white text boxes are CSV fields.").WithGuid("{EF6A5542-F9D9-4047-84D6-8AED62D5B9A6}");
		/// <summary>
		/// WorkOrders comes last, after the long description, rather than next to WorkOrder. Static
		/// initializers run in written order, but since no initializer reads another field, this
		/// position has no effect.
		/// </summary>
		public static readonly ILabel WorkOrders = Label("Work Orders").WithGuid("{093C0DDA-D1F3-11DE-B65E-E8CF55D89593}");
	}
}
