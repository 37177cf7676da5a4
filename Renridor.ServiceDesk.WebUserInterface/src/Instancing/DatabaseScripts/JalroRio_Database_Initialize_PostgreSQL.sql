-- PostgreSQL: the first rows of a new help-desk database (run after CreateObjects and FullTextSearchIndexing).
-- Each domain keeps its rows inside its own section below.

-- Instancing
-- The version must equal HelpdeskDatabaseVersion.CurrentVersion: the PostgreSQL upgrade list is empty.
INSERT INTO DatabaseVersion (VersionNumber) VALUES ('5.0.11.0');
INSERT INTO UsageStatistic (IncidentCount) VALUES (0);

-- People and authorisation
-- System user 1, administrator 2 (admin / password), anonymous contact 3; team 1 holds the administrator,
-- account 5 the anonymous contact. Passwords are the upper-case hex SHA-1 of their text.
INSERT INTO Users (UserID, UserType, UserName, Password, FirstName, LastName, Email) VALUES
	(1, 'SystemUser', 'system', NULL, 'System', 'User', 'system@system'),
	(2, 'Administrator', 'admin', '5BAA61E4C9B93F3F0682250B6CF8331B7EE68FD8', 'Administrator', 'User', 'admin@admin'),
	(3, 'AnonymousUser', 'anonymous', '5BAA61E4C9B93F3F0682250B6CF8331B7EE68FD8', 'Anonymous', 'Contact', 'anonymous@anonymous');
SELECT setval(pg_get_serial_sequence('users', 'userid'), 3);
INSERT INTO BusinessUnit (BusinessUnitID, BusinessUnitName, BusinessUnitTypeID, AssignableTeam) VALUES
	(1, 'Service Desk', 1, true),
	(5, 'Anonymous', 0, false);
SELECT setval(pg_get_serial_sequence('businessunit', 'businessunitid'), 5);
INSERT INTO User_BusinessUnit (UserID, BusinessUnitID) VALUES (1, 1), (2, 1), (3, 5);
INSERT INTO Role (RoleID, Name, Description) VALUES
	(1, 'Administrators', 'Every resource'),
	(2, 'Anonymous', 'Contact self-registration');
