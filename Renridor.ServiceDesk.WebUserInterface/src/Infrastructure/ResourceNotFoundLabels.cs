/*
 * Defines a fixed catalogue of user-facing messages for when a requested page or record cannot be
 * shown, opened, restored or created. Each message is a public static read-only ILabel. Each one
 * is built the same way: the inherited static Label call takes default English text, and the
 * chained WithGuid call attaches a braced GUID literal to the result. The class has no methods and
 * no instance state, so callers read the fields directly through the class name. The fields are
 * set once, during type initialization, in the order they are written, and their references cannot
 * be reassigned after that. Many resource kinds get a matched pair of messages, one for a record
 * that is missing or deleted and one for a record that is missing or not deleted.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;


namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
	/// <summary>
	/// The class declares only these fields, and it is not partial. The unqualified Label calls
	/// therefore resolve to a static method that comes through the LanguageLabelsContainer base
	/// type.
	/// </summary>
	public class ResourceNotFoundLabels:LanguageLabelsContainer
    {
        /// <summary>
        /// The text ends in a colon and a space, so any message appended straight after it stays
        /// separated from the prefix.
        /// </summary>
        public static readonly ILabel UnableToShowPage = Label("Error: ").WithGuid("{DD563934-8ED1-48AF-96E8-C4575E9EDD30}");

        /// <summary>
        /// The character limit appears only in this text, and nothing in this class measures a URL.
        /// Whatever code performs the length check and this wording have to be kept in step by
        /// hand.
        /// </summary>
        public static readonly ILabel UrlIsMoreThen259CharactersLong = Label("Resouce URL is more than 259 characters long which is not supported on some systems. Please reduce resource name.").WithGuid("{66A04646-A824-4b88-8B19-1956E28DE61E}");
        
        /// <summary>
        /// The two labels in each NotFoundOrDeleted/NotFoundOrUnDeleted pair differ only in "has
        /// been deleted" versus "hasn't been deleted". The second wording fits a request that
        /// expects the record to be in the deleted state already. Choosing the wrong member of a
        /// pair shows the user the opposite condition.
        /// </summary>
        public static readonly ILabel AccountNotFoundOrDeleted = Label("Account with that ID doesn't exist or has been deleted").WithGuid("{F795B174-71A2-4E8C-B235-8F515AF337C2}");
        public static readonly ILabel AccountNotFoundOrUnDeleted = Label("Account with that ID doesn't exist or hasn't been deleted").WithGuid("{7EC9BB9C-60DA-4C67-9159-14FAC30123E7}");
        /// <summary>
        /// This label blames the chosen template rather than a missing record. The same
        /// CannotBeCreatedWithInvalidTemplate shape recurs below for contact, incident, incident
        /// contact, team, user and work order.
        /// </summary>
        public static readonly ILabel AccountCannotBeCreatedWithInvalidTemplate = Label("Account cannot be created, wrong account template").WithGuid("{FC84B53A-F484-46C1-A46F-096750238C98}");
        /// <summary>
        /// This entry has only the deleted-side message; the class declares no UnDeleted
        /// counterpart for this import schema.
        /// </summary>
        public static readonly ILabel ActiveDirectoryImportSchemaNotFoundOrDeleted = Label("Active directory import schema with that ID doesn't exist or has been deleted").WithGuid("{5E92D421-19B4-411F-97D0-6BA8F533BE30}");
        public static readonly ILabel AccountTemplateNotFoundOrDeleted = Label("Account template with that ID doesn't exist or has been deleted").WithGuid("{0BAC8777-DA0C-460B-940A-DA1AA5418CF2}");
        public static readonly ILabel AccountTemplateNotFoundOrUnDeleted = Label("Account template with that ID doesn't exist or hasn't been deleted").WithGuid("{57E7BF2D-B523-4bf7-BF21-38EB14EF2B98}");

        /// <summary>
        /// Category and closure classification follow the plain pair pattern with no template or
        /// history variants.
        /// </summary>
        public static readonly ILabel CategoryNotFoundOrDeleted = Label("Category with that ID doesn't exist or has been deleted").WithGuid("{0E7E86DB-44FC-4D4F-8D48-12FF6546FA01}");
        public static readonly ILabel CategoryNotFoundOrUnDeleted = Label("Category with that ID doesn't exist or hasn't been deleted").WithGuid("{24F62834-D75D-42A5-A27F-D54B5DA52F88}");

        public static readonly ILabel ClosureClassificationNotFoundOrDeleted = Label("Closure classification with that ID doesn't exist or has been deleted").WithGuid("{E8AA1895-1216-408E-AFB0-218F5E322158}");
        public static readonly ILabel ClosureClassificationNotFoundOrUnDeleted = Label("Closure classification with that ID doesn't exist or hasn't been deleted").WithGuid("{EAB4228C-93EB-4348-A31F-C84C771546A2}");

        /// <summary>
        /// No UnDeleted counterpart is declared for License. Tag and View further down are in the
        /// same position, so code that needs the not-deleted case for these has no dedicated text
        /// here.
        /// </summary>
        public static readonly ILabel LicenseNotFoundOrDeleted = Label("License with that ID doesn't exist or has been deleted").WithGuid("{A5BE3D40-0DF6-45ED-89A3-366D26C2F6D5}");

        public static readonly ILabel ContactNotFoundOrDeleted = Label("Contact with that ID doesn't exist or has been deleted").WithGuid("{2E7B9AE3-D5F9-4715-BFE1-C424FFBA8944}");
        public static readonly ILabel ContactNotFoundOrUnDeleted = Label("Contact with that ID doesn't exist or hasn't been deleted").WithGuid("{16722EF4-11D4-4A87-ABF6-C681ADF13861}");
        public static readonly ILabel ContactCannotBeCreatedWithInvalidTemplate = Label("Contact cannot be created, wrong contact template").WithGuid("{879DC9F4-2476-45AE-AF99-4BD2535B8137}");
        /// <summary>
        /// Despite the Contact prefix, this text speaks of incidents that belong to a team and
        /// names no ID. It describes an empty result rather than one failed lookup.
        /// </summary>
        public static readonly ILabel ContactNoIncidentsThatBelongToTeam = Label("No incidents found that belong to that team").WithGuid("{3DF3DEB0-B3D5-436C-A2D4-6F8865776DDE}");
        public static readonly ILabel ContactTemplateNotFoundOrDeleted = Label("Contact template with that ID doesn't exist or has been deleted").WithGuid("{BDDC2F23-8B8A-4B34-99FF-990825209D78}");
        public static readonly ILabel ContactTemplateNotFoundOrUnDeleted = Label("Contact template with that ID doesn't exist or hasn't been deleted").WithGuid("{75202F4F-C02E-4FEF-BD00-CC6358513EB4}");

        
        /// <summary>
        /// The document template pair uses the same wording as the contact template pair above it,
        /// changing only the resource name.
        /// </summary>
        public static readonly ILabel DocumentTemplateNotFoundOrDeleted = Label("Document template with that ID doesn't exist or has been deleted").WithGuid("{BDDC2F23-8B8A-4B34-99FF-990825AA9D78}");
        public static readonly ILabel DocumentTemplateNotFoundOrUnDeleted = Label("Document template with that ID doesn't exist or hasn't been deleted").WithGuid("{75202F4F-C02E-4FEF-BD00-AA6358513EB4}");

        /// <summary>
        /// The document texts are shorter than most and mention no ID. The UnDeleted text states
        /// that the document was never deleted instead of offering the "doesn't exist" alternative.
        /// </summary>
        public static readonly ILabel DocumentNotFoundOrDeleted = Label("Document does not exist").WithGuid("{D13C3344-029E-4C9D-84DD-6C7843037D81}");
        public static readonly ILabel DocumentNotFoundOrUnDeleted = Label("Document was never deleted").WithGuid("{0E18571B-BC08-47D5-B208-587A10A0547F}");
        /// <summary>
        /// The edit variants blame an invalid URI rather than an ID, which keeps a failure on the
        /// edit page distinct from a plain view lookup of the same document.
        /// </summary>
        public static readonly ILabel DocumentEditNotFoundOrDeleted = Label("Unable to edit document, invalid URI").WithGuid("{CFD54897-4A29-4CC1-B741-F932D393B20E}");
        public static readonly ILabel DocumentEditNotFoundOrUnDeleted = Label("Unable to edit deleted document, invalid URI").WithGuid("{A35C1B29-E0AF-4032-8F42-CC05812BB80C}");

        /// <summary>
        /// The singular label covers one history entry looked up by ID. The plural covers the whole
        /// history set being absent. Neither text mentions deletion, despite the names.
        /// </summary>
        public static readonly ILabel DocumentHistoryNotFoundOrDeleted = Label("Document history entry with that ID doesn't exist").WithGuid("{447072C6-C1C5-4C44-A5BF-6A82310BA5BA}");
        public static readonly ILabel DocumentHistoriesNotFoundOrDeleted = Label("Document histories don't exist").WithGuid("{6FE1B5C4-434C-4DFC-BB45-B34BB8F93B25}");

        /// <summary>
        /// The report labels mirror the six document labels one for one: the view pair, the edit
        /// pair, and the single and plural history texts.
        /// </summary>
        public static readonly ILabel ReportNotFoundOrDeleted = Label("Report does not exist").WithGuid("{E1629688-DA03-43fe-9135-FEEC3EF73852}");
        public static readonly ILabel ReportNotFoundOrUnDeleted = Label("Report was never deleted").WithGuid("{572FF8CA-CE17-4595-9E49-C2C749952468}");
        public static readonly ILabel ReportEditNotFoundOrDeleted = Label("Unable to edit Report, invalid URI").WithGuid("{997B01F9-FBF6-4daf-92E9-BBD500910D1A}");
        public static readonly ILabel ReportEditNotFoundOrUnDeleted = Label("Unable to edit deleted Report, invalid URI").WithGuid("{5A85FF7D-CE1F-4bd2-A9B7-DFE170155620}");

        public static readonly ILabel ReportHistoryNotFoundOrDeleted = Label("Report history entry with that ID doesn't exist").WithGuid("{F18A1F85-2946-48bd-B839-295C0402963B}");
        public static readonly ILabel ReportHistoriesNotFoundOrDeleted = Label("Report histories don't exist").WithGuid("{3E11C75F-47D8-4774-AA94-B4454FF09B55}");

        /// <summary>
        /// The email group covers four kinds: email, email account, email template and email
        /// notification. Each has a deleted/not-deleted pair.
        /// </summary>
        public static readonly ILabel EmailNotFoundOrDeleted = Label("Email with that ID doesn't exist or has been deleted").WithGuid("{A755CD19-77E0-4D5D-A537-573C4E278848}");
        public static readonly ILabel EmailNotFoundOrUnDeleted = Label("Email notification with that ID doesn't exist or hasn't been deleted").WithGuid("{AB315B51-6765-4129-AEF0-70481B977BFB}");
		public static readonly ILabel EmailAccountNotFoundOrDeleted = Label("Email account with that ID doesn't exist or has been deleted").WithGuid("{A123DB69-7FAD-48CA-A6B9-8B8B3EE56F50}");
		public static readonly ILabel EmailAccountNotFoundOrUnDeleted = Label("Email account with that ID doesn't exist or hasn't been deleted").WithGuid("{B2E3568C-ADB9-4601-9E13-CB04722D8EE5}");
		public static readonly ILabel EmailTemplateNotFoundOrDeleted = Label("Email Template with that ID doesn't exist or has been deleted").WithGuid("{EE5DE6B4-63D5-4E47-988D-DD6AE2E97212}");
        public static readonly ILabel EmailTemplateNotFoundOrUnDeleted = Label("Email Template with that name doesn't exist or hasn't been deleted").WithGuid("{AB438BA9-D689-424E-AF74-7FB734872836}");
		public static readonly ILabel EmailNotificationNotFoundOrDeleted = Label("Email notification with that ID doesn't exist or has been deleted").WithGuid("{0D6349A5-C700-4745-9133-F481F7CEF16E}");
		public static readonly ILabel EmailNotificationNotFoundOrUnDeleted = Label("Email notification with that ID doesn't exist or hasn't been deleted").WithGuid("{7C681E60-913F-4148-BC39-5F03BFE58CBD}");

        /// <summary>
        /// This text names no resource kind, so it reads the same whatever kind of record failed to
        /// load.
        /// </summary>
        public static readonly ILabel HomeNotFoundOrDeleted = Label("Invalid ID for this resource").WithGuid("{9DD9926A-A93D-48F8-B69E-6EB8DA2EB77C}");
		/// <summary>
		/// This is an authorization refusal rather than a missing-resource message, even though it
		/// sits in this class.
		/// </summary>
		public static readonly ILabel HomeNotAuthorisedToSee = Label("You are not authorised to see this page").WithGuid("{1DD90A9D-457D-4566-8D38-664FA6837E9E}");
        
        public static readonly ILabel IncidentNotFoundOrDeleted = Label("Incident with that ID doesn't exist or has been deleted").WithGuid("{8E44FF95-8C0E-4EA2-9572-F6F3A33C31FC}");
        public static readonly ILabel IncidentNotFoundOrUnDeleted = Label("Incident with that ID doesn't exist or hasn't been deleted").WithGuid("{D0C1C156-A4BA-43A2-836E-90CEFBE934DC}");
        public static readonly ILabel IncidentCannotBeCreatedWithInvalidTemplate = Label("Incident cannot be created, wrong incident template").WithGuid("{204414B8-9E8E-48E3-9284-D1FC0F12D118}");
        /// <summary>
        /// From here the incident labels cover creation outcomes rather than lookups: a plain
        /// failure, a failure tied to an email, and a repeat attempt.
        /// </summary>
        public static readonly ILabel IncidentHasntBeenCreated = Label("Incident hasn't been created").WithGuid("{212A3197-865C-4708-A738-5B539E9AACF2}");
        /// <summary>
        /// This is the only text in this class with a {0} composite-format slot. If it is passed to
        /// string.Format with one argument, for example "42", the result reads "Incident hasn't
        /// been created from email 42". Shown without formatting, the braces appear literally.
        /// </summary>
        public static readonly ILabel IncidentHasntBeenCreatedFromEmail = Label("Incident hasn't been created from email {0}").WithGuid("{E6B4F4EC-5380-4ECA-8C6B-4CE990ED7FF6}");
        /// <summary>
        /// This text has no placeholder, so unlike the label above it cannot name the email
        /// involved.
        /// </summary>
        public static readonly ILabel IncidentHasAlreadyBeenCreatedFromEmail = Label("Incident has already been created from this email").WithGuid("{DBDE7979-CACD-49B8-984B-730430E58273}");

        public static readonly ILabel IncidentContactNotFoundOrDeleted = Label("Incident contact with that ID doesn't exist or has been deleted").WithGuid("{C80E6B18-901A-4AF8-A409-BF631075F6B4}");
        public static readonly ILabel IncidentContactNotFoundOrUnDeleted = Label("Incident contact with that ID doesn't exist or hasn't been deleted").WithGuid("{2149CD08-7046-4645-BEAB-C3D840E12CB6}");
        /// <summary>
        /// Like the incident label above, this one blames an incident template.
        /// </summary>
        public static readonly ILabel IncidentContactCannotBeCreatedWithInvalidTemplate = Label("Incident contact cannot be created, wrong incident template").WithGuid("{454FD683-6898-42E1-90D4-974C4F2FC3EB}");

        public static readonly ILabel IncidentTemplateNotFoundOrDeleted = Label("Incident template with that ID doesn't exist or has been deleted").WithGuid("{E7073E3A-7CA8-42F0-9C6B-E2D5EA64C8BC}");
        public static readonly ILabel IncidentTemplateNotFoundOrUnDeleted = Label("Incident template with that ID doesn't exist or hasn't been deleted").WithGuid("{9DB953B9-91CA-475D-BA60-93DBC4308B9C}");

        
        /// <summary>
        /// These history texts tie the deleted state to the parent incident, not to the entry
        /// itself. The work order history labels at the end of the class refer to the entry's own
        /// state instead.
        /// </summary>
        public static readonly ILabel IncidentHistoryNotFoundOrDeleted = Label("Incident history entry with that ID doesn't exist or incident is deleted").WithGuid("{20399F58-500B-45C5-A6DE-28701E5BE1CD}");
        public static readonly ILabel IncidentHistoryNotFoundOrUnDeleted = Label("Incident history entry with that ID doesn't exist or incident is not deleted").WithGuid("{8EDD20C6-19E0-4EA2-862B-B382537BB07C}");

        public static readonly ILabel LanguageNotFoundOrDeleted = Label("Language with that ID doesn't exist or has been deleted").WithGuid("{07C18220-E59B-47BB-9F32-8CC8EBD7F700}");
        public static readonly ILabel LanguageNotFoundOrUnDeleted = Label("Language with that ID doesn't exist or hasn't been deleted").WithGuid("{DE60F750-45FD-4C97-9924-761BF4B78B82}");

        /// <summary>
        /// The namespace texts refer to a name rather than an ID, so they fit lookups keyed by
        /// name.
        /// </summary>
        public static readonly ILabel NamespaceNotFoundOrDeleted = Label("Namespace with that name doesn't exist or has been deleted").WithGuid("{E1EABE59-8420-47B3-B562-3DDF98A5C57F}");
        public static readonly ILabel NamespaceNotFoundOrUnDeleted = Label("Namespace with that name doesn't exist or hasn't been deleted").WithGuid("{A0E77CD5-AF9F-4E7B-91DC-3586470C644C}");

        /// <summary>
        /// The two namespace history texts separate a lookup by namespace from a lookup by ID.
        /// Neither mentions deletion, despite the NotFoundOrDeleted names.
        /// </summary>
        public static readonly ILabel NamespaceHistoryNotFoundOrDeleted = Label("Namespace history does not exist for that namespace").WithGuid("{66ADF82C-BA66-4599-91C8-4AB8B5E1015E}");
        public static readonly ILabel NamespaceHistoryNotFoundOrDeletedForID = Label("Namespace history does not exist for that ID").WithGuid("{2DD8BBB4-4C35-4574-9A24-CF68C86D6FD1}");

        public static readonly ILabel OriginNotFoundOrDeleted = Label("Origin with that ID doesn't exist or has been deleted").WithGuid("{26511B30-1A40-4596-8746-26134D97E813}");
        public static readonly ILabel OriginNotFoundOrUnDeleted = Label("Origin with that name doesn't exist or hasn't been deleted").WithGuid("{137D3EFD-0E07-48C5-9F68-9E610F30D264}");

        /// <summary>
        /// Role, service, service level and service level agreement each follow the plain pair
        /// pattern.
        /// </summary>
        public static readonly ILabel RoleNotFoundOrDeleted = Label("Role with that ID doesn't exist or has been deleted").WithGuid("{159357AC-DC92-4E3C-952B-74145E7D01AE}");
        public static readonly ILabel RoleNotFoundOrUnDeleted = Label("Role with that ID doesn't exist or hasn't been deleted").WithGuid("{72E01691-6FD9-4B5D-9F83-FCEA2EEC0108}");

        public static readonly ILabel ServiceNotFoundOrDeleted = Label("Service with that ID doesn't exist or has been deleted").WithGuid("{F687A643-F7FE-4D18-AAF8-8292467BEF14}");
        public static readonly ILabel ServiceNotFoundOrUnDeleted = Label("Service with that ID doesn't exist or hasn't been deleted").WithGuid("{E3E7DEB9-A577-4A3D-BD62-B557FF6BF1C5}");

        public static readonly ILabel ServiceLevelNotFoundOrDeleted = Label("Service level with that ID doesn't exist or has been deleted").WithGuid("{0DE1CE8F-4C19-4186-9E78-F68E867D07A3}");

		public static readonly ILabel ServiceLevelNotFoundOrUnDeleted = Label("Service level with that ID doesn't exist or hasn't been deleted").WithGuid("{901225FB-FC41-4939-A867-AE87F853B67F}");
	
		public static readonly ILabel ServiceLevelAgreementNotFoundOrDeleted = Label("Service level agreement with that ID doesn't exist or has been deleted").WithGuid("{6BC677F8-BDCF-47FD-8032-2F9A35B41DE3}");
		public static readonly ILabel ServiceLevelAgreementNotFoundOrUnDeleted = Label("Service level agreement with that ID doesn't exist or hasn't been deleted").WithGuid("{3FD80FEB-56CB-4BE3-9C7B-AA3ADE9C7D5F}");

		/// <summary>
		/// This is the only deleted-side message for tags. It says "This tag" rather than referring
		/// to an ID.
		/// </summary>
		public static readonly ILabel TagNotFoundOrDeleted = Label("This tag doesn't exist or has been deleted").WithGuid("{6B2888E4-E020-4B88-85CB-BD07C5687182}");

        /// <summary>
        /// The team block has the same shape as the user and work order blocks that follow: a pair
        /// for the record, an invalid-template message, and a pair for its template.
        /// </summary>
        public static readonly ILabel TeamNotFoundOrDeleted = Label("Team with that ID doesn't exist or has been deleted").WithGuid("{CA3EF088-6B56-4F72-A500-DDDBC908C6C6}");
        public static readonly ILabel TeamNotFoundOrUnDeleted = Label("Team with that ID doesn't exist or hasn't been deleted").WithGuid("{C79C2733-5F26-4EB2-ADE0-18D7D13DFBE6}");
        public static readonly ILabel TeamCannotBeCreatedWithInvalidTemplate = Label("Team contact cannot be created, wrong team template").WithGuid("{2B30CBE5-E119-4E3E-BC7F-43F1286CCDC6}");
        public static readonly ILabel TeamTemplateNotFoundOrDeleted = Label("Team template with that ID doesn't exist or has been deleted").WithGuid("{17718CCB-A934-4E7A-BDD4-815FFAB655E8}");
        public static readonly ILabel TeamTemplateNotFoundOrUnDeleted = Label("Team template with that ID doesn't exist or hasn't been deleted").WithGuid("{27EB838C-0D59-43ce-BB93-6A51E84556A4}");
        
        /// <summary>
        /// The user block completes the same five-label layout as team.
        /// </summary>
        public static readonly ILabel UserNotFoundOrDeleted = Label("User with that ID doesn't exist or has been deleted").WithGuid("{5A97FB9A-50B6-45B4-B79F-288342004AA7}");
        public static readonly ILabel UserNotFoundOrUnDeleted = Label("User with that ID doesn't exist or hasn't been deleted").WithGuid("{0F993801-3721-434F-A296-5DDA38BECE0F}");
        public static readonly ILabel UserCannotBeCreatedWithInvalidTemplate = Label("User cannot be created, wrong user template").WithGuid("{82441830-816F-4117-B917-5CD9DB6B28EF}");
        public static readonly ILabel UserTemplateNotFoundOrDeleted = Label("User template with that ID doesn't exist or has been deleted").WithGuid("{3BEC2EE6-A16F-448E-93F3-AD8969FEA30D}");
        public static readonly ILabel UserTemplateNotFoundOrUnDeleted = Label("User template with that ID doesn't exist or hasn't been deleted").WithGuid("{62689B04-16CF-4CC0-970B-1B897D9462CB}");

        /// <summary>
        /// View has only the deleted-side message, like License and Tag.
        /// </summary>
        public static readonly ILabel ViewNotFoundOrDeleted = Label("View with that ID doesn't exist or has been deleted").WithGuid("{EC139750-E47C-4916-9EEC-491B6D27F842}");

        /// <summary>
        /// The work order block repeats the five-label layout and adds a history pair after it.
        /// </summary>
        public static readonly ILabel WorkOrderNotFoundOrDeleted = Label("Work order with that ID doesn't exist or has been deleted").WithGuid("{924C15EE-159D-44E6-8F6D-99B3412FC223}");
        public static readonly ILabel WorkOrderNotFoundOrUnDeleted = Label("Work order with that ID doesn't exist or hasn't been deleted").WithGuid("{0EDB7931-200F-4142-9F4C-1D0ED315FB98}");
        public static readonly ILabel WorkOrderCannotBeCreatedWithInvalidTemplate = Label("Work order contact cannot be created, wrong work order template").WithGuid("{26773823-2AC6-4FE8-BE1E-B9EA26155F5B}");
        public static readonly ILabel WorkOrderTemplateNotFoundOrDeleted = Label("Work order template with that ID doesn't exist or has been deleted").WithGuid("{6CF481D2-B5C8-4ACD-B31B-A76137F7D172}");
        public static readonly ILabel WorkOrderTemplateNotFoundOrUnDeleted = Label("Work order template with that ID doesn't exist or hasn't been deleted").WithGuid("{386E5F25-2F3C-4D78-A682-3411992C97FE}");

        /// <summary>
        /// Unlike the incident history labels, these refer to the history entry's own deleted
        /// state.
        /// </summary>
        public static readonly ILabel WorkOrderHistoryNotFoundOrDeleted = Label("Work order history entry with that ID doesn't exist or has been deleted").WithGuid("{A92166BA-834E-416D-9AFF-F837B9C936F4}");
        public static readonly ILabel WorkOrderHistoryNotFoundOrUnDeleted = Label("Work order history entry with that ID doesn't exist or hasn't been deleted").WithGuid("{75393417-2239-4C2E-94FB-425D51CB7BA0}");
	}

}
