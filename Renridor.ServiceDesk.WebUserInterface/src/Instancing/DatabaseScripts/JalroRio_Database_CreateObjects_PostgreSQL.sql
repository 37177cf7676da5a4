-- PostgreSQL: the tables of a new help-desk database (run by PostgresDatabaseCreationScripts on sign-up).
-- Names are unquoted, so PostgreSQL folds them to lower case; the code's mixed-case names match them.
-- Each domain keeps its tables inside its own section below.

-- Instancing
CREATE TABLE DatabaseVersion (
	VersionNumber varchar(50) NOT NULL
);
CREATE TABLE InstanceConfiguration (
	InstanceConfigurationID bigserial PRIMARY KEY,
	Url varchar(1024) NOT NULL,
	Shadow varchar(255) NULL
);
CREATE TABLE OwnerInfo (
	Name varchar(255) NULL,
	Email varchar(255) NULL,
	CreatedOn timestamp NOT NULL
);
CREATE TABLE UsageStatistic (
	IncidentCount bigint NOT NULL DEFAULT 0,
	LastLogin timestamp NULL,
	LastIncidentCreatedOn timestamp NULL,
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	CreatedOn timestamp NOT NULL DEFAULT now()
);

-- People and authorisation
-- Users.UserType: RegularUser, Administrator, SystemUser (agents), ContactUser, AnonymousUser (contacts).
-- BusinessUnitTypeID: 0 account, 1 team. Deleted rows keep their unique values marked (DeleatableHelper).
CREATE TABLE CountryRegion (
	CountryRegionID bigserial PRIMARY KEY,
	CountryRegionName varchar(255) NOT NULL
);
CREATE TABLE Users (
	UserID bigserial PRIMARY KEY,
	UserType varchar(50) NOT NULL,
	UserName varchar(255) NULL,
	Password varchar(255) NULL,
	AuthenticationToken uuid NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
	ResetPasswordGUID uuid NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
	FirstName varchar(255) NULL,
	LastName varchar(255) NULL,
	Email varchar(255) NULL,
	Description text NULL,
	Title varchar(255) NULL,
	Office varchar(255) NULL,
	WebPage varchar(255) NULL,
	Street varchar(255) NULL,
	POBox varchar(255) NULL,
	City varchar(255) NULL,
	StateProvince varchar(255) NULL,
	ZIPPostalCode varchar(255) NULL,
	CountryRegionID bigint NULL,
	TelephoneNumber varchar(255) NULL,
	TelephoneHome varchar(255) NULL,
	TelephoneMobile varchar(255) NULL,
	TelephonePage varchar(255) NULL,
	TelephoneFax varchar(255) NULL,
	CustomData text NULL,
	ReceiveEmails boolean NOT NULL DEFAULT false,
	LanguageID bigint NULL,
	PrimaryBusinessUnitID bigint NULL,
	Deleted boolean NOT NULL DEFAULT false,
	UserCreatedOn timestamp NOT NULL DEFAULT now(),
	UserModifiedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedBy bigint NULL
);
CREATE TABLE BusinessUnit (
	BusinessUnitID bigserial PRIMARY KEY,
	BusinessUnitName varchar(255) NULL,
	BusinessUnitTypeID int NOT NULL,
	Division varchar(255) NULL,
	WebSiteUrl varchar(255) NULL,
	MainPhone varchar(255) NULL,
	OtherPhone varchar(255) NULL,
	Fax varchar(255) NULL,
	Email varchar(255) NULL,
	Street varchar(255) NULL,
	City varchar(255) NULL,
	StateProvince varchar(255) NULL,
	ZIPPostalCode varchar(255) NULL,
	CountryRegionID bigint NULL,
	Note text NULL,
	AssignableTeam boolean NOT NULL DEFAULT false,
	ParentBusinessUnitID bigint NULL,
	LanguageID bigint NULL,
	EmailAccountID bigint NULL,
	EmailNotificationID bigint NULL,
	Deleted boolean NOT NULL DEFAULT false,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedBy bigint NULL
);
CREATE TABLE User_BusinessUnit (
	UserID bigint NOT NULL,
	BusinessUnitID bigint NOT NULL
);
CREATE TABLE Role (
	RoleID bigserial PRIMARY KEY,
	Name varchar(255) NULL,
	Description text NULL,
	Deleted boolean NOT NULL DEFAULT false,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedBy bigint NULL
);
CREATE TABLE Role_BusinessUnit (
	RoleID bigint NOT NULL,
	BusinessUnitID bigint NOT NULL
);
CREATE TABLE Permission (
	PermissionID bigserial PRIMARY KEY,
	RoleID bigint NULL,
	Resource varchar(1024) NOT NULL,
	CanGet boolean NOT NULL DEFAULT false,
	CanPost boolean NOT NULL DEFAULT false,
	CanPut boolean NOT NULL DEFAULT false,
	CanDelete boolean NOT NULL DEFAULT false
);
CREATE TABLE UserTemplate (
	UserTemplateID bigserial PRIMARY KEY,
	TemplateType varchar(50) NOT NULL,
	Name varchar(255) NULL,
	UserName varchar(255) NULL,
	Password varchar(255) NULL,
	FirstName varchar(255) NULL,
	LastName varchar(255) NULL,
	Email varchar(255) NULL,
	Description text NULL,
	Title varchar(255) NULL,
	Office varchar(255) NULL,
	WebPage varchar(255) NULL,
	Street varchar(255) NULL,
	POBox varchar(255) NULL,
	City varchar(255) NULL,
	StateProvince varchar(255) NULL,
	ZIPPostalCode varchar(255) NULL,
	CountryRegionID bigint NULL,
	TelephoneNumber varchar(255) NULL,
	TelephoneHome varchar(255) NULL,
	TelephoneMobile varchar(255) NULL,
	TelephonePage varchar(255) NULL,
	TelephoneFax varchar(255) NULL,
	ReceiveEmails boolean NOT NULL DEFAULT false,
	LanguageID bigint NULL,
	PrimaryBusinessUnitID bigint NULL,
	Deleted boolean NOT NULL DEFAULT false,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedBy bigint NULL
);
CREATE TABLE UserTemplate_BusinessUnit (
	UserTemplateID bigint NOT NULL,
	BusinessUnitID bigint NOT NULL
);
CREATE TABLE BusinessUnitTemplate (
	BusinessUnitTemplateID bigserial PRIMARY KEY,
	Name varchar(255) NULL,
	BusinessUnitName varchar(255) NULL,
	BusinessUnitTypeID int NOT NULL,
	Division varchar(255) NULL,
	WebSiteUrl varchar(255) NULL,
	MainPhone varchar(255) NULL,
	OtherPhone varchar(255) NULL,
	Fax varchar(255) NULL,
	Email varchar(255) NULL,
	Street varchar(255) NULL,
	City varchar(255) NULL,
	StateProvince varchar(255) NULL,
	ZIPPostalCode varchar(255) NULL,
	CountryRegionID bigint NULL,
	Note text NULL,
	AssignableTeam boolean NOT NULL DEFAULT false,
	LanguageID bigint NULL,
	EmailAccountID bigint NULL,
	EmailNotificationID bigint NULL,
	Deleted boolean NOT NULL DEFAULT false,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedBy bigint NULL
);
CREATE TABLE BusinessUnitTemplate_User (
	BusinessUnitTemplateID bigint NOT NULL,
	UserID bigint NOT NULL
);
CREATE TABLE BusinessUnitTemplate_Role (
	BusinessUnitTemplateID bigint NOT NULL,
	RoleID bigint NOT NULL
);
CREATE TABLE Category_User (
	CategoryID bigint NOT NULL,
	UserID bigint NOT NULL
);
CREATE TABLE Category_UserTemplate (
	CategoryID bigint NOT NULL,
	UserTemplateID bigint NOT NULL
);
CREATE TABLE Category_BusinessUnit (
	CategoryID bigint NOT NULL,
	BusinessUnitID bigint NOT NULL
);
CREATE TABLE Category_BusinessUnitTemplate (
	CategoryID bigint NOT NULL,
	BusinessUnitTemplateID bigint NOT NULL
);

