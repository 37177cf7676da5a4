/*
 * LogDataHandler holds a fixed catalogue of setup step outcomes and a public list of the outcomes
 * actually recorded during a run. Each outcome is keyed by a LogDataType and carries a pass/fail
 * flag, a rule title and a description template. The static constructor builds the catalogue once.
 * AddToLog then copies the matching entry, fills the copy's {n} placeholders with string.Format,
 * and appends it to the active list. Before appending, it drops any active entry with the same
 * type, so the active list keeps one result per step as long as entries are added only through
 * AddToLog.
 */
namespace Renridor.ServiceDesk.Setup
{
    #region Using
    using System;
    using System.Collections.Generic;
    #endregion Using

    /// <summary>
    /// Every value below has exactly one catalogue entry. Success and error outcomes of a step are
    /// separate values. Numbered suffixes and the 7 suffix mark variants whose messages or
    /// placeholder counts differ.
    /// </summary>
    public enum LogDataType
    {
        IISVersion,
        IISVersionError,

        RunISS,
        RunISSError,

        EnumerateWebSite,
        EnumerateWebSiteError,

        SQLSMOVersion,
        SQLSMOVersionError,
        SQLSMOCompatible,
        SQLSMOCompatibleError,

        InstallASPNETOnIss,
        InstallASPNETOnIssError,

        WebSiteFound,
        WebSiteFoundError,

        VirtualDirCreated,
        VirtualDirFound,
        VirtualDirCreated7,
        VirtualDirFound7,
        VirtualDirError,

        WebSiteUser,
        WebSiteUserError,

        WebSiteURL,
        WebSiteURLError1,
        WebSiteURLError2,

        RegisterASPNETOnWebSite,
        RegisterASPNETOnWebSiteError,

        EnableASPInWebServiceExtensions,
        EnableASPInWebServiceExtensionsError,

        SetupISAPIFilter,
        SetupISAPIFilterError1,
        SetupISAPIFilterError2,

        SetFolderWritePermissionForUser1,
        SetFolderWritePermissionForUser2,
        SetFolderWritePermissionForUserError,

        SetSQLCreatePermToWebAppUser1,
        SetSQLCreatePermToWebAppUser2,
        SetSQLCreatePermToWebAppUserError1,
        SetSQLCreatePermToWebAppUserError2,
        SetSQLCreatePermToWebAppUserError3,

        SetExpireDate,
        SetExpireDateError,
        SetExpireDateError2,
    }

    public static class LogDataHandler
    {
        /// <summary>
        /// The catalogue is filled only by the static constructor and read only by FindInAll, so
        /// its templates are never formatted in place.
        /// </summary>
        private static List<LogData> listAllPosibleLog =  new List<LogData>();

        /// <summary>
        /// The list is public so callers can read the recorded results. Entries added here
        /// directly, instead of through AddToLog, bypass the one-per-type replacement.
        /// </summary>
        public static List<LogData> listActiveLog  = new List<LogData>();