SELECT setval(pg_get_serial_sequence('role', 'roleid'), 2);
INSERT INTO Role_BusinessUnit (RoleID, BusinessUnitID) VALUES (1, 1), (2, 5);
INSERT INTO Permission (RoleID, Resource, CanGet, CanPost) VALUES (2, '/registercontact/{ID}', true, true);
-- The administrators may use every verb each resource definition allows.
INSERT INTO Permission (RoleID, Resource, CanGet, CanPost, CanPut, CanDelete) VALUES
	(1, '/account/template/{ID}', true, true, false, false),
	(1, '/account/{ID}', true, false, true, true),
	(1, '/account/{ID}/deleted', true, false, true, false),
	(1, '/accounts', true, false, false, false),
	(1, '/accounts/deleted', true, false, false, false),
	(1, '/accounttemplate', true, true, false, false),
	(1, '/accounttemplate/{ID}', true, false, true, true),
	(1, '/accounttemplate/{ID}/deleted', true, false, true, false),
	(1, '/accounttemplates', true, false, false, false),
	(1, '/accounttemplates/deleted', true, false, false, false),
	(1, '/activedirectoryimportschema', true, true, false, false),
	(1, '/activedirectoryimportschema/{ID}', true, true, true, true),
	(1, '/activedirectoryimportschemas', true, false, false, false),
	(1, '/attachment', false, true, false, false),
	(1, '/attachment/{GUID}', true, false, false, true),
	(1, '/categories', true, false, false, false),
	(1, '/categories/deleted', true, false, false, false),
	(1, '/category', true, true, false, false),
	(1, '/category/{ID}', true, false, true, true),
	(1, '/category/{ID}/deleted', true, false, true, false),
	(1, '/closureclassification', true, true, false, false),
	(1, '/closureclassification/{ID}', true, false, true, true),
	(1, '/closureclassification/{ID}/deleted', true, false, true, false),
	(1, '/closureclassifications', true, false, false, false),
	(1, '/closureclassifications/deleted', true, false, false, false),
	(1, '/contact/template/{ID}', true, true, false, false),
	(1, '/contact/{ContactID}/account/{AccountID}', true, false, true, true),
	(1, '/contact/{ContactID}/account/{AccountID}/deleted', true, false, true, false),
	(1, '/contact/{ID}', true, false, true, true),
	(1, '/contact/{ID}/deleted', true, false, true, false),
	(1, '/contact/{ID}/view/{ViewID}/iperson/{MyID}', true, false, true, false),
	(1, '/contacts', true, false, false, false),
	(1, '/contacts/account/{AccountID}', true, false, false, false),
	(1, '/contacts/account/{AccountID}/deleted', true, false, false, false),
	(1, '/contacts/deleted', true, false, false, false),
	(1, '/contacttemplate', true, true, false, false),
	(1, '/contacttemplate/{ID}', true, false, true, true),
	(1, '/contacttemplate/{ID}/deleted', true, false, true, false),
	(1, '/contacttemplates', true, false, false, false),
	(1, '/contacttemplates/deleted', true, false, false, false),
	(1, '/devtools', true, true, false, false),
	(1, '/document/namespace/{NamespaceID}', true, false, false, false),
	(1, '/document/{DocumentID}/namespace/{NamespaceID}', true, false, false, true),
	(1, '/document/{DocumentID}/namespace/{NamespaceID}/deleted', true, false, true, false),
	(1, '/documentedit/namespace/{NamespaceID}/template/{TemplateID}', true, true, false, false),
	(1, '/documentedit/{DocumentID}/namespace/{NamespaceID}', true, false, true, true),
	(1, '/documentedit/{DocumentID}/namespace/{NamespaceID}/deleted', true, false, true, false),
	(1, '/documenthistories/document/{DocumentID}/namespace/{NamespaceID}', true, false, false, false),
	(1, '/documenthistory/{ID}/document/{DocumentID}/namespace/{NamespaceID}', true, false, true, false),
	(1, '/documents', true, false, false, false),
	(1, '/documents/deleted', true, false, false, false),
	(1, '/documents/namespace/{NamespaceID}', true, false, false, false),
	(1, '/documents/namespace/{NamespaceID}/deleted', true, false, false, false),
	(1, '/documenttemplate', true, true, false, false),
	(1, '/documenttemplate/{ID}', true, false, true, true),
	(1, '/documenttemplate/{ID}/deleted', true, false, true, false),
	(1, '/documenttemplates', true, false, false, false),
	(1, '/documenttemplates/deleted', true, false, false, false),
	(1, '/email/{ID}', true, false, false, true),
	(1, '/email/{ID}/deleted', true, false, true, false),
	(1, '/emailaccount', true, true, false, false),
	(1, '/emailaccount/{ID}', true, false, true, true),
	(1, '/emailaccount/{ID}/deleted', true, false, true, false),
	(1, '/emailaccounts', true, false, false, false),
	(1, '/emailaccounts/deleted', true, false, false, false),
	(1, '/emailnotification', true, true, false, false),
	(1, '/emailnotification/{ID}', true, false, true, true),
	(1, '/emailnotification/{ID}/deleted', true, false, true, false),
	(1, '/emailnotifications', true, false, false, false),
	(1, '/emailnotifications/deleted', true, false, false, false),
	(1, '/emails', true, false, false, false),
	(1, '/emails/deleted', true, false, false, false),
	(1, '/emailtemplate', true, true, false, false),
	(1, '/emailtemplate/{ID}', true, false, true, true),
	(1, '/emailtemplate/{ID}/deleted', true, false, true, false),
	(1, '/emailtemplates', true, false, false, false),
	(1, '/emailtemplates/deleted', true, false, false, false),
	(1, '/filter', true, true, false, false),
	(1, '/filter/iperson/{MyID}', true, true, false, false),
	(1, '/filter/{ID}', true, false, true, true),
	(1, '/filter/{ID}/iperson/{MyID}', true, false, true, true),
	(1, '/filters', true, false, false, false),
	(1, '/filters/iperson/{MyID}', true, false, false, false),
	(1, '/forgottenpassword', true, true, false, false),
	(1, '/importcontactsfromfile', true, true, false, false),
	(1, '/incident/template/{ID}', true, true, false, false),
	(1, '/incident/template/{ID}/email/{EmailID}', true, true, false, false),
	(1, '/incident/{ID}', true, false, true, true),
	(1, '/incident/{ID}/account/{AccountID}', true, false, true, true),
	(1, '/incident/{ID}/account/{AccountID}/deleted', true, false, true, false),
	(1, '/incident/{ID}/deleted', true, false, true, false),
	(1, '/incident/{ID}/team/{TeamID}', true, false, true, true),
	(1, '/incident/{ID}/team/{TeamID}/deleted', true, false, true, false),
	(1, '/incidentcontact/template/{ID}', true, true, false, false),
	(1, '/incidentcontact/{ID}', true, false, true, true),
	(1, '/incidentcontact/{ID}/account/{AccountID}', true, false, true, true),
	(1, '/incidentcontact/{ID}/account/{AccountID}/deleted', true, false, true, false),
	(1, '/incidentcontact/{ID}/contact/iperson/{MyID}', true, false, true, true),
	(1, '/incidentcontact/{ID}/deleted', true, false, true, false),
	(1, '/incidentcontacts', true, false, false, false),
	(1, '/incidentcontacts/account/{AccountID}', true, false, false, false),
	(1, '/incidentcontacts/account/{AccountID}/deleted', true, false, false, false),
	(1, '/incidentcontacts/contact/iperson/{MyID}', true, false, false, false),
	(1, '/incidentcontacts/deleted', true, false, false, false),
	(1, '/incidenthistories', true, false, false, false),
	(1, '/incidenthistories/deleted', true, false, false, false),
	(1, '/incidenthistories/team/{TeamID}', true, false, false, false),
	(1, '/incidenthistories/team/{TeamID}/deleted', true, false, false, false),
	(1, '/incidenthistory/{ID}', true, false, false, false),
	(1, '/incidenthistory/{ID}/deleted', true, false, false, false),
	(1, '/incidenthistory/{ID}/team/{TeamID}', true, false, false, false),
	(1, '/incidenthistory/{ID}/team/{TeamID}/deleted', true, false, false, false),
	(1, '/incidents', true, false, false, false),
	(1, '/incidents/account/{AccountID}', true, false, false, false),
	(1, '/incidents/account/{AccountID}/deleted', true, false, false, false),
	(1, '/incidents/deleted', true, false, false, false),
	(1, '/incidents/team/{TeamID}', true, false, false, false),
	(1, '/incidents/team/{TeamID}/deleted', true, false, false, false),
	(1, '/incidenttemplate', true, true, false, false),
	(1, '/incidenttemplate/{ID}', true, false, true, true),
	(1, '/incidenttemplate/{ID}/deleted', true, false, true, false),
	(1, '/incidenttemplates', true, false, false, false),
	(1, '/incidenttemplates/deleted', true, false, false, false),
	(1, '/language', true, true, false, false),
	(1, '/language/{LanguageName}', true, false, true, true),
	(1, '/language/{LanguageName}/deleted', true, false, true, false),
	(1, '/languageconverter', false, true, false, false),
	(1, '/languageembedded', true, false, false, false),
	(1, '/languages', true, false, false, false),
	(1, '/languages/deleted', true, false, false, false),
	(1, '/license', true, false, true, false),
	(1, '/log/{filename}', true, false, false, false),
	(1, '/login', true, true, false, true),
	(1, '/logs', true, false, false, false),
	(1, '/namespace', true, true, false, false),
	(1, '/namespace/{NamespaceID}', true, false, true, true),
	(1, '/namespace/{NamespaceID}/deleted', true, false, true, false),
	(1, '/namespacehistories/namespace/{NamespaceID}', true, false, false, false),
	(1, '/namespacehistory/{ID}/namespace/{NamespaceID}', true, false, false, false),
	(1, '/namespaces', true, false, false, false),
	(1, '/namespaces/deleted', true, false, false, false),
	(1, '/origin', true, true, false, false),
	(1, '/origin/{ID}', true, false, true, true),
	(1, '/origin/{ID}/deleted', true, false, true, false),
	(1, '/origins', true, false, false, false),
	(1, '/origins/deleted', true, false, false, false),
	(1, '/personpreference', true, true, false, false),
	(1, '/personpreference/iperson/{MyID}', false, true, false, false),
	(1, '/personpreference/{ID}', true, false, true, true),
	(1, '/personpreference/{ID}/iperson/{MyID}', true, false, true, false),
	(1, '/personpreferences', true, false, false, false),
	(1, '/registercontact/{ID}', true, true, false, false),
	(1, '/report/{ReportName}', true, false, false, true),
	(1, '/reportedit', true, true, false, false),
	(1, '/reportedit/{ReportName}', true, false, true, true),
	(1, '/reportedit/{ReportName}/deleted', true, false, true, false),
	(1, '/reportedithistories', true, false, false, false),
	(1, '/reportedithistory/{ID}', true, false, false, false),
	(1, '/reportedits', true, false, false, false),
	(1, '/reportedits/deleted', true, false, false, false),
	(1, '/reports', true, false, false, false),
	(1, '/resetpassword', true, false, false, false),
	(1, '/resetpassword/{GUID}', true, false, true, false),
	(1, '/role', true, true, false, false),
	(1, '/role/{ID}', true, false, true, true),
	(1, '/role/{ID}/deleted', true, false, true, false),
	(1, '/roles', true, false, false, false),
	(1, '/roles/deleted', true, false, false, false),
	(1, '/scheduler', true, false, true, false),
	(1, '/service', true, true, false, false),
	(1, '/service/{ID}', true, false, true, true),
	(1, '/service/{ID}/deleted', true, false, true, false),
	(1, '/servicelevel', true, true, false, false),
	(1, '/servicelevel/{ID}', true, false, true, true),
	(1, '/servicelevel/{ID}/deleted', true, false, true, false),
	(1, '/servicelevelagreement', true, true, false, false),
	(1, '/servicelevelagreement/{ID}', true, false, true, true),
	(1, '/servicelevelagreement/{ID}/deleted', true, false, true, false),
	(1, '/servicelevelagreements', true, false, false, false),
	(1, '/servicelevelagreements/deleted', true, false, false, false),
	(1, '/servicelevels', true, false, false, false),
	(1, '/servicelevels/deleted', true, false, false, false),
	(1, '/services', true, false, false, false),
	(1, '/services/deleted', true, false, false, false),
	(1, '/settings', true, false, true, false),
	(1, '/team/template/{ID}', true, true, false, false),
	(1, '/team/{ID}', true, false, true, true),
	(1, '/team/{ID}/deleted', true, false, true, false),
	(1, '/teams', true, false, false, false),
	(1, '/teams/deleted', true, false, false, false),
	(1, '/teamtemplate', true, true, false, false),
	(1, '/teamtemplate/{ID}', true, false, true, true),
	(1, '/teamtemplate/{ID}/deleted', true, false, true, true),
	(1, '/teamtemplates', true, false, false, false),
	(1, '/teamtemplates/deleted', true, false, false, false),
	(1, '/uploadfiles', false, true, false, false),
	(1, '/user/template/{ID}', true, true, false, false),
	(1, '/user/{ID}', true, false, true, true),
	(1, '/user/{ID}/deleted', true, false, true, false),
	(1, '/user/{ID}/view/{ViewID}/iperson/{MyID}', true, false, true, false),
	(1, '/users', true, false, false, false),
	(1, '/users/deleted', true, false, false, false),
	(1, '/usertemplate', true, true, false, false),
	(1, '/usertemplate/{ID}', true, false, true, true),
	(1, '/usertemplate/{ID}/deleted', true, false, true, false),
	(1, '/usertemplates', true, false, false, false),
	(1, '/usertemplates/deleted', true, false, false, false),
	(1, '/workorder/template/{ID}', true, true, false, false),
	(1, '/workorder/{ID}', true, false, true, true),
	(1, '/workorder/{ID}/deleted', true, false, true, false),
	(1, '/workorder/{ID}/history', true, false, false, false),
	(1, '/workorder/{ID}/team/{TeamID}', true, false, true, true),
	(1, '/workorder/{ID}/team/{TeamID}/deleted', true, false, true, false),
	(1, '/workorderhistories', true, false, false, false),
	(1, '/workorderhistories/deleted', true, false, false, false),
	(1, '/workorderhistories/team/{TeamID}', true, false, false, false),
	(1, '/workorderhistories/team/{TeamID}/deleted', true, false, false, false),
	(1, '/workorderhistory/{ID}', true, false, false, false),
	(1, '/workorderhistory/{ID}/deleted', true, false, false, false),
	(1, '/workorderhistory/{ID}/team/{TeamID}', true, false, false, false),
	(1, '/workorderhistory/{ID}/team/{TeamID}/deleted', true, false, false, false),
	(1, '/workorders', true, false, false, false),
	(1, '/workorders/deleted', true, false, false, false),
	(1, '/workorders/team/{TeamID}', true, false, false, false),
	(1, '/workorders/team/{TeamID}/deleted', true, false, false, false),
	(1, '/workordertemplate', true, true, false, false),
	(1, '/workordertemplate/{ID}', true, false, true, true),
	(1, '/workordertemplate/{ID}/deleted', true, false, true, false),
	(1, '/workordertemplates', true, false, false, false),
	(1, '/workordertemplates/deleted', true, false, false, false);