-- Incidents and catalogues
CREATE TABLE Attachment (
	AttachmentID bigserial PRIMARY KEY,
	GUID uuid NOT NULL,
	AttachmentName varchar(255) NULL,
	Attachment bytea NULL,
	AttachmentSize bigint NOT NULL DEFAULT 0,
	CreatedOn timestamp NOT NULL DEFAULT now()
);
CREATE TABLE Category (
	CategoryID bigserial PRIMARY KEY,
	CategoryName varchar(255) NULL,
	Deleted boolean NOT NULL DEFAULT false
);
CREATE TABLE IncidentOrigin (
	IncidentOriginID bigserial PRIMARY KEY,
	IncidentOriginName varchar(255) NULL,
	Deleted boolean NOT NULL DEFAULT false
);
CREATE TABLE ClosureClassification (
	ClosureClassificationID bigserial PRIMARY KEY,
	ClosureClassificationName varchar(255) NULL,
	Deleted boolean NOT NULL DEFAULT false
);
CREATE TABLE Service (
	ServiceID bigserial PRIMARY KEY,
	Deleted boolean NOT NULL DEFAULT false,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	ModifiedBy bigint NULL,
	ServiceName varchar(255) NULL,
	Description text NULL
);
CREATE TABLE ServiceLevel (
	ServiceLevelID bigserial PRIMARY KEY,
	Deleted boolean NOT NULL DEFAULT false,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	ModifiedBy bigint NULL,
	ServiceLevelName varchar(255) NULL,
	Description text NULL
);
CREATE TABLE WorkingHour (
	WorkingHourID bigserial PRIMARY KEY,
	ServiceLevelID bigint NULL,
	DayOfTheWeek smallint NOT NULL,
	StartTime timestamp NOT NULL,
	EndTime timestamp NOT NULL,
	Active boolean NOT NULL DEFAULT false
);
CREATE TABLE PriorityEscalationTime (
	PriorityEscalationTimeID bigserial PRIMARY KEY,
	ServiceLevelID bigint NULL,
	PriorityID integer NOT NULL,
	Hours smallint NOT NULL,
	Minutes smallint NOT NULL
);
CREATE TABLE BlockedDate (
	BlockedDateID bigserial PRIMARY KEY,
	ServiceLevelID bigint NULL,
	BlockedDate timestamp NOT NULL
);
CREATE TABLE ServiceLevelAgreement (
	ServiceLevelAgreementID bigserial PRIMARY KEY,
	Deleted boolean NOT NULL DEFAULT false,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	ModifiedBy bigint NULL,
	ServiceLevelAgreementName varchar(255) NULL,
	Description text NULL,
	ServiceID bigint NULL,
	ServiceLevelID bigint NULL
);
CREATE TABLE BusinessUnit_ServiceLevelAgreement (
	BusinessUnitID bigint NOT NULL,
	ServiceLevelAgreementID bigint NOT NULL
);
CREATE TABLE IncidentTemplate (
	IncidentTemplateID bigserial PRIMARY KEY,
	Deleted boolean NOT NULL DEFAULT false,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	ModifiedBy bigint NULL,
	IncidentTemplateName varchar(255) NULL,
	Title varchar(255) NULL,
	Description text NULL,
	Resolution text NULL,
	Note text NULL,
	Conversation text NULL,
	IncidentStatusID integer NOT NULL DEFAULT 1,
	PriorityID integer NOT NULL DEFAULT 3,
	InternalOrigin integer NOT NULL DEFAULT 0,
	ContactID bigint NULL,
	AssigneeID bigint NULL,
	AccountID bigint NULL,
	TeamID bigint NULL,
	IncidentOriginID bigint NULL,
	ClosureClassificationID bigint NULL,
	ServiceID bigint NULL,
	ServiceLevelID bigint NULL,
	ServiceLevelAgreementID bigint NULL
);
CREATE TABLE Incident (
	IncidentID bigserial PRIMARY KEY,
	Deleted boolean NOT NULL DEFAULT false,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	ModifiedBy bigint NULL,
	IncidentTemplateID bigint NULL,
	Title varchar(255) NULL,
	Description text NULL,
	Resolution text NULL,
	Note text NULL,
	Conversation text NULL,
	IncidentStatusID integer NOT NULL DEFAULT 1,
	PriorityID integer NOT NULL DEFAULT 3,
	InternalOrigin integer NOT NULL DEFAULT 0,
	ContactID bigint NULL,
	AssigneeID bigint NULL,
	AccountID bigint NULL,
	TeamID bigint NULL,
	IncidentOriginID bigint NULL,
	ClosureClassificationID bigint NULL,
	ServiceID bigint NULL,
	ServiceLevelID bigint NULL,
	ServiceLevelAgreementID bigint NULL
);
CREATE TABLE IncidentHistory (
	IncidentHistoryID bigserial PRIMARY KEY,
	IncidentID bigint NOT NULL,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	ModifiedBy bigint NULL,
	EndedOn timestamp NOT NULL DEFAULT now(),
	Title varchar(255) NULL,
	Description text NULL,
	Resolution text NULL,
	Note text NULL,
	Conversation text NULL,
	IncidentStatusID integer NOT NULL DEFAULT 1,
	PriorityID integer NOT NULL DEFAULT 3,
	InternalOrigin integer NOT NULL DEFAULT 0,
	ContactID bigint NULL,
	AssigneeID bigint NULL,
	AccountID bigint NULL,
	TeamID bigint NULL,
	IncidentOriginID bigint NULL,
	ClosureClassificationID bigint NULL,
	ServiceID bigint NULL,
	ServiceLevelID bigint NULL,
	ServiceLevelAgreementID bigint NULL
);
CREATE TABLE Category_Incident (
	CategoryID bigint NOT NULL,
	IncidentID bigint NOT NULL
);
CREATE TABLE Attachment_Incident (
	AttachmentID bigint NOT NULL,
	IncidentID bigint NOT NULL
);
CREATE TABLE Category_IncidentTemplate (
	CategoryID bigint NOT NULL,
	IncidentTemplateID bigint NOT NULL
);
CREATE TABLE Attachment_IncidentTemplate (
	AttachmentID bigint NOT NULL,
	IncidentTemplateID bigint NOT NULL
);
CREATE TABLE Category_IncidentHistory (
	CategoryID bigint NOT NULL,
	IncidentHistoryID bigint NOT NULL
);
CREATE TABLE Attachment_IncidentHistory (
	AttachmentID bigint NOT NULL,
	IncidentHistoryID bigint NOT NULL
);
CREATE TABLE License (
	LicenseID bigserial PRIMARY KEY,
	LicenseKey text NOT NULL,
	InstalledOn timestamp NOT NULL DEFAULT now()
);
CREATE TABLE NamedUser (
	LicenseID bigint NOT NULL,
	UserID bigint NOT NULL
);

