/*
 * Builds a description of which resource URIs the current authenticated user may read and which
 * kinds of items they may create, and returns it to callers as a cached JSON string.
 * GetCachedUserResourcePermissions looks up a per-user cache entry. On a miss it runs
 * GetUserResourcePermissions on a new instance and stores the serialized result.
 * GetUserResourcePermissions sorts each permission key into plain, placeholder-template or
 * user-defined groups with display labels, then calls CreateNewResourceCreators to gather
 * creatable items from fixed checks and from the template and document repositories. Every
 * collaborator is resolved from the IoC container, so the container must be set up before any
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;

using Renridor.ServiceDesk.Infrastructure.Core;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    /// <summary>
    /// Acts as both builder and result. GetUserResourcePermissions fills the members of the
    /// instance it runs on and returns that same instance, and GetCachedUserResourcePermissions
    /// serializes that returned instance. Its public members therefore define the shape of the
    /// cached JSON.
    /// </summary>
    public class UserResourcePermissions
    {
        #region static

        /// <summary>
        /// Static, so it is created once per AppDomain and shared by every instance and request.
        /// GetUserResourcePermissions enumerates it as a sequence of Type objects and reads each
        /// one's ResourceDefinitionAttribute to compare templates.
        /// </summary>
        static EnumeratorOfTypesWithSpecificAttribute<ResourceDefinitionAttribute> _resourceDefinitions = new EnumeratorOfTypesWithSpecificAttribute<ResourceDefinitionAttribute>();

        #endregion

        #region Public Properties

        /// <summary>
        /// Plain get/set wrappers over the private fields. Of this group,
        /// GetUserResourcePermissions sets only ResourceUriType, VirtualUrl and MyID.
        /// </summary>
        public string UserName { get { return _userName; } set { _userName = value; } }
        public string FirstName { get { return _firstName; } set { _firstName = value; } }
        public string LastName { get { return _lastName; } set { _lastName = value; } }
        public string UserURL { get { return _userURL; } set { _userURL = value; } }
        /// <summary>
        /// Set to "uri" each time a permission key without a '{' is processed. If no such key
        /// exists it keeps its previous value, which is null on a fresh instance.
        /// </summary>
        public string ResourceUriType { get { return _resourceUriType; } set { _resourceUriType = value; } }
        /// <summary>
        /// Instance FullUrl with all trailing slashes removed. For example, host/desk/ becomes
        /// host/desk.
        /// </summary>
        public string VirtualUrl { get { return _virtualUrl; } set { _virtualUrl = value; } }
        /// <summary>
        /// The authenticated user's ID converted with ToString, filled by
        /// GetUserResourcePermissions.
        /// </summary>
        public string MyID { get { return _myID; } set { _myID = value; } }

        /// <summary>
        /// Plain, brace-free permission keys that either got a known label or whose Resource
        /// matched a resource-definition template.
        /// </summary>
        public PermissionItem[] ResorucePermissions { get { return _resorucePermissions; } set { _resorucePermissions = value; } }
        /// <summary>
        /// Keys containing a '{' placeholder, kept literally (for example incidents/team/{TeamID})
        /// rather than expanded.
        /// </summary>
        public PermissionItem[] ResoruceTemplatePermissions { get { return _resoruceTemplatePermissions; } set { _resoruceTemplatePermissions = value; } }
        /// <summary>
        /// Plain keys with no known label whose Resource matched no resource-definition template.
        /// </summary>
        public PermissionItem[] UserDefineResorucePermissions { get { return _userDefineResorucePermissions; } set { _userDefineResorucePermissions = value; } }

        /// <summary>
        /// Public field rather than a property, filled only by CreateNewResourceCreators. The
        /// assignment there stores a PermissionItemExt array through array covariance, so the
        /// runtime element type is PermissionItemExt. Storing a plain PermissionItem into this
        /// array would throw ArrayTypeMismatchException.
        /// </summary>
        public PermissionItem[] NewResourceCreators;
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the JSON form of the user's permissions, building and caching it on first use.
        /// Returns null when no user is authenticated. A cache hit skips every repository and
        /// authorization call. As a result, the cached text reflects the permissions as they were
        /// when the entry was built, until the entry leaves the cache.
        /// </summary>
        public string GetCachedUserResourcePermissions()
        {
            // Resolved on every call. The context itself is not held by this class.
            var identityContext = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<Renridor.ServiceDesk.HelpDesk.IdentityContext>();
            // Without an authenticated user there is neither a cache key nor a permission set, so
            // the caller gets null rather than an empty JSON object.
            if (identityContext.AuthenticatedUser == null) { return null; }

            // Key is the user's runtime type name, then its ID, then a fixed suffix. For example,
            // a user object of type Agent with ID 42 yields Agent42UserResourcePermissions. The
            // key at the Add call below must be built identically, or every request would miss.
            var o = Renridor.ServiceDesk.Infrastructure.Web.CacheHelper.Get(String.Format("{0}{1}{2}", identityContext.AuthenticatedUser.GetType().Name, identityContext.AuthenticatedUser.ID, "UserResourcePermissions"), Renridor.ServiceDesk.Infrastructure.Web.CacheHelper.KeyType.Cache3);

            // A missing entry, or a stored null, triggers a full rebuild.
            if (o == null)
            {
                // A fresh instance does the work, so the instance this method was called on stays
                // unpopulated. Only the JSON string leaves the method.
                var urp = new UserResourcePermissions();
                // Serializes the whole populated instance: the three permission arrays,
                // NewResourceCreators and the simple properties.
                var s = Renridor.ServiceDesk.Infrastructure.Core.Json.JsonConvert.SerializeObject(urp.GetUserResourcePermissions());
                // The string, not the object, is stored under the Cache3 key type, so later hits
                // return identical text without serializing again.
                Renridor.ServiceDesk.Infrastructure.Web.CacheHelper.Add(String.Format("{0}{1}{2}", identityContext.AuthenticatedUser.GetType().Name, identityContext.AuthenticatedUser.ID, "UserResourcePermissions"), Renridor.ServiceDesk.Infrastructure.Web.CacheHelper.KeyType.Cache3, s);
                return (s);
            }

            // The as operator yields null if something other than a string is stored under this
            // key.
            return (o as string);
        }


        /// <summary>
        /// Fills this instance from the user's permission dictionary and returns it. Brace-free
        /// keys go to ResorucePermissions or UserDefineResorucePermissions. Keys containing '{' go
        /// to ResoruceTemplatePermissions. NewResourceCreators is filled as well. Each array is
        /// replaced, so calling this twice on one instance does not append.
        /// </summary>
        public UserResourcePermissions GetUserResourcePermissions()
        {
            // Collected in dictionary enumeration order, then turned into ResorucePermissions.
            List<PermissionItem> rp = new List<PermissionItem>();
            // Collected for template keys, then turned into ResoruceTemplatePermissions.
            List<PermissionItem> rtp = new List<PermissionItem>();
            // Collected for unknown keys without a matching definition, then turned into
            // UserDefineResorucePermissions.
            List<PermissionItem> udp = new List<PermissionItem>();            
            Renridor.ServiceDesk.HelpDesk.IdentityContext identityContext = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<Renridor.ServiceDesk.HelpDesk.IdentityContext>();

            Renridor.ServiceDesk.Infrastructure.Domain.IEntityFactory entityFactory = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<Renridor.ServiceDesk.Infrastructure.Domain.IEntityFactory>();
            // Keys are URI strings that may begin with '/', which is trimmed below. Each value
            // supplies the Resource compared against definitions and the Get flag copied onto each
            // item.
            Dictionary<string, Renridor.ServiceDesk.HelpDesk.Permission> permissions = Renridor.ServiceDesk.HelpDesk.Authorization.AuthorizationService.ExtractAllPermissionsForUser(identityContext.AuthenticatedUser, entityFactory);

            Renridor.ServiceDesk.WebUserInterface.Instancing.InstanceIdentificationProvider instanceIdentificationProvider = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<Renridor.ServiceDesk.WebUserInterface.Instancing.InstanceIdentificationProvider>();
            // TrimEnd removes every trailing slash, not just one.
            this.VirtualUrl = instanceIdentificationProvider.FullUrl.TrimEnd(new char[] { '/' });
            // Requires AuthenticatedUser to be non-null. Unlike GetCachedUserResourcePermissions,
            // this method has no guard and would throw NullReferenceException.
            this.MyID = identityContext.AuthenticatedUser.ID.ToString();
            foreach (var item in permissions)
            {
                // A '{' marks a key containing a placeholder such as {MyID}. Such keys skip the
                // label table and go to the template list.
                var needsEvaluation = item.Key.ToString().Contains('{');
                if (!needsEvaluation)
                {
                    PermissionItem rp1 = new PermissionItem();
                    // Leading slashes are trimmed so the comparisons below work. For example,
                    // /incidents/deleted becomes incidents/deleted.
                    rp1.URN = item.Key.TrimStart(new char[] { '/' });
                    // The URL is built from the key with a slash prepended, independent of the
                    // trimmed URN.
                    rp1.URL = UrlHelper.GetUrl("/" + item.Key);
                    ResourceUriType = "uri";
                    // Case-insensitive exact comparisons, tested top to bottom; the first match
                    // decides the label. Before adding a URN, check that it is not already listed
                    // higher up, because a later identical branch never runs.
                    if (string.Compare("incidents", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Incidents.ToString(); }
                    else if (string.Compare("incidentcontacts", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.IncidentContacts.ToString(); }
                    else if (string.Compare("incidentcontacts/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.IncidentContactsDeleted.ToString(); }
                    else if (string.Compare("incidents/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.IncidentsDeleted.ToString(); }
                    else if (string.Compare("workorders", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Workorders.ToString(); }
                    else if (string.Compare("workorders/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.WorkordersDeleted.ToString(); }
                    else if (string.Compare("workordertemplates", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.WorkorderTemplates.ToString(); }
                    else if (string.Compare("workordertemplates/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.WorkorderTemplatesDeleted.ToString(); }
                    else if (string.Compare("workorderhistories", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.WorkorderHistories.ToString(); }
                    else if (string.Compare("workorderhistories/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.WorkorderHistoriesDeleted.ToString(); }
                    else if (string.Compare("documents", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Documents.ToString(); }
                    else if (string.Compare("namespaces", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Namespaces.ToString(); }
                    else if (string.Compare("users", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Users.ToString(); }
                    else if (string.Compare("usertemplates", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.UserTemplates.ToString(); }
                    else if (string.Compare("usertemplates/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.UserTemplatesDeleted.ToString(); }
                    else if (string.Compare("usertemplate", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.UserTemplate.ToString(); }
                    else if (string.Compare("contacts", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Contacts.ToString(); }
                    else if (string.Compare("accounts", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Accounts.ToString(); }
                    else if (string.Compare("accounttemplates", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.AccountTemplates.ToString(); }
                    else if (string.Compare("accounts/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.AccountsDeleted.ToString(); }
                    else if (string.Compare("teams", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Teams.ToString(); }
                    else if (string.Compare("workorders", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.WorkOrders.ToString(); }
                    else if (string.Compare("filters", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Filters.ToString(); }
                    else if (string.Compare("roles", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Roles.ToString(); }
                    else if (string.Compare("incidenttemplates", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.IncidentTemplates.ToString(); }
                    else if (string.Compare("admin", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Admin.ToString(); }
                    else if (string.Compare("services", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Services.ToString(); }
                    else if (string.Compare("servicelevels", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.ServiceLevels.ToString(); }
                    else if (string.Compare("servicelevelagreements", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.ServiceLevelAgreements.ToString(); }
                    else if (string.Compare("origins", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Origins.ToString(); }
                    else if (string.Compare("categories", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Categories.ToString(); }
                    else if (string.Compare("closureclassifications", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.ClosureClassifications.ToString(); }
                    else if (string.Compare("activedirectoryimportschemas", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.ActiveDirectoryImportSchemas.ToString(); }
                    else if (string.Compare("emailaccounts", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.EmailAccounts.ToString(); }
                    else if (string.Compare("languages", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Languages.ToString(); }
                    else if (string.Compare("languages/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.DeletedLanguages.ToString(); }
                    else if (string.Compare("logs", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Logs.ToString(); }
                    else if (string.Compare("settings", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Settings.ToString(); }
                    else if (string.Compare("emails", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Emails.ToString(); }
                    else if (string.Compare("emails/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.EmailsDeleted.ToString(); }
                    else if (string.Compare("scheduler", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Scheduler.ToString(); }
                    else if (string.Compare("tags", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Tags.ToString(); }
                    else if (string.Compare("reports", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Reports.ToString(); }
                    else if (string.Compare("reportedit", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.ReportEdit.ToString(); }
                    else if (string.Compare("reportedits", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.ReportEdits.ToString(); }
                    else if (string.Compare("reportedits/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.ReportEditsDeleted.ToString(); }
                    else if (string.Compare("actionlog", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.Actionlog.ToString(); }
                    else if (string.Compare("emailtemplates", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.EmailTemplates.ToString(); }
                    else if (string.Compare("emailnotifications", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.EmailNotifications.ToString(); }
                    else if (string.Compare("filter", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.View.ToString(); }
                    else if (string.Compare("teamtemplates", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.TeamTemplates.ToString(); }
                    else if (string.Compare("documenttemplates", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.DocumentTemplates.ToString(); }
                    else if (string.Compare("teams/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.TeamsDeleted.ToString(); }
                    else if (string.Compare("teamtemplates/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.TeamTemplatesDeleted.ToString(); }
                    else if (string.Compare("documenttemplates/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.DocumentTemplatesDeleted.ToString(); }
                    else if (string.Compare("documents/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.DocumentsDeleted.ToString(); }
                    else if (string.Compare("namespaces/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.NamespacesDeleted.ToString(); }
                    else if (string.Compare("documentedit", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.DocumentEdit.ToString(); }
                    else if (string.Compare("accounttemplates/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.AccountTemplatesDeleted.ToString(); }
                    else if (string.Compare("documenttemplates", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.DocumentsTemplates.ToString(); }
                    else if (string.Compare("documenttemplates/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.DeletedDocumentsTemplates.ToString(); }
                    else if (string.Compare("contacttemplates", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.ContactTemplates.ToString(); }
                    else if (string.Compare("contacts/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.ContactsDeleted.ToString(); }
                    else if (string.Compare("contacttemplates/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.ContactTemplatesDeleted.ToString(); }
                    else if (string.Compare("users/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.UsersDeleted.ToString(); }
                    else if (string.Compare("incidenttemplates/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.IncidentTemplatesDeleted.ToString(); }
                    else if (string.Compare("incidenthistories/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.IncidentHistoriesDeleted.ToString(); }
                    else if (string.Compare("users/deleted", rp1.URN, true) == 0) { rp1.Label = UserCurrentResourceLabels.UsersDeleted.ToString(); }

                    else
                    {
                        // Unknown URN. The item goes to the regular list if some resource
                        // definition's Template equals this permission's Resource, and to the
                        // user-defined list otherwise.
                        var r1 = item.Value;
                        // Becomes true once a matching definition is found, despite its name.
                        var r1fail = false;

                        foreach (Type t in _resourceDefinitions)
                        {
                            var rda = t.GetAttributeOrNull<ResourceDefinitionAttribute>();
                            // Comparison ignores case, so a Template of Incidents matches a
                            // Resource of incidents.
                            if (string.Compare(rda.Template, r1.Resource, true) == 0)
                            {
                                r1fail = true;
                                // The first match settles the question, so the remaining
                                // definitions are not scanned.
                                break;
                            }
                        }
                        
                        // No definition matched, so the item is user-defined. It gets its GET here
                        // and goes to udp. The continue skips the shared GET assignment and
                        // rp.Add, so the item never appears in both lists.
                        if(!r1fail)
                        {
                            rp1.Label = rp1.URN + " - TODO1";
                            rp1.GET = item.Value.Get;
                            udp.Add(rp1);
                            continue;
                        }
                        else
                        {
                            // Matched a definition, so it gets a label built from its URN and
                            // falls through to be added to rp.
                            rp1.Label = rp1.URN + " - TODO2";
                        }
                    }
                    // Reached by every labelled URN and by unknown URNs that matched a definition.
                    rp1.GET = item.Value.Get;
                    rp.Add(rp1);
                }
                else
                {
                    // Template keys follow the same URN and URL steps as plain keys.
                    PermissionItem rtp1 = new PermissionItem();
                    rtp1.URN = item.Key.TrimStart(new char[] { '/' });
                    rtp1.URL = UrlHelper.GetUrl("/" + item.Key);
                    // Same first-match-wins lookup for template keys, compared with placeholders
                    // literal. Unmatched keys still go to rtp, with a label built from their URN.
                    if (string.Compare("incidents/team/{TeamID}", rtp1.URN, true) == 0) { rtp1.Label = UserCurrentResourceLabels.IncidentsTeamTemplate.ToString(); }
                    else if (string.Compare("home/iperson/{MyID}", rtp1.URN, true) == 0) { rtp1.Label = UserCurrentResourceLabels.Home.ToString(); }
                    else if (string.Compare("filters/iperson/{MyID}", rtp1.URN, true) == 0) { rtp1.Label = UserCurrentResourceLabels.MyFilters.ToString(); }
                    else if (string.Compare("incidents/account/{AccountID}", rtp1.URN, true) == 0) { rtp1.Label = UserCurrentResourceLabels.AccountIncidents.ToString(); }
                    else if (string.Compare("incidentcontacts/account/{AccountID}", rtp1.URN, true) == 0) { rtp1.Label = UserCurrentResourceLabels.AccountIncidentContacts.ToString(); }
                    else if (string.Compare("incidents/account/{AccountID}/deleted", rtp1.URN, true) == 0) { rtp1.Label = UserCurrentResourceLabels.DeletedAccountIncidents.ToString(); }
                    else if (string.Compare("incidentcontacts/account/{AccountID}/deleted", rtp1.URN, true) == 0) { rtp1.Label = UserCurrentResourceLabels.DeletedAccountIncidentContacts.ToString(); }
                    else { rtp1.Label = rtp1.URN + " - TODO3"; }
                    // Every template key is added, whether or not its label was known.
                    rtp1.GET = item.Value.Get;
                    rtp.Add(rtp1);
                }


            }


            // Fills NewResourceCreators. It does not read rp, rtp or udp, so its place before the
            // array assignments is not dictated by data flow.
            CreateNewResourceCreators();


            // Arrays replace any earlier contents of the properties.
            ResorucePermissions = rp.ToArray();
            ResoruceTemplatePermissions = rtp.ToArray();
            UserDefineResorucePermissions = udp.ToArray();


            // Returning this lets GetCachedUserResourcePermissions serialize the populated
            // instance directly.
            return this;
        }


        #endregion

        #region private Methods

        /// <summary>
        /// Builds NewResourceCreators in four stages. First come fixed kinds gated by authorization
        /// checks. Next come an unconditional admin entry and generic placeholder entries. Then
        /// come document folder/template pairs. Last come concrete incident, workorder, user,
        /// contact, team and account templates. Entries are in that order, and deleted documents
        /// and templates are skipped.
        /// </summary>
        private void CreateNewResourceCreators()
        {
            // Typed as PermissionItemExt, so the final array is a PermissionItemExt array viewed
            // as PermissionItem[].
            List<PermissionItemExt> rp = new List<PermissionItemExt>();

            // Each fixed kind is offered only when the authorization check on its bare name
            // returns true. The order of these blocks is the order of entries in the result.
            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("incidenttemplate"))
            {
                rp.Add(new PermissionItemExt("incidenttemplate", UserCurrentResourceLabels.IncidentTemplate.ToString()));
            }

            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("workordertemplate"))
            {
                rp.Add(new PermissionItemExt("workordertemplate", UserCurrentResourceLabels.WorkorderTemplate.ToString()));
            }

            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("contacttemplate"))
            {
                rp.Add(new PermissionItemExt("contacttemplate", UserCurrentResourceLabels.ContactTemplate.ToString()));
            }

            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("usertemplate"))
            {
                rp.Add(new PermissionItemExt("usertemplate", UserCurrentResourceLabels.UserTemplate.ToString()));
            }

            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("teamtemplate"))
            {
                rp.Add(new PermissionItemExt("teamtemplate", UserCurrentResourceLabels.TeamTemplate.ToString()));
            }
            
            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("accounttemplate"))
            {
                rp.Add(new PermissionItemExt("accounttemplate", UserCurrentResourceLabels.AccountTemplate.ToString()));
            }
            
            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("emailaccount"))
            {
                rp.Add(new PermissionItemExt("emailaccount", UserCurrentResourceLabels.EmailAccount.ToString()));
            }
            
            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("role"))
            {
                rp.Add(new PermissionItemExt("role", UserCurrentResourceLabels.Role.ToString()));
            }
            
            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("service"))
            {
                rp.Add(new PermissionItemExt("service", UserCurrentResourceLabels.Service.ToString()));
            }
            
            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("servicelevel"))
            {
                rp.Add(new PermissionItemExt("servicelevel", UserCurrentResourceLabels.ServiceLevel.ToString()));
            }

            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("servicelevelagreement"))
            {
                rp.Add(new PermissionItemExt("servicelevelagreement", UserCurrentResourceLabels.ServiceLevelAgreement.ToString()));
            }
            
            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("reportedit"))
            {
                rp.Add(new PermissionItemExt("reportedit", UserCurrentResourceLabels.Report.ToString()));
            }
            
            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("namespace"))
            {
                rp.Add(new PermissionItemExt("namespace", UserCurrentResourceLabels.Namespace.ToString()));
            }
            
            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("language"))
            {
                rp.Add(new PermissionItemExt("language", UserCurrentResourceLabels.Language.ToString()));
            }
             
            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("emailnotification"))
            {
                rp.Add(new PermissionItemExt("emailnotification", UserCurrentResourceLabels.EmailNotification.ToString()));
            }
            
            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("closureclassification"))
            {
                rp.Add(new PermissionItemExt("closureclassification", UserCurrentResourceLabels.ClosureClassification.ToString()));
            }
            
            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("origin"))
            {
                rp.Add(new PermissionItemExt("origin", UserCurrentResourceLabels.Origin.ToString()));
            }
            
            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("emailtemplate"))
            {
                rp.Add(new PermissionItemExt("emailtemplate", UserCurrentResourceLabels.EmailTemplate.ToString()));
            }
            
            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("category"))
            {
                rp.Add(new PermissionItemExt("category", UserCurrentResourceLabels.Category.ToString()));
            }
            
            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("activedirectoryimportschema"))
            {
                rp.Add(new PermissionItemExt("activedirectoryimportschema", UserCurrentResourceLabels.ActiveDirectoryimportSchema.ToString()));
            }
            // Always added, with no authorization check. This is the only call here that passes a
            // third, empty argument.
            rp.Add(new PermissionItemExt("admin", UserCurrentResourceLabels.AdminItems.ToString(), String.Empty));

            // Generic placeholder entries, one per item kind, are always added ahead of the
            // concrete per-template entries.
            rp.Add(new PermissionItemExt("incident/template/{ID}", UserCurrentResourceLabels.Incident.ToString()));
            rp.Add(new PermissionItemExt("incidentcontact/template/{ID}", UserCurrentResourceLabels.IncidentContact.ToString()));
            rp.Add(new PermissionItemExt("workorder/template/{ID}", UserCurrentResourceLabels.Workorder.ToString()));
            rp.Add(new PermissionItemExt("user/template/{ID}", UserCurrentResourceLabels.User.ToString()));
            rp.Add(new PermissionItemExt("contact/template/{ID}", UserCurrentResourceLabels.Contact.ToString()));
            rp.Add(new PermissionItemExt("team/template/{ID}", UserCurrentResourceLabels.Team.ToString()));
            rp.Add(new PermissionItemExt("account/template/{ID}", UserCurrentResourceLabels.Account.ToString()));
            rp.Add(new PermissionItemExt("documentedit/namespace/{NamespaceID}/template/{TemplateID}", UserCurrentResourceLabels.Document.ToString()));
            var dr = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<HelpDesk.Documents.DocumentRepository>();
            var dtr = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<HelpDesk.Documents.DocumentTemplateRepository>();

            // Nested loop: every non-deleted folder document is paired with every non-deleted
            // document template. F folders and T templates mean F×T authorization checks; for
            // example, 5 folders and 4 templates give 20 checks, and dtr.GetAll runs once per
            // folder.
            foreach (Renridor.ServiceDesk.HelpDesk.Documents.Document d in dr.GetAll())
            {
                if (!d.Deleted)
                {
                    // Only Folder documents act as namespaces here, and other document types are
                    // ignored.
                    if (d.Data.DocumentType == HelpDesk.Documents.DocumentType.Folder)
                    {
                        foreach (var dt in dtr.GetAll())
                        {
                            if (!dt.Deleted)
                            {
                                // The check uses a leading slash while the stored URI below does
                                // not, the same pattern as the template loops that follow.
                                var ff1 = AuthorisationHelper.GetPostAndGetAuthorizationOnUri("/documentedit/namespace/" + d.ID + "/template/" + dt.ID);
                                if (ff1)
                                {
                                    // For example, folder ID 7 named Manuals with template ID 3
                                    // named Guide gives documentedit/namespace/7/template/3,
                                    // labelled Manuals - Guide.
                                    rp.Add(new PermissionItemExt("documentedit/namespace/" + d.ID + "/template/" + dt.ID, d.Name + " - " + dt.Name));
                                }
                            }
                        }
                    }
                }
            }

            {
                var incidentTemplateRep = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<HelpDesk.IncidentTemplateRepository>();
                foreach (var incidentTemplate in incidentTemplateRep.GetAll())
                {
                    if (!incidentTemplate.Deleted)
                    {
                        // One incident template can yield two entries, one under incident/template
                        // and one under incidentcontact/template. The two are checked
                        // independently and share the template's name as label.
                        if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("/incident/template/" + incidentTemplate.ID))
                        {
                            rp.Add(new PermissionItemExt("incident/template/" + incidentTemplate.ID, (incidentTemplate.Name)));
                        }
                        if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("/incidentcontact/template/" + incidentTemplate.ID))
                        {
                            rp.Add(new PermissionItemExt("incidentcontact/template/" + incidentTemplate.ID, (incidentTemplate.Name)));
                        }
                    }
                }
            }
            {
                var workorderTemplateRep = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<HelpDesk.WorkOrderTemplateRepository>();
                foreach (var workorderTemplate in workorderTemplateRep.GetAll())
                {
                    if (!workorderTemplate.Deleted)
                    {
                        // Each non-deleted workorder template becomes an entry when its URI passes
                        // the check. The template name is the label.
                        if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("/workorder/template/" + workorderTemplate.ID))
                        {
                            rp.Add(new PermissionItemExt("workorder/template/" + workorderTemplate.ID, (workorderTemplate.Name)));
                        }
                    }
                }
            }
            {
                var userTemplateRep = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<HelpDesk.UserTemplateRepository>();
                foreach (var userTemplate in userTemplateRep.GetAll())
                {
                    if (!userTemplate.Deleted)
                    {
                        // Same pattern for user templates, keyed by template ID.
                        if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("/user/template/" + userTemplate.ID))
                        {
                            rp.Add(new PermissionItemExt("user/template/" + userTemplate.ID, (userTemplate.Name)));
                        }
                    }
                }
            }
            {
                var contactTemplateRep = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<HelpDesk.ContactTemplateRepository>();
                foreach (var contactTemplate in contactTemplateRep.GetAll())
                {
                    // Deleted is tested first, so the short-circuit && never queries authorization
                    // for a deleted template.
                    if (!contactTemplate.Deleted && AuthorisationHelper.GetPostAndGetAuthorizationOnUri("/contact/template/" + contactTemplate.ID))
                    {
                        rp.Add(new PermissionItemExt("contact/template/" + contactTemplate.ID, (contactTemplate.Name)));
                    }
                }
            }
            {
                // One repository serves both team and account templates, separated by
                // BusinessUnitType below.
                var businessUnitTemplateDAL = Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC.Container.Resolve<HelpDesk.BusinessUnitTemplateRepository>();
                foreach (var busUnitTemplate in businessUnitTemplateDAL.GetAll())
                {
                    if (!busUnitTemplate.Deleted)
                    {
                        // Team-type templates map to team/template URIs and Account-type to
                        // account/template URIs. A template of any other BusinessUnitType adds
                        // nothing.
                        if (HelpDesk.BusinessUnitType.Team == busUnitTemplate.BusinessUnitType)
                        {
                            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("/team/template/" + busUnitTemplate.ID))
                            {
                                rp.Add(new PermissionItemExt("team/template/" + busUnitTemplate.ID, busUnitTemplate.Name));
                            }
                        }
                        else if (HelpDesk.BusinessUnitType.Account == busUnitTemplate.BusinessUnitType)
                        {
                            if (AuthorisationHelper.GetPostAndGetAuthorizationOnUri("/account/template/" + busUnitTemplate.ID))
                            {
                                rp.Add(new PermissionItemExt("account/template/" + busUnitTemplate.ID, busUnitTemplate.Name));
                            }
                        }
                    }

                }
            }

            // Assigned only after every loop finishes. An exception from any repository or check
            // leaves NewResourceCreators at its previous value.
            NewResourceCreators = rp.ToArray();

        }

        #endregion

        #region Private Varibles

        /// <summary>
        /// Backing fields for the simple properties. Only _resourceUriType, _virtualUrl and _myID
        /// are written by the methods here, through their properties.
        /// </summary>
        private string _userName;
        private string _firstName;
        private string _lastName;
        private string _userURL;
        private string _resourceUriType;
        private string _virtualUrl;
        private string _myID;

        /// <summary>
        /// Backing fields for the three permission arrays, replaced as a whole at the end of
        /// GetUserResourcePermissions.
        /// </summary>
        private PermissionItem[] _resorucePermissions;
        private PermissionItem[] _resoruceTemplatePermissions;
        private PermissionItem[] _userDefineResorucePermissions;

        #endregion
    }
}
