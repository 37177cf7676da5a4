-- MS SQL Server: the tables of a new help-desk database that the v4-to-v5 upgrade wizard writes into.
CREATE TABLE [dbo].[DatabaseVersion] (
	[VersionNumber] nvarchar(50) NOT NULL
)
GO
CREATE TABLE [dbo].[Options] (
	[OptionName] nvarchar(255) NOT NULL PRIMARY KEY,
	[OptionValue] nvarchar(max) NULL
)
GO
CREATE TABLE [dbo].[License] (
	[LicenseID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[LicenseKey] nvarchar(max) NOT NULL
)
GO
CREATE TABLE [dbo].[NamedUser] (
	[LicenseID] bigint NOT NULL,
	[UserID] bigint NOT NULL
)
GO
CREATE TABLE [dbo].[Users] (
	[UserID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[FirstName] nvarchar(255) NULL,
	[LastName] nvarchar(255) NULL,
	[Description] nvarchar(max) NULL,
	[TelephoneNumber] nvarchar(255) NULL,
	[Office] nvarchar(255) NULL,
	[Email] nvarchar(255) NULL,
	[WebPage] nvarchar(255) NULL,
	[Street] nvarchar(255) NULL,
	[POBox] nvarchar(255) NULL,
	[City] nvarchar(255) NULL,
	[StateProvince] nvarchar(255) NULL,
	[ZIPPostalCode] nvarchar(255) NULL,
	[CountryRegionID] bigint NULL,
	[TelephoneHome] nvarchar(255) NULL,
	[TelephonePage] nvarchar(255) NULL,
	[TelephoneMobile] nvarchar(255) NULL,
	[TelephoneFax] nvarchar(255) NULL,
	[TelephoneIPPhone] nvarchar(255) NULL,
	[Notes] nvarchar(max) NULL,
	[Title] nvarchar(255) NULL,
	[Department] nvarchar(255) NULL,
	[Password] nvarchar(255) NULL,
	[UserName] nvarchar(255) NULL,
	[GUID] uniqueidentifier NOT NULL DEFAULT newid(),
	[UserCreatedOn] datetime NOT NULL DEFAULT getdate(),
	[UserModifiedOn] datetime NOT NULL DEFAULT getdate(),
	[ReceiveEmails] bit NOT NULL DEFAULT 0,
	[LanguageID] bigint NULL,
	[UserType] nvarchar(50) NOT NULL,
	[AuthenticationToken] uniqueidentifier NULL,
	[Active] bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE [dbo].[BusinessUnit] (
	[BusinessUnitID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[BusinessUnitName] nvarchar(255) NOT NULL,
	[Division] nvarchar(255) NULL,
	[WebSiteUrl] nvarchar(255) NULL,
	[MainPhone] nvarchar(255) NULL,
	[OtherPhone] nvarchar(255) NULL,
	[Fax] nvarchar(255) NULL,
	[Email] nvarchar(255) NULL,
	[Street] nvarchar(255) NULL,
	[City] nvarchar(255) NULL,
	[StateProvince] nvarchar(255) NULL,
	[ZIPPostalCode] nvarchar(255) NULL,
	[CountryRegionID] bigint NULL,
	[Note] nvarchar(max) NULL,
	[CreatedOn] datetime NOT NULL DEFAULT getdate(),
	[ModifiedOn] datetime NOT NULL DEFAULT getdate(),
	[BusinessUnitTypeID] int NOT NULL,
	[Active] bit NOT NULL DEFAULT 1,
	[EmailAccountID] bigint NULL
)
GO
CREATE TABLE [dbo].[User_BusinessUnit] (
	[UserID] bigint NOT NULL,
	[BusinessUnitID] bigint NOT NULL
)
GO
CREATE TABLE [dbo].[Service] (
	[ServiceID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[ServiceName] nvarchar(255) NOT NULL,
	[ServiceTypeID] bigint NULL,
	[ServiceManagerID] bigint NULL,
	[Description] nvarchar(max) NULL,
	[Active] bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE [dbo].[ClosureClassification] (
	[ClosureClassificationID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[ClosureClassificationName] nvarchar(255) NOT NULL,
	[Active] bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE [dbo].[Category] (
	[CategoryID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[CategoryName] nvarchar(255) NOT NULL,
	[CategoryParentID] bigint NULL,
	[Active] bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE [dbo].[IncidentOrigin] (
	[IncidentOriginID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[IncidentOriginName] nvarchar(255) NOT NULL,
	[Active] bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE [dbo].[IncidentTemplate] (
	[IncidentTemplateID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[IncidentTemplateName] nvarchar(255) NOT NULL,
	[ServiceID] bigint NULL,
	[TeamID] bigint NULL
)
GO
CREATE TABLE [dbo].[EmailAccount] (
	[EmailAccountID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[EmailAccountName] nvarchar(255) NULL,
	[SenderEmailAddress] nvarchar(255) NULL,
	[IncidentTemplateID] bigint NULL
)
GO
CREATE TABLE [dbo].[Incident] (
	[IncidentID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[CreatedBy] bigint NULL,
	[Title] nvarchar(255) NULL,
	[ContactID] bigint NULL,
	[IncidentStatusID] bigint NULL,
	[PriorityID] bigint NULL,
	[TeamID] bigint NULL,
	[ClosureClassificationID] bigint NULL,
	[IncidentOriginID] bigint NULL,
	[AssigneeID] bigint NULL,
	[AccountID] bigint NULL,
	[ServiceID] bigint NULL,
	[Description] nvarchar(max) NULL,
	[Resolution] nvarchar(max) NULL,
	[Note] nvarchar(max) NULL,
	[Conversation] nvarchar(max) NULL,
	[ModifiedOn] datetime NOT NULL DEFAULT getdate(),
	[CreatedOn] datetime NOT NULL DEFAULT getdate()
)
GO
CREATE TABLE [dbo].[IncidentHistory] (
	[IncidentHistoryID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[IncidentID] bigint NOT NULL,
	[CreatedBy] bigint NULL,
	[Title] nvarchar(255) NULL,
	[ContactID] bigint NULL,
	[IncidentStatusID] bigint NULL,
	[PriorityID] bigint NULL,
	[TeamID] bigint NULL,
	[ClosureClassificationID] bigint NULL,
	[IncidentOriginID] bigint NULL,
	[AssigneeID] bigint NULL,
	[AccountID] bigint NULL,
	[ServiceID] bigint NULL,
	[Description] nvarchar(max) NULL,
	[Resolution] nvarchar(max) NULL,
	[Note] nvarchar(max) NULL,
	[ModifiedOn] datetime NOT NULL DEFAULT getdate(),
	[CreatedOn] datetime NOT NULL DEFAULT getdate(),
	[EndedOn] datetime NULL
)
GO
CREATE TABLE [dbo].[Category_Incident] (
	[CategoryID] bigint NOT NULL,
	[IncidentID] bigint NOT NULL
)
GO
CREATE TABLE [dbo].[Category_IncidentHistory] (
	[CategoryID] bigint NOT NULL,
	[IncidentHistoryID] bigint NOT NULL
)
GO
CREATE TABLE [dbo].[WorkOrder] (
	[WorkOrderID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[CreatedBy] bigint NULL,
	[WorkOrderTitle] nvarchar(255) NULL,
	[WorkOrderStatusID] bigint NULL,
	[PriorityID] bigint NULL,
	[Deadline] datetime NULL,
	[TeamID] bigint NULL,
	[AssigneeID] bigint NULL,
	[IncidentID] bigint NULL,
	[Description] nvarchar(max) NULL,
	[Note] nvarchar(max) NULL,
	[ModifiedOn] datetime NOT NULL DEFAULT getdate(),
	[CreatedOn] datetime NOT NULL DEFAULT getdate()
)
GO
CREATE TABLE [dbo].[WorkOrderHistory] (
	[WorkOrderHistoryID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[WorkOrderID] bigint NOT NULL,
	[CreatedBy] bigint NULL,
	[WorkOrderTitle] nvarchar(255) NULL,
	[WorkOrderStatusID] bigint NULL,
	[PriorityID] bigint NULL,
	[Deadline] datetime NULL,
	[TeamID] bigint NULL,
	[AssigneeID] bigint NULL,
	[IncidentID] bigint NULL,
	[Description] nvarchar(max) NULL,
	[Note] nvarchar(max) NULL,
	[ModifiedOn] datetime NOT NULL DEFAULT getdate(),
	[CreatedOn] datetime NOT NULL DEFAULT getdate()
)
GO
CREATE TABLE [dbo].[Document] (
	[ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[CreatedBy] bigint NULL,
	[Title] nvarchar(255) NULL,
	[Body] nvarchar(max) NULL,
	[Note] nvarchar(max) NULL,
	[DocumentStatusID] bigint NULL,
	[DocumentTypeID] bigint NULL,
	[KeyWords] nvarchar(max) NULL,
	[ParentDocumentID] bigint NULL,
	[CreatedOn] datetime NOT NULL DEFAULT getdate(),
	[ModifiedOn] datetime NOT NULL DEFAULT getdate(),
	[ExpiresOn] datetime NULL,
	[ScheduledOn] datetime NULL,
	[ReviewOn] datetime NULL
)
GO
CREATE TABLE [dbo].[DocumentHistory] (
	[ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[DocumentID] bigint NOT NULL,
	[CreatedBy] bigint NULL,
	[Title] nvarchar(255) NULL,
	[Body] nvarchar(max) NULL,
	[Note] nvarchar(max) NULL,
	[DocumentStatusID] bigint NULL,
	[DocumentTypeID] bigint NULL,
	[KeyWords] nvarchar(max) NULL,
	[ParentDocumentID] bigint NULL,
	[CreatedOn] datetime NOT NULL DEFAULT getdate(),
	[ModifiedOn] datetime NOT NULL DEFAULT getdate(),
	[ExpiresOn] datetime NULL,
	[ScheduledOn] datetime NULL,
	[ReviewOn] datetime NULL
)
GO
CREATE TABLE [dbo].[Attachment] (
	[AttachmentID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[AttachmentName] nvarchar(255) NOT NULL,
	[Attachment] varbinary(max) NULL,
	[AttachmentSize] bigint NULL,
	[CreatedOn] datetime NOT NULL DEFAULT getdate(),
	[GUID] uniqueidentifier NOT NULL DEFAULT newid()
)
GO
CREATE TABLE [dbo].[Attachment_IncidentHistory] (
	[AttachmentID] bigint NOT NULL,
	[IncidentHistoryID] bigint NOT NULL
)
GO
CREATE TABLE [dbo].[Attachment_WorkOrderHistory] (
	[AttachmentID] bigint NOT NULL,
	[WorkOrderHistoryID] bigint NOT NULL
)
GO
CREATE TABLE [dbo].[Attachment_Document] (
	[AttachmentID] bigint NOT NULL,
	[DocumentID] bigint NOT NULL
)
GO
CREATE TABLE [dbo].[Tags] (
	[TagID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Name] nvarchar(255) NOT NULL,
	[CreatedOn] datetime NOT NULL DEFAULT getdate()
)
GO
CREATE TABLE [dbo].[EntityInfo] (
	[EntityInfoID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[EntityType] int NOT NULL,
	[EntityID] bigint NOT NULL
)
GO
CREATE TABLE [dbo].[Tags_UserTagEntity] (
	[TagID] bigint NOT NULL REFERENCES [dbo].[Tags] ([TagID]),
	[EntityInfoID] bigint NOT NULL REFERENCES [dbo].[EntityInfo] ([EntityInfoID]),
	[UserID] bigint NOT NULL,
	[IsPublic] bit NOT NULL DEFAULT 0,
	[TimeStamp] datetime NOT NULL
)
GO