        /// <summary>
        /// The runtime runs this before the class is first used, so the catalogue is complete
        /// before any AddToLog call. passed is true for success outcomes and false for error
        /// outcomes. The number of {n} placeholders in each template decides which AddToLog
        /// overload fits it.
        /// </summary>
        static LogDataHandler()
        {
            listAllPosibleLog.Add(new LogData(LogDataType.IISVersion, true, "IIS version", "IIS version is: [ {0} ]"));
            listAllPosibleLog.Add(new LogData(LogDataType.IISVersionError, false, "IIS version", "No IIS web server detected. Internet Information Services need to be installed in order to continue."));

            listAllPosibleLog.Add(new LogData(LogDataType.RunISS, true, "Run IIS server", "IIS is running. Setup process can continue with IIS."));
            listAllPosibleLog.Add(new LogData(LogDataType.RunISSError, false, "Run IIS server", "Attempt to start IIS has failed. Setup process cannot continue unless IIS is running. Exception: {0}"));

            listAllPosibleLog.Add(new LogData(LogDataType.EnumerateWebSite, true, "Enumerate web site", "Successfully enumerated available IIS web sites."));
            listAllPosibleLog.Add(new LogData(LogDataType.EnumerateWebSiteError, false, "Enumerate web site", "Exception occured while trying to enumerate available IIS web sites. Exception: {0}"));

            listAllPosibleLog.Add(new LogData(LogDataType.SQLSMOVersion, true, "SQL SMO version", "SQL SMO (Server Management Objects) is: [{0}]"));
            listAllPosibleLog.Add(new LogData(LogDataType.SQLSMOVersionError, false, "SQL SMO version", "Exception occured while trying to find SQL SMO (Server Management Objects) version. Exception: {0}"));

            listAllPosibleLog.Add(new LogData(LogDataType.SQLSMOCompatible, true, "SQL SMO compatible", "You have compatible SQL SMO (Server Management Objects) version installed on your computer that Contoso Help Desk requires (version 10 or later which comes with SQL 2008 or better)."));
            listAllPosibleLog.Add(new LogData(LogDataType.SQLSMOCompatibleError, false, "SQL SMO compatible", "It is likely that you do not have compatible SQL SMO (Server Management Objects) version installed on your computer. Contoso Help Desk requires SMO version 10 or later which comes with SQL 2008 or better. If you do not have appropriate version installed, you get appropriate patches in folder of setup."));

            listAllPosibleLog.Add(new LogData(LogDataType.InstallASPNETOnIss, true, "Install ASP.NET on ISS", "Successfully installed ASP.NET on IIS."));
            listAllPosibleLog.Add(new LogData(LogDataType.InstallASPNETOnIssError, false, "Install ASP.NET on ISS", "Attempt to install ASP.NET on IIS has failed. The setup will attempt to continue. Exception:  {0}"));

            listAllPosibleLog.Add(new LogData(LogDataType.WebSiteFound, true, "Web site found", "Web site[ {0} ] was found. The setup can continue."));
            listAllPosibleLog.Add(new LogData(LogDataType.WebSiteFoundError, false, "Web site found", "Web site [ {0} ] was not found. The setup cannot continue."));

            // The variants without the 7 suffix take the site identifier and build the metabase
            // path themselves. The 7 variants take the full path as their second value.
            listAllPosibleLog.Add(new LogData(LogDataType.VirtualDirError, false, "Virtual directory", "No website found on path [IIS://localhost/w3svc/{0}/root] or no Virtual folder found. Web site properties cannot be configured. This will need to be done manually."));
            listAllPosibleLog.Add(new LogData(LogDataType.VirtualDirCreated, true, "Virtual directory", "Create virtual directory [ {0} ] on path [IIS://localhost/w3svc/{1}/root]"));
            listAllPosibleLog.Add(new LogData(LogDataType.VirtualDirFound, true, "Virtual directory", "Found virtual directory [ {0} ] on path [IIS://localhost/w3svc/{1}/root]"));
            listAllPosibleLog.Add(new LogData(LogDataType.VirtualDirCreated7, true, "Virtual directory", "Create virtual directory [ {0} ] on path [ {1} ]"));
            listAllPosibleLog.Add(new LogData(LogDataType.VirtualDirFound7, true, "Virtual directory", "Found virtual directory [ {0} ] on path [ {1} ]"));
            
            listAllPosibleLog.Add(new LogData(LogDataType.WebSiteUser, true, "Web site user", "Successfully detect the user=[ {0} ] which IIS web site is running under. The setup will attempt to continue."));
            listAllPosibleLog.Add(new LogData(LogDataType.WebSiteUserError, false, "Web site user", "An exception occured while attempting to detect the user IIS web site is running under. You may need to manually configure the SQL settings by following SQL configuration procedure described in the help. The setup will attempt to continue. Exception: {0}"));


            listAllPosibleLog.Add(new LogData(LogDataType.WebSiteURL, true, "Web site URL", "Successfully create/find the IIS web site=[ {0} ]. Setup process can continue."));
            listAllPosibleLog.Add(new LogData(LogDataType.WebSiteURLError1, false, "Web site URL", "Attempt to create/find the IIS web site has failed. Setup process cannot continue. Exception: {0}"));
            listAllPosibleLog.Add(new LogData(LogDataType.WebSiteURLError2, false, "Web site URL", "An exception occured while attempting to configure the IIS web site. The setup will attempt to continue. Exception: {0}"));

            listAllPosibleLog.Add(new LogData(LogDataType.RegisterASPNETOnWebSite, true, "Register ASP.NET in web site", "Successfully install ASP.NET on web site."));
            listAllPosibleLog.Add(new LogData(LogDataType.RegisterASPNETOnWebSiteError, false, "Register ASP.NET in web site", "Attempt to install ASP.NET on web site has failed. The setup will attempt to continue. Exception: {0}"));

            listAllPosibleLog.Add(new LogData(LogDataType.EnableASPInWebServiceExtensions, true, "ASP.NET in web service extensions", "Successfully enable ASP.NET in web service extensions."));
            listAllPosibleLog.Add(new LogData(LogDataType.EnableASPInWebServiceExtensionsError, false, "ASP.NET in web service extensions", "An exception occured while attempting to enable IIS ASP web service extension. You will need to manually enable ASP.NET for IIS by folowing help file instructions. Exception: {0}"));

            listAllPosibleLog.Add(new LogData(LogDataType.SetupISAPIFilter, true, "Setup ISAPI Filter", "Successfully setup ISAPI filter."));
            // This template has two placeholders, the filter and the exception, so it needs the
            // two-value overload.
            listAllPosibleLog.Add(new LogData(LogDataType.SetupISAPIFilterError1, false, "Setup ISAPI Filter", "Exception was thrown while attempting to remove ISAPI filters: [ {0} ]  -  Exception: {1}"));
            listAllPosibleLog.Add(new LogData(LogDataType.SetupISAPIFilterError2, false, "Setup ISAPI Filter", "An exception occured while attempting to set ISAPI filters. Because HelpDesk users UrlReqriting it requires the ISAPI filter to process all files [aspnet_isapi.dll *]. This will need to be set manually in order for HelpDesk to work. Exception: {0}"));

            listAllPosibleLog.Add(new LogData(LogDataType.SetFolderWritePermissionForUser1, true, "Folder write permission for user", "Successfully set file write permissions for user:[ {0} ] on physical path:[ {1} ]"));
            listAllPosibleLog.Add(new LogData(LogDataType.SetFolderWritePermissionForUser2, true, "Folder write permission for user", "Successfully set file write permissions for user:[ {0} ] on physical path:[ {1} ]"));
            // This template has three placeholders (user, path, exception), which matches the
            // three-value overload.
            listAllPosibleLog.Add(new LogData(LogDataType.SetFolderWritePermissionForUserError, false, "Folder write permission for user", "An exception occured while attempting to set file write permissions for user [ {0} ] on physical path [ {1} ]. These permissions are required for HelpDesk to function and will need to be set manually. Exception: {2}"));

            listAllPosibleLog.Add(new LogData(LogDataType.SetSQLCreatePermToWebAppUser1, true, "Set to SQL server create permission for webapp User", "Successfully set to SQL server create permission for webapp User."));
            listAllPosibleLog.Add(new LogData(LogDataType.SetSQLCreatePermToWebAppUser2, true, "Set to SQL server create permission for webapp User", "Successfully set to SQL server create permission for webapp User. {0}"));
            // This template has four placeholders (permissions, server, exception, stack trace),
            // the only one that needs the four-value overload.
            listAllPosibleLog.Add(new LogData(LogDataType.SetSQLCreatePermToWebAppUserError1, false, "Set to SQL server create permission for webapp user", "Attempt to set user permissions [ {0} ] for SQL Server [ {1} ] has failed. Details can be found in [c:\\helpdesk_sql_errors.txt]. Exception: {2} ---> StackTrace: {3}"));
            listAllPosibleLog.Add(new LogData(LogDataType.SetSQLCreatePermToWebAppUserError2, false, "Set to SQL server create permission for webapp user", "An exception while attempting to enumerate and configure SQL servers has occured. You will need to configure SQL permissions manually by following help file instructions. Exception: {0} ---> StackTrace: {1}"));
            // This template has no placeholder, unlike Error2, so it is logged with the plain
            // AddToLog(type).
            listAllPosibleLog.Add(new LogData(LogDataType.SetSQLCreatePermToWebAppUserError3, false, "Set to SQL server create permission for webapp user", "An exception while attempting to enumerate and configure SQL servers has occured. You will need to configure SQL permissions manually by following help file instructions. "));

            listAllPosibleLog.Add(new LogData(LogDataType.SetExpireDate, true, "Set expire date on web site", "Successfully set expire date (30 days) on Javascripts and Images folder"));
            listAllPosibleLog.Add(new LogData(LogDataType.SetExpireDateError, false, "Set expire date on web site", "An exception occured while attempting to set expire date on Javascripts and Images folder. You may need to manually configure the expire date in IIS settings by following configuration procedure described in the help. The setup will attempt to continue. Exception: {0}"));
            listAllPosibleLog.Add(new LogData(LogDataType.SetExpireDateError2, false, "Set expire date on web site", "Unsuccessfully set expire date (30 days) on Javascripts and Images folder. You may need to manually configure the expire date in IIS settings by following configuration procedure described in the help. The setup will attempt to continue"));
        }