-- Work orders
CREATE TABLE WorkOrderStatus (
	WorkOrderStatusID bigserial PRIMARY KEY,
	WorkOrderStatusName varchar(255) NOT NULL
);
CREATE TABLE WorkOrderTemplate (
	WorkOrderTemplateID bigserial PRIMARY KEY,
	Deleted boolean NOT NULL DEFAULT false,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	ModifiedBy bigint NULL,
	WorkOrderTemplateName varchar(255) NULL,
	WorkOrderTitle varchar(255) NULL,
	Description text NULL,
	Note text NULL,
	Deadline timestamp NULL,
	PriorityID integer NOT NULL DEFAULT 3,
	WorkOrderStatusID bigint NULL,
	ContactID bigint NULL,
	AssigneeID bigint NULL,
	AccountID bigint NULL,
	TeamID bigint NULL,
	IncidentID bigint NULL
);
CREATE TABLE WorkOrder (
	WorkOrderID bigserial PRIMARY KEY,
	Deleted boolean NOT NULL DEFAULT false,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	ModifiedBy bigint NULL,
	WorkOrderTitle varchar(255) NULL,
	Description text NULL,
	Note text NULL,
	Deadline timestamp NULL,
	PriorityID integer NOT NULL DEFAULT 3,
	WorkOrderStatusID bigint NULL,
	ContactID bigint NULL,
	AssigneeID bigint NULL,
	AccountID bigint NULL,
	TeamID bigint NULL,
	IncidentID bigint NULL
);
CREATE TABLE WorkOrderHistory (
	WorkOrderHistoryID bigserial PRIMARY KEY,
	WorkOrderID bigint NOT NULL,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	ModifiedBy bigint NULL,
	WorkOrderTitle varchar(255) NULL,
	Description text NULL,
	Note text NULL,
	Deadline timestamp NULL,
	PriorityID integer NOT NULL DEFAULT 3,
	WorkOrderStatusID bigint NULL,
	ContactID bigint NULL,
	AssigneeID bigint NULL,
	AccountID bigint NULL,
	TeamID bigint NULL,
	IncidentID bigint NULL
);
CREATE TABLE Category_WorkOrder (
	CategoryID bigint NOT NULL,
	WorkOrderID bigint NOT NULL
);
CREATE TABLE Attachment_WorkOrder (
	AttachmentID bigint NOT NULL,
	WorkOrderID bigint NOT NULL
);
CREATE TABLE Category_WorkOrderTemplate (
	CategoryID bigint NOT NULL,
	WorkOrderTemplateID bigint NOT NULL
);
CREATE TABLE Attachment_WorkOrderTemplate (
	AttachmentID bigint NOT NULL,
	WorkOrderTemplateID bigint NOT NULL
);
CREATE TABLE Category_WorkOrderHistory (
	CategoryID bigint NOT NULL,
	WorkOrderHistoryID bigint NOT NULL
);
CREATE TABLE Attachment_WorkOrderHistory (
	AttachmentID bigint NOT NULL,
	WorkOrderHistoryID bigint NOT NULL
);

