/*
 * Builds per-user JavaScript files in the configuration directory under the instance data folder,
 * reuses the newest such file for the signed-in user, and gives pages an app-relative URL to it.
 * It also offers page-level helpers for authentication, authorization, redirects, trial expiry and
 * stored desktop URLs. GetExtraResourcesDocumentName dispatches on the resource type. Each getter
 * first looks for the user's newest existing file through GetExtraResourcesName and builds a new
 * one, named by CreateExtraResourcesName, only when none exists. DeleteExtraResources removes the
 * cached files of one type so the next request regenerates them. Every member resolves its
 * collaborators from the IoC container on each call, and the PageHelper members act on
 * HttpContext.Current, so they need a live request.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Core.Json;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Net;
using Renridor.ServiceDesk.Infrastructure.PFileSystemStorage;
using Renridor.ServiceDesk.WebUserInterface.Instancing;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    public static class PageExtraResources
    {
        /// <summary>
        /// Returns null for an unknown type, and also when no user is signed in or the permission
        /// data is unavailable, so callers must handle null before using the URL.
        /// </summary>
        public static string GetExtraResourcesDocumentName(ExtraResourcesType extraResourcesType)
        {
            switch (extraResourcesType)
            {
                case ExtraResourcesType.PersonPermissions:
                    return GetAuthenticatedPersonPermissions();
                case ExtraResourcesType.AuthenticatedPerson:
                    return GetAuthenticatedPerson();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Deletes every file in the configuration folder whose lowercased path contains the
        /// lowercased type name, for all users at once. For example, AuthenticatedPerson matches
        /// "authenticatedperson_corp-agent_….js". A file that cannot be deleted is logged and
        /// skipped so the rest are still tried. A missing folder makes Directory.GetFiles throw out
        /// of this method.
        /// </summary>
        public static void DeleteExtraResources(ExtraResourcesType extraResourcesType)
        {
            IGatherInstanceInfo gatherInstanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();
            var folder = gatherInstanceInfo.DataFolder + @"configuration\";

            string[] filePaths = System.IO.Directory.GetFiles(folder);
            foreach (string filePath in filePaths)
            {
                var lowerFilePath = filePath.ToLower();
                if (lowerFilePath.Contains(extraResourcesType.ToString().ToLower()))
                {
                    try
                    {
                        Logger.Debug(typeof(PageHelper), "Deleting cached file: [{0}]", filePath);
                        System.IO.File.Delete(filePath);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(typeof(PageHelper), ex, "Could not delete cached file: [{0}]", filePath);
                    }
                }
            }
        }

        /// <summary>
        /// The lowercased member name is the file name prefix. Renaming a member therefore leaves
        /// existing cached files unmatched and changes what DeleteExtraResources removes.
        /// </summary>
        public enum ExtraResourcesType
        {
            PersonPermissions = 1,
            AuthenticatedPerson = 2
        }

        /// <summary>
        /// Returns null when no user is signed in. Backslashes in the user name become dashes so a
        /// domain name adds no path separator. Type PersonPermissions and user "corp\agent" give
        /// "personpermissions_corp-agent_" plus 32 hex digits plus ".js". The GUID makes each
        /// generated name new, so an older file is not overwritten in practice.
        /// </summary>
        private static string CreateExtraResourcesName(ExtraResourcesType extraResourcesType)
        {
            IdentityContext identityContext = IoC.Container.Resolve<IdentityContext>();
            User user = identityContext.AuthenticatedUser;
            if (user == null)
            {
                return null;
            }

            var strGuid = Guid.NewGuid().ToString("N");

            // The user name keeps its case here. The lookup lowercases both the path and the user
            // name, so a mixed-case name still finds its files.
            var filename = String.Format(@"{0}_{1}_{2}.{3}", extraResourcesType.ToString().ToLower(), user.Username.Replace('\\', '-'), strGuid, "js");
            return filename;
        }

        /// <summary>
        /// Returns the newest matching file by UTC creation time. Returns null when no user is
        /// signed in, when nothing matches, or when anything throws; a thrown error is logged.
        /// </summary>
        private static System.IO.FileInfo GetExtraResourcesName(ExtraResourcesType extraResourcesType)
        {
            try
            {
                IdentityContext identityContext = IoC.Container.Resolve<IdentityContext>();
                User user = identityContext.AuthenticatedUser;
                if (user == null)
                {
                    return null;
                }

                IGatherInstanceInfo gatherInstanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();
                var folder = gatherInstanceInfo.DataFolder + @"configuration\";

                string[] filePaths = System.IO.Directory.GetFiles(folder);

                System.IO.FileInfo latestFile = null;
                foreach (string filePath in filePaths)
                {
                    var lowerfilePath = filePath.ToLower();
                    // The underscore between type and user name ties the match to the
                    // "<type>_<user>" prefix produced by CreateExtraResourcesName.
                    if (lowerfilePath.Contains(extraResourcesType.ToString().ToLower() + "_" + user.Username.Replace('\\', '-').ToLower()))
                    {
                        System.IO.FileInfo file = new System.IO.FileInfo(filePath);
                        if (latestFile != null)
                        {
                            // The sign from CompareTo is cast to DateComparisonResult, and only a
                            // result equal to Later replaces the candidate. On equal creation
                            // times, the file listed first is kept.
                            DateComparisonResult compareResult = (DateComparisonResult)file.CreationTimeUtc.CompareTo(latestFile.CreationTimeUtc);
                            if (compareResult == DateComparisonResult.Later)
                            {
                                latestFile = file;
                            }
                        }
                        else
                        {
                            latestFile = file;
                        }
                    }
                }

                if (latestFile != null)
                {
                    return latestFile;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(typeof(PageHelper), ex, "Error retrieving file info for type: [{0}]", extraResourcesType.ToString());
            }

            return null;
        }

        /// <summary>
        /// Reuses an existing permissions file if there is one. Otherwise it writes the cached
        /// permission text, prefixed by a variable assignment, to a newly named file. Returns null
        /// with no file written when no user is signed in or GetCachedUserResourcePermissions
        /// yields null. Unlike GetAuthenticatedPerson, exceptions here are not caught.
        /// </summary>
        private static string GetAuthenticatedPersonPermissions()
        {
            IGatherInstanceInfo gatherInstanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();

            string filename = null;

            var fileInfo = GetExtraResourcesName(ExtraResourcesType.PersonPermissions);
            if (fileInfo == null)
            {
                filename = CreateExtraResourcesName(ExtraResourcesType.PersonPermissions);
                if (filename == null)
                {
                    return null;
                }

                var folder = gatherInstanceInfo.DataFolder + @"configuration\";
                var fullFilename = folder + filename;

                var userResourcePermissions = new UserResourcePermissions();
                var result = userResourcePermissions.GetCachedUserResourcePermissions();
                if (result == null)
                {
                    return null;
                }

                var ourFileContents = result;
                // The prefix makes the file a JavaScript statement that assigns the permission
                // text to a variable named UserResourcePermissions.
                ourFileContents = "var UserResourcePermissions =" + ourFileContents;

                using (System.IO.FileStream fs = System.IO.File.Create(@fullFilename))
                {
                    AddText(fs, ourFileContents);
                }
            }
            else
            {
                filename = fileInfo.Name;
            }

            // With DatabaseName "main" and file "personpermissions_corp-agent_ab12….js", the
            // result is "~/instances/main/configuration/personpermissions_corp-agent_ab12….js".
            return ("~/instances/" + gatherInstanceInfo.DatabaseName + "/configuration/" + filename);
        }

        /// <summary>
        /// Follows the same reuse-or-create flow as the permissions getter. Here any exception
        /// during lookup or creation is logged with the database name and turned into a null
        /// result.
        /// </summary>
        private static string GetAuthenticatedPerson()
        {
            IGatherInstanceInfo gatherInstanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();
            string filename;

            try
            {
                var fileInfo = GetExtraResourcesName(ExtraResourcesType.AuthenticatedPerson);
                
                if (fileInfo == null)
                {
                    filename = CreateAuthenticatedPerson();
                    if (filename == null)
                    {
                        return null;
                    }
                }
                else
                {
                    filename = fileInfo.Name;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(typeof(PageHelper), ex, "Error in GetAuthenticatedPerson: gatherInstanceInfo.DatabaseName = [{0}]", gatherInstanceInfo.DatabaseName);
                return null;
            }

            return ("~/instances/" + gatherInstanceInfo.DatabaseName + "/configuration/" + filename);
        }

        /// <summary>
        /// Writes "var AuthenticatedPerson =" followed by the serialized contact resource (for
        /// account users) or user resource, with a PersonPreferenceID property appended. When the
        /// identity context is not authenticated, the file holds the prefix alone. Returns the bare
        /// file name, or null when no user is signed in.
        /// </summary>
        private static string CreateAuthenticatedPerson()
        {
            IGatherInstanceInfo gatherInstanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();

            string filename = CreateExtraResourcesName(ExtraResourcesType.AuthenticatedPerson);
            if (filename == null)
            {
                return null;
            }

            var folder = gatherInstanceInfo.DataFolder + @"configuration\";
            var fullFilename = folder + filename;

            string ourFileContents = string.Empty;

            IdentityContext identityContext = IoC.Container.Resolve<IdentityContext>();
            if (identityContext.IsAuthenticated)
            {
                if (identityContext.AuthenticatedUser.IsAccountUser)
                {
                    var contact = new ContactResource(new ContactByIdResourceURI(identityContext.AuthenticatedUser.ID));
                    ourFileContents = JsonConvert.SerializeObject(contact);
                }
                else
                {
                    var user = new UserResource(new UserByIdResourceURI(identityContext.AuthenticatedUser.ID));
                    ourFileContents = JsonConvert.SerializeObject(user);
                }

                String personPreferenceID;
                PersonpreferenceResourceHandler.GetPersonPreferenceFromAllDocuments(null, identityContext.AuthenticatedUser.ID.ToString(), out personPreferenceID);

                // The preference ID is spliced in just before the last closing brace. For example,
                // {"ID":7} becomes {"ID":7,"PersonPreferenceID":"p1"}, and a null ID gives an
                // empty string value. The text must contain a "}", otherwise LastIndexOf returns
                // -1 and Insert throws.
                var closingBraceIndex = ourFileContents.LastIndexOf("}");
                if (personPreferenceID == null)
                {
                    ourFileContents = ourFileContents.Insert(closingBraceIndex, ",\"PersonPreferenceID\":\"\"");
                }
                else
                {
                    ourFileContents = ourFileContents.Insert(closingBraceIndex, ",\"PersonPreferenceID\":\"" + personPreferenceID + "\"");
                }
            }

            // The prefix is added after the brace splice, so the splice sees only the serialized
            // object.
            ourFileContents = "var AuthenticatedPerson =" + ourFileContents;

            using (System.IO.FileStream fs = System.IO.File.Create(@fullFilename))
            {
                AddText(fs, ourFileContents);
            }

            return filename;
        }

        private static string GetPersonPreferenceIDFromAuthenticatedPersonFile(System.IO.FileInfo fileInfoAuthenticatedPerson)
        {
            try
            {
                String ourFileContents = System.IO.File.ReadAllText(fileInfoAuthenticatedPerson.FullName);

                Newtonsoft.Json.Linq.JObject jsonAppData = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(ourFileContents);
                if (jsonAppData == null)
                {
                    return null;
                }
                Newtonsoft.Json.Linq.JObject data = jsonAppData.Value<Newtonsoft.Json.Linq.JObject>("AppData");
                if (data == null)
                {
                    return null;
                }
                var id = data.Value<string>("PersonPreferenceID");
                if (id == null)
                {
                    return null;
                }
                if (id == String.Empty)
                {
                    return null;
                }

                return id;
            }
            catch (Exception ex)
            {
                Logger.Error(typeof(PageHelper), ex, "Error in GetPersonPreferenceIDFromAuthenticatedPersonFile");
            }

            return null;
        }

        /// <summary>
        /// GetBytes does not include the encoding preamble, so no byte order mark is written even
        /// though the encoder is built with it enabled.
        /// </summary>
        private static void AddText(System.IO.FileStream fs, string value)
        {
            byte[] info = new System.Text.UTF8Encoding(true).GetBytes(value);
            fs.Write(info, 0, info.Length);
        }
    }

    public class PageHelper
    {
        public static bool Debug
        {
            get { return false; }
        }

        public static string GoogleAdSence
        {
            get { return string.Empty; }
        }

        public static string GoogleAnalytics
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Reports whether a trial license has run out, returning false at once unless some license
        /// is flagged as a trial. With a trial, it reads the records stored in the license folder.
        /// A null list counts as expired. An empty list means first use, so it stores a seed record
        /// and reports not expired. Otherwise only the first record is examined, because every path
        /// inside the loop returns.
        /// </summary>
        public static Boolean TrialPeriodExpired()
        {
            Boolean trial = false;
            Renridor.ServiceDesk.HelpDesk.Authorization.LicenseRepository licenseRepository = IoC.Container.Resolve<Renridor.ServiceDesk.HelpDesk.Authorization.LicenseRepository>();
            foreach (Renridor.ServiceDesk.HelpDesk.Authorization.License license in licenseRepository.GetAllOrDefault())
            {
                if (license.Data.TrialVersion)
                {
                    trial = true;
                }
            }

            if (!trial)
            {
                return false;
            }


            IGatherInstanceInfo gatherInstanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();
            var folder = gatherInstanceInfo.DataFolder + @"license\";
            var pFileSystemStorage = new PFileSystemStorage(folder);

            List<String> strings = pFileSystemStorage.Gets();

            if (strings != null)
            {
                if (strings.Count == 0)
                {
                    //first time
                    var random = new Random();
                    // The seed record holds fixed text around a random number from 0 to 24999.
                    var time = "hghgh2h04hg9uh358gh34g34" + random.Next(25000) + "u05g30894uhg5083";
                    String result = "{\"Data\":{\"Date\":\"" + time + "\"}";
                    pFileSystemStorage.Post(result);
                    return false;
                }

                foreach (String s in strings)
                {
                    Newtonsoft.Json.Linq.JObject json = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(s);
                    String dateCreatedString = json.Value<String>("Created");
                    try
                    {
                        // Convert.ToDateTime parses with the current culture and returns
                        // DateTime.MinValue for null, which then counts as expired through the
                        // 30-day check. A parse exception also reports expired.
                        DateTime dateCreated = Convert.ToDateTime(dateCreatedString);

                        // Local time is used on both sides. A Created value 31.5 days old gives
                        // TotalDays 31.5 > 30, so expired; exactly 30.0 days is not.
                        var span = DateTime.Now - dateCreated;
                        if (span.TotalDays > 30)
                        {
                            return true;
                        }

                        // The folder's creation time is a second check: a recent Created value
                        // still reports expired if the license folder is over 30 days old.
                        DateTime directoryCreationTime = System.IO.Directory.GetCreationTime(folder);

                        var directoryDateCreatedSPan = DateTime.Now - directoryCreationTime;
                        if (directoryDateCreatedSPan.TotalDays > 30)
                        {
                            return true;
                        }

                        return false;
                    }
                    catch (Exception)
                    {
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }

            return true;
        }

        public static string GetRelativeURL()
        {
            return IoC.Container.Resolve<InstanceIdentificationProvider>().ExtractPathAndQuery(HttpContext.Current.Request.Url.OriginalString);
        }

        /// <summary>
        /// Keeps templates that are not deleted and for which AuthorisationHelper grants access to
        /// "/incident/template/{ID}", e.g. "/incident/template/12". Each call builds a new array,
        /// which is empty when no template qualifies.
        /// </summary>
        public static IncidentTemplate[] GetIncidentTemplatesForLoggedInUser()
        {
            List<IncidentTemplate> ret = new List<IncidentTemplate>();
            var incidentInfoProvider = IoC.Container.Resolve<IncidentTemplateRepository>();
            foreach (var incidentTemplate in incidentInfoProvider.GetAll())
            {
                if(!incidentTemplate.Deleted && AuthorisationHelper.GetPostAndGetAuthorizationOnUri("/incident/template/" + incidentTemplate.ID))
                    ret.Add(incidentTemplate);
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Response.Redirect without an endResponse argument ends the response, so nothing after
        /// this call runs when no instance is identified.
        /// </summary>
        public static void RedirectToInstallationIfNoDatabaseFound()
        {
            var instanceIdProvider = IoC.Container.Resolve<InstanceIdentificationProvider>();
            if (!instanceIdProvider.IsIdentified)
            {
                Logger.Warn(typeof(PageHelper), "No instance found, redirecting to /install");
                HttpContext.Current.Response.Redirect(UrlHelper.GetUrl("/install"));
            }
        }

        public static void SignalNotAuthorized()
        {
            HttpContext.Current.Response.StatusCode = 403;
            RedirectToUnauthorisedPage();
        }

        /// <summary>
        /// The installation check runs first, so an unidentified instance is redirected before any
        /// identity is resolved or authentication attempted.
        /// </summary>
        public static void Authenticate()
        {
            RedirectToInstallationIfNoDatabaseFound();
            IdentityContext identityContext = IoC.Container.Resolve<IdentityContext>();
            Infrastructure.AuthenticationHelper.AuthenticateOrUseAnonymousInTrasnaction(identityContext, HttpContext.Current.Request, HttpContext.Current.Response, true);
        }

        /// <summary>
        /// On failure this only sets status 403 and the page keeps running. Callers that need to
        /// stop must check the status themselves.
        /// </summary>
        public static void AuthenticateAndAuthoriseDontRedirect()
        {
            Authenticate();
            if (!AuthorisationHelper.AuthorizeRequest(HttpMethod.Get))
            {
                HttpContext.Current.Response.StatusCode = 403;
            }
        }

        public static bool AuthoriseDeleteRequest()
        {
            return AuthorisationHelper.AuthorizeRequest(HttpMethod.Delete);
        }

        public static bool AuthorisePostRequest()
        {
            return AuthorisationHelper.AuthorizeRequest(HttpMethod.Post);
        }

        public static bool AuthorisePutRequest()
        {
            return AuthorisationHelper.AuthorizeRequest(HttpMethod.Put);
        }

        public static void RedirectToUnauthorisedPage()
        {
            HttpContext.Current.Response.Redirect(UrlHelper.GetUrl("unauthorised"));
        }

        public static void RedirectToPageNotFound()
        {
            HttpContext.Current.Response.Redirect(UrlHelper.GetUrl("pagenotfound"));
        }

        /// <summary>
        /// Returns the user's stored value for key. On the first call for a key, it stores
        /// defaultUrl in a committed transaction and returns it. Later calls return the stored
        /// value even if a different default is passed.
        /// </summary>
        public static string GetDesktopPreferenceUrl(string key, string defaultUrl)
        {
            IdentityContext identityContext = IoC.Container.Resolve<IdentityContext>();
            UserPreferenceRepository userPreferenceRepository = IoC.Container.Resolve<UserPreferenceRepository>();
            UserPreference userPreference = userPreferenceRepository.GetByNameAndUser(key, identityContext.AuthenticatedUser);
            if (userPreference != null)
            {
                return userPreference.Value;
            }

            var uow = IoC.Container.Resolve<IUnitOfWork>();
            using (ITransaction tx = uow.BeginTransaction())
            {
                IEntityFactory entityFactory = IoC.Container.Resolve<IEntityFactory>();
                userPreference = entityFactory.CreateEntity<UserPreference>();
                userPreference.Name = key;
                userPreference.Value = defaultUrl;
                userPreference.User = identityContext.AuthenticatedUser;
                userPreferenceRepository.Add(userPreference);
                tx.Commit();
            }

            return defaultUrl;
        }

        /// <summary>
        /// Saves the current request's path and query under key for the signed-in user. An existing
        /// preference is changed inside a committed transaction and is not passed to Add. A missing
        /// one is created and added.
        /// </summary>
        public static void SetDesktopPreferenceUrl(string key)
        {
            IdentityContext identityContext = IoC.Container.Resolve<IdentityContext>();
            UserPreferenceRepository userPreferenceRepository = IoC.Container.Resolve<UserPreferenceRepository>();
            InstanceIdentificationProvider instanceIdProvider = IoC.Container.Resolve<InstanceIdentificationProvider>();
            var url = instanceIdProvider.ExtractPathAndQuery(HttpContext.Current.Request.Url.OriginalString);

            UserPreference userPreference = userPreferenceRepository.GetByNameAndUser(key, identityContext.AuthenticatedUser);
            if (userPreference != null)
            {
                var uow = IoC.Container.Resolve<IUnitOfWork>();
                using (ITransaction tx = uow.BeginTransaction())
                {
                    userPreference.Value = url;
                    tx.Commit();
                }
            }
            else
            {
                var uow = IoC.Container.Resolve<IUnitOfWork>();
                using (ITransaction tx = uow.BeginTransaction())
                {
                    IEntityFactory entityFactory = IoC.Container.Resolve<IEntityFactory>();
                    userPreference = entityFactory.CreateEntity<UserPreference>();
                    userPreference.Name = key;
                    userPreference.Value = url;
                    userPreference.User = identityContext.AuthenticatedUser;
                    userPreferenceRepository.Add(userPreference);
                    tx.Commit();
                }
            }
        }
    }
}