        /// <summary>
        /// BE CAREFUL !!! Check for null will need to be done.
        /// </summary>
        static private LogData FindInAll(LogDataType logDataType)
        {
            // List.Find returns the first match, or null when none exists. Since every enum value
            // has an entry, null comes back only for an integer cast outside the enum.
            LogData result = listAllPosibleLog.Find(o => o.id == logDataType);

            return result;
        }
        
        /// <summary>
        /// BE CAREFUL !!! Check for null will need to be done.
        /// </summary>
        static public LogData Find(LogDataType logDataType)
        {
            // This returns null when the step has not been logged yet in this run, so callers must
            // check before reading fields.
            LogData result = listActiveLog.Find(o => o.id == logDataType);

            return result;
        }

        /// <summary>
        /// The template is stored unformatted. This overload suits placeholder-free entries; for
        /// others, the literal {0} text stays in the description.
        /// </summary>
        static public void AddToLog(LogDataType logDataType)
        {            
            LogData logData = ListHelper(logDataType);    

            listActiveLog.Add(logData);
        }
        /// <summary>
        /// This fills {0} only. For example, AddToLog(IISVersion, "IIS7") records "IIS version is:
        /// [ IIS7 ]". A null value formats as empty text. A template that refers to {1} or higher
        /// makes string.Format throw a FormatException, and because ListHelper has already run, the
        /// step then has no active entry.
        /// </summary>
        static public void AddToLog(LogDataType logDataType, string value1)
        {
            LogData logData = ListHelper(logDataType);

            // Formatting is applied to the copy, so the catalogue template keeps its placeholders
            // for later calls.
            logData.descriptionText = string.Format(logData.descriptionText, value1);

            listActiveLog.Add(logData);
        }
        static public void AddToLog(LogDataType logDataType, string value1, string value2)
        {
            LogData logData = ListHelper(logDataType);

            logData.descriptionText = string.Format(logData.descriptionText, value1, value2);
            
            listActiveLog.Add(logData);
        }
        /// <summary>
        /// This matches three-placeholder templates such as SetFolderWritePermissionForUserError:
        /// user, physical path, then exception text.
        /// </summary>
        static public void AddToLog(LogDataType logDataType, string value1, string value2, string value3)
        {
            LogData logData = ListHelper(logDataType);

            logData.descriptionText = string.Format(logData.descriptionText, value1, value2, value3);
            
            listActiveLog.Add(logData);
        }