-- E-mail
-- EmailAccount.UseEmailDownloadProtocol: 0 none, 1 POP3, 2 IMAP. NotificationRuleID values are the NotificationRules enum.
CREATE TABLE EmailAccount (
	EmailAccountID bigserial PRIMARY KEY,
	EmailAccountName varchar(255) NULL,
	UseEmailDownloadProtocol int NOT NULL DEFAULT 0,
	PopServer varchar(255) NULL,
	PopPort int NOT NULL DEFAULT 0,
	PopUsername varchar(255) NULL,
	PopPassword varchar(255) NULL,
	PopUseSsl boolean NOT NULL DEFAULT false,
	ImapServer varchar(255) NULL,
	ImapPort int NOT NULL DEFAULT 0,
	ImapUsername varchar(255) NULL,
	ImapPassword varchar(255) NULL,
	ImapUseSsl boolean NOT NULL DEFAULT false,
	ImapFolders text NULL,
	EnableSMTP boolean NOT NULL DEFAULT false,
	SmtpServer varchar(255) NULL,
	SmtpPort int NOT NULL DEFAULT 0,
	SmtpUsername varchar(255) NULL,
	SmtpPassword varchar(255) NULL,
	SmtpUseSsl boolean NOT NULL DEFAULT false,
	SmtpUseTls boolean NOT NULL DEFAULT false,
	SenderEmailAddress varchar(255) NULL,
	AutomationMode int NOT NULL DEFAULT 0,
	DeleteEmails boolean NOT NULL DEFAULT false,
	DeleteEmailsAfter int NOT NULL DEFAULT 0,
	ContactTemplateID bigint NULL,
	IncidentTemplateID bigint NULL,
	Deleted boolean NOT NULL DEFAULT false,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedBy bigint NULL
);
CREATE TABLE Email (
	EmailID bigserial PRIMARY KEY,
	EmailAccountID bigint NOT NULL DEFAULT 0,
	FromEmail varchar(255) NULL,
	FromName varchar(255) NULL,
	Subject varchar(1024) NULL,
	MessageID varchar(1024) NULL,
	RawEmail text NULL,
	Spam int NOT NULL DEFAULT 0,
	ReceivedOn timestamp NOT NULL DEFAULT now(),
	SentOn timestamp NOT NULL DEFAULT now(),
	IncidentID bigint NOT NULL DEFAULT 0,
	Deleted boolean NOT NULL DEFAULT false
);
CREATE TABLE Attachment_Email (
	AttachmentID bigint NOT NULL,
	EmailID bigint NOT NULL
);
CREATE TABLE EmailTemplate (
	EmailTemplateID bigserial PRIMARY KEY,
	EmailTemplateName varchar(255) NULL,
	Subject varchar(1024) NULL,
	ToAddress varchar(1024) NULL,
	CcAddress varchar(1024) NULL,
	BccAddress varchar(1024) NULL,
	Body text NULL,
	Deleted boolean NOT NULL DEFAULT false
);
CREATE TABLE EmailNotification (
	EmailNotificationID bigserial PRIMARY KEY,
	EmailNotificationName varchar(255) NULL,
	Description text NULL,
	IncidentCreatedEmailTemplateID bigint NULL,
	IncidentUpdatedEmailTemplateID bigint NULL,
	NotificationRecipients2 text NULL,
	Deleted boolean NOT NULL DEFAULT false
);
CREATE TABLE NotificationRule (
	NotificationRuleID bigint NOT NULL PRIMARY KEY,
	NotificationRuleName varchar(255) NULL
);
CREATE TABLE NotificationRecipient (
	NotificationRecipientID bigserial PRIMARY KEY,
	EmailNotificationID bigint NULL,
	NotificationRuleID bigint NULL,
	UserToNotify int NOT NULL DEFAULT 0
);

