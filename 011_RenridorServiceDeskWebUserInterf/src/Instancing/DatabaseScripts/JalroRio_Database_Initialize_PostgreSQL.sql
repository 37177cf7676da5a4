-- PostgreSQL: the first rows of a new help-desk database (run after CreateObjects and FullTextSearchIndexing).
-- Each domain keeps its rows inside its own section below.

-- Instancing
-- The version must equal HelpdeskDatabaseVersion.CurrentVersion: the PostgreSQL upgrade list is empty.
INSERT INTO DatabaseVersion (VersionNumber) VALUES ('5.0.11.0');
INSERT INTO UsageStatistic (IncidentCount) VALUES (0);

-- People and authorisation
-- (identity helper: system user, administrator, anonymous user, roles with their permissions)

-- Incidents and catalogues

-- Work orders

-- E-mail

-- Documents

-- Reports

-- Languages and settings
-- Option 9 is the SMTP server (HelpDeskInstanceManager.ChangeSMTPServerSettings); start.sh runs a sink on 127.0.0.1.
INSERT INTO Options (OptionID, OptionValue) VALUES (9, '127.0.0.1');

-- Chat

-- Tagging
