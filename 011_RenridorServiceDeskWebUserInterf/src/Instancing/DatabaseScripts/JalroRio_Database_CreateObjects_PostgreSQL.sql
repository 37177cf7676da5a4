-- PostgreSQL: the tables of a new help-desk database (run by PostgresDatabaseCreationScripts on sign-up).
-- Names are unquoted, so PostgreSQL folds them to lower case; the code's mixed-case names match them.
-- Each domain keeps its tables inside its own section below.

-- Instancing
CREATE TABLE DatabaseVersion (
	VersionNumber varchar(50) NOT NULL
);
CREATE TABLE InstanceConfiguration (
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

-- Incidents and catalogues

-- Work orders

-- E-mail

-- Documents

-- Reports

-- Languages and settings
CREATE TABLE Options (
	OptionID bigint NOT NULL PRIMARY KEY,
	OptionValue text NULL
);

-- Chat

-- Tagging