-- Documents
-- A namespace is a Document without ParentDocumentID; DocumentTypeID: 1 document, 2 namespace, 3 WYSIWYG.
CREATE TABLE DocumentStatus (
	DocumentStatusID bigserial PRIMARY KEY,
	DocumentStatusName varchar(255) NULL
);
CREATE TABLE Document (
	ID bigserial PRIMARY KEY,
	Deleted boolean NOT NULL DEFAULT false,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	ModifiedBy bigint NULL,
	Title varchar(255) NULL,
	Body text NULL,
	DocumentTypeID integer NULL,
	DocumentStatusID bigint NULL,
	ParentDocumentID bigint NULL
);
CREATE TABLE DocumentHistory (
	ID bigserial PRIMARY KEY,
	DocumentID bigint NOT NULL,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	ModifiedBy bigint NULL,
	Title varchar(255) NULL,
	Body text NULL,
	DocumentTypeID integer NULL,
	DocumentStatusID bigint NULL,
	ParentDocumentID bigint NULL
);
CREATE TABLE DocumentTemplate (
	DocumentTemplateID bigserial PRIMARY KEY,
	Deleted boolean NOT NULL DEFAULT false,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	ModifiedBy bigint NULL,
	DocumentTemplateName varchar(255) NULL,
	Title varchar(255) NULL,
	Body text NULL,
	DocumentTypeID integer NULL,
	DocumentStatusID bigint NULL,
	ParentDocumentID bigint NULL
);
CREATE TABLE Category_Document (
	CategoryID bigint NOT NULL,
	DocumentID bigint NOT NULL
);
CREATE TABLE Attachment_Document (
	AttachmentID bigint NOT NULL,
	DocumentID bigint NOT NULL
);
CREATE TABLE Category_DocumentHistory (
	CategoryID bigint NOT NULL,
	DocumentHistoryID bigint NOT NULL
);
CREATE TABLE Attachment_DocumentHistory (
	AttachmentID bigint NOT NULL,
	DocumentHistoryID bigint NOT NULL
);
CREATE TABLE Category_DocumentTemplate (
	CategoryID bigint NOT NULL,
	DocumentTemplateID bigint NOT NULL
);