        /// <summary>
        /// This matches SetSQLCreatePermToWebAppUserError1. The value order is permissions, server,
        /// exception message, then stack trace. Extra values beyond a template's placeholders are
        /// ignored by string.Format.
        /// </summary>
        static public void AddToLog(LogDataType logDataType, string value1, string value2, string value3, string value4)
        {
            LogData logData = ListHelper(logDataType);

            logData.descriptionText = string.Format(logData.descriptionText, value1, value2, value3, value4);

            listActiveLog.Add(logData);
        }

        /// <summary>
        /// This returns an unformatted copy of the catalogue entry and removes the current active
        /// entry for the same type. The caller appends the copy at the end, so logging a step again
        /// replaces its earlier result and moves it to the end of the list. A type missing from the
        /// catalogue makes the copy constructor throw on the null entry.
        /// </summary>
        static private LogData ListHelper(LogDataType logDataType)
        {
            LogData logDataAllPossible = FindInAll(logDataType);
            // Create a copy.
            LogData logData = new LogData(logDataAllPossible);

            LogData logDataActive = LogDataHandler.Find(logDataType);
            // LogData does not override Equals, so Remove matches by reference and deletes exactly
            // the instance Find returned. When nothing was logged yet, Remove(null) finds no match
            // and leaves the list unchanged.
            listActiveLog.Remove(logDataActive);
            
            return logData;
        }
    }

    public class LogTable
    {
    }

    /// <summary>
    /// This is a mutable record of one step outcome. Its fields are public so AddToLog can rewrite
    /// descriptionText on a copy. ruleText is the title shared by a step's success and error
    /// entries. descriptionText first holds the template and, once formatted, the final message.
    /// </summary>
    public class LogData
    {
        public LogDataType id;
        public bool passed;
        public string ruleText;
        public string descriptionText;

        /// <summary>
        /// This leaves the fields at their defaults: id is IISVersion (the first enum value),
        /// passed is false, and both texts are null.
        /// </summary>
        public LogData() { }

        public LogData(LogDataType inid, bool inpassed, string inruleText, string indescriptionText)
        {
            this.id = inid;
            this.passed = inpassed;
            this.ruleText = inruleText;
            this.descriptionText = indescriptionText;            
        }

        /// <summary>
        /// This copies field by field and throws if inLogData is null. Strings are immutable, so
        /// reassigning descriptionText on the copy leaves the source entry unchanged.
        /// </summary>
        public LogData(LogData inLogData)
        {
            this.id = inLogData.id;
            this.passed = inLogData.passed;
            this.ruleText = inLogData.ruleText;
            this.descriptionText = inLogData.descriptionText;
        }
    }
}