-- Incidents and catalogues
-- Service level 1 is the default one (option 12, OptionsService.DefaultServiceLevel).
INSERT INTO ServiceLevel (ServiceLevelName, Description) VALUES ('Standard', '');
INSERT INTO Options (OptionID, OptionValue) VALUES (12, '1');
-- Incident template 1 (team 1) is the template of e-mail account 1.
INSERT INTO IncidentTemplate (IncidentTemplateName, TeamID) VALUES ('E-mail', 1);

-- Work orders
INSERT INTO WorkOrderStatus (WorkOrderStatusName) VALUES ('Open');
INSERT INTO WorkOrderStatus (WorkOrderStatusName) VALUES ('In progress');
INSERT INTO WorkOrderStatus (WorkOrderStatusName) VALUES ('Completed');

-- E-mail
-- E-mail account 1 is the default one (option 13, OptionsService.DefaultEmailAccount); it can't be deleted.
-- Option 21 lets users ask for a password reset mail. Team 1 sends through e-mail account 1.
INSERT INTO EmailAccount (EmailAccountName, SenderEmailAddress, IncidentTemplateID) VALUES ('Help desk', 'helpdesk@localhost', 1);
UPDATE BusinessUnit SET EmailAccountID = 1 WHERE BusinessUnitID = 1;
INSERT INTO Options (OptionID, OptionValue) VALUES (13, '1'), (21, 'True');
INSERT INTO NotificationRule (NotificationRuleID, NotificationRuleName) VALUES
	(1, 'IncidentCreated'), (2, 'IncidentAssigneeChanged'), (3, 'IncidentBusinessUnitChanged'), (4, 'IncidentUpdated'),
	(5, 'IncidentStatusNew'), (6, 'IncidentStatusInProgress'), (7, 'IncidentStatusWaiting'), (8, 'IncidentStatusResolved'),
	(9, 'IncidentStatusCompleted'), (10, 'IncidentStatusClosed');

-- Documents
-- Status 1 is the default one; namespace 1 is the default namespace (option 11, OptionsService.DefaultNamespace).
INSERT INTO DocumentStatus (DocumentStatusName) VALUES ('Published');
INSERT INTO Document (Title, DocumentTypeID, DocumentStatusID, CreatedBy, ModifiedBy) VALUES ('Knowledge Base', 2, 1, 1, 1);
INSERT INTO Options (OptionID, OptionValue) VALUES (11, '1');

-- Reports

-- Languages and settings
-- Option 9 is the SMTP server (HelpDeskInstanceManager.ChangeSMTPServerSettings); start.sh runs a sink on 127.0.0.1.
INSERT INTO Options (OptionID, OptionValue) VALUES (9, '127.0.0.1');

-- Chat

-- Tagging