-- Reports
-- A report is found by its Title (the report name); the report files of the instance folder are listed apart.
CREATE TABLE Report (
	ReportID bigserial PRIMARY KEY,
	Deleted boolean NOT NULL DEFAULT false,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	ModifiedBy bigint NULL,
	Title varchar(255) NULL,
	Data text NULL
);
CREATE TABLE ReportHistory (
	ReportHistoryID bigserial PRIMARY KEY,
	ReportID bigint NOT NULL REFERENCES Report (ReportID),
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	Title varchar(255) NULL,
	Data text NULL
);

-- Languages and settings
CREATE TABLE Language (
	LanguageID bigserial PRIMARY KEY,
	LanguageName varchar(255) NOT NULL,
	Deleted boolean NOT NULL DEFAULT false,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedBy bigint NULL
);
CREATE TABLE LanguageLabel (
	LanguageLabelID bigserial PRIMARY KEY,
	LanguageID bigint NOT NULL REFERENCES Language (LanguageID),
	LabelGuid varchar(50) NOT NULL,
	LabelValue text NULL
);
CREATE TABLE PredefinedView (
	PredefinedViewID bigserial PRIMARY KEY,
	ViewName varchar(255) NULL,
	ViewValue text NULL,
	ViewVisibility int NOT NULL DEFAULT 0,
	Deleted boolean NOT NULL DEFAULT false,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedBy bigint NULL
);
CREATE TABLE ImportUsersFromActiveDirectorySchema (
	SchemaID bigserial PRIMARY KEY,
	SchemaName varchar(255) NULL,
	LdapPath varchar(1024) NULL,
	Username varchar(255) NULL,
	Password varchar(255) NULL,
	LdapFilter text NULL,
	Translation text NULL,
	Enabled boolean NOT NULL DEFAULT false,
	SynchronisedOn timestamp NOT NULL DEFAULT now(),
	UserTemplateID bigint NULL,
	Deleted boolean NOT NULL DEFAULT false,
	CreatedOn timestamp NOT NULL DEFAULT now(),
	ModifiedOn timestamp NOT NULL DEFAULT now(),
	CreatedBy bigint NULL,
	ModifiedBy bigint NULL
);
CREATE TABLE UserPreference (
	UserPreferenceID bigserial PRIMARY KEY,
	PreferenceName varchar(255) NOT NULL,
	PreferenceValue text NULL,
	UserID bigint NULL
);
CREATE TABLE Options (
	OptionID bigint NOT NULL PRIMARY KEY,
	OptionValue text NULL
);

