-- MS SQL Server: the first rows of a new help-desk database (system user 1, administrator 2,
-- a team, and business unit 5 that anonymous contacts belong to).
INSERT INTO [dbo].[DatabaseVersion] ([VersionNumber]) VALUES ('5.0.14.0')
GO
SET IDENTITY_INSERT [dbo].[Users] ON
INSERT INTO [dbo].[Users] ([UserID], [FirstName], [LastName], [Email], [ReceiveEmails], [Password], [UserName], [UserType]) VALUES (1, 'System', 'User', 'system@system', 0, NULL, 'system', 'SystemUser')
INSERT INTO [dbo].[Users] ([UserID], [FirstName], [LastName], [Email], [ReceiveEmails], [Password], [UserName], [UserType]) VALUES (2, 'Administrator', 'User', 'admin@admin', 0, '5BAA61E4C9B93F3F0682250B6CF8331B7EE68FD8', 'admin', 'Administrator')
SET IDENTITY_INSERT [dbo].[Users] OFF
GO
SET IDENTITY_INSERT [dbo].[BusinessUnit] ON
INSERT INTO [dbo].[BusinessUnit] ([BusinessUnitID], [BusinessUnitName], [BusinessUnitTypeID]) VALUES (1, 'Service Desk', 1)
INSERT INTO [dbo].[BusinessUnit] ([BusinessUnitID], [BusinessUnitName], [BusinessUnitTypeID]) VALUES (5, 'Anonymous', 0)
SET IDENTITY_INSERT [dbo].[BusinessUnit] OFF
GO
INSERT INTO [dbo].[User_BusinessUnit] ([UserID], [BusinessUnitID]) VALUES (2, 1)
GO
-- E-mail account 1 creates incidents from incident template 1 (team 1), and team 1 sends through it.
SET IDENTITY_INSERT [dbo].[IncidentTemplate] ON
INSERT INTO [dbo].[IncidentTemplate] ([IncidentTemplateID], [IncidentTemplateName], [TeamID]) VALUES (1, 'E-mail', 1)
SET IDENTITY_INSERT [dbo].[IncidentTemplate] OFF
GO
SET IDENTITY_INSERT [dbo].[EmailAccount] ON
INSERT INTO [dbo].[EmailAccount] ([EmailAccountID], [EmailAccountName], [SenderEmailAddress], [IncidentTemplateID]) VALUES (1, 'Help desk', 'helpdesk@localhost', 1)
SET IDENTITY_INSERT [dbo].[EmailAccount] OFF
GO
UPDATE [dbo].[BusinessUnit] SET [EmailAccountID] = 1 WHERE [BusinessUnitID] = 1
GO