-- Chat
CREATE TABLE ChatTranscript (
	ChatTranscriptID bigserial PRIMARY KEY,
	HiddenTranscript boolean NOT NULL DEFAULT false
);
CREATE TABLE ChatMessage (
	MessageID bigserial PRIMARY KEY,
	ChatTranscriptID bigint NULL REFERENCES ChatTranscript (ChatTranscriptID),
	UserID bigint NULL,
	TimeStamp timestamp NOT NULL,
	MessageBody text NULL
);

-- Tagging
CREATE TABLE Tags (
	TagID bigserial PRIMARY KEY,
	Name varchar(255) NOT NULL,
	CreatedOn timestamp NOT NULL
);
CREATE TABLE EntityInfo (
	EntityInfoID bigserial PRIMARY KEY,
	EntityType int NOT NULL,
	EntityID bigint NOT NULL
);
CREATE TABLE Tags_UserTagEntity (
	TagID bigint NOT NULL REFERENCES Tags (TagID),
	EntityInfoID bigint NOT NULL REFERENCES EntityInfo (EntityInfoID),
	UserID bigint NOT NULL,
	IsPublic boolean NOT NULL,
	TimeStamp timestamp NOT NULL
);

-- Widgets
CREATE TABLE Widget (
	WidgetID bigserial PRIMARY KEY,
	PlaceHolderValue text NULL
);
