/*
 * Defines the authentication result enums and their labels, and a per-request service that merges
 * the permissions of a user's roles into one table keyed by resource. CurrentPermissions builds
 * that table lazily for the authenticated user and rebuilds it when the user changes. IsAuthorized
 * turns a full URL into an instance-relative path and looks it up to answer for an HTTP verb.
 * IsUriMatchToUriTemplate separately tests a concrete URI against a template by turning the
 * template into a regular expression.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.Infrastructure.Net;

namespace Renridor.ServiceDesk.HelpDesk.Authorization
{
    public enum AuthenticationResult
    {
        Success,
        /// <summary>
        /// Succeeded has the same value as Success, so both names compare equal.
        /// </summary>
        Succeeded = Success,
        FailedNotExisting,
        FailedWrongPassword
    }

    public enum AuthenticationWithExistingTokenResult
    {
        Success,
        FailedNotExisting
    }

    public class AuthenticationLabels : LanguageLabelsContainer
    {
        public static readonly ILabel Success = Label("You are logged in.").WithGuid("{F88D473E-4D1D-424A-99D7-DE25EDD95FDF}");
        public static readonly ILabel FailedNotExisting = Label("The user name is not known.").WithGuid("{4FC910C0-D237-46EE-BB0A-5E5172FA1DD5}");
        public static readonly ILabel FailedWrongPassword = Label("The password is not correct.").WithGuid("{FBF5B668-C222-41A3-BB2E-D1D471C87611}");

        public static ILabel GetLabel(AuthenticationResult result)
        {
            // Any result other than Success or FailedWrongPassword gets the not-known label.
            return result == AuthenticationResult.Success ? Success : result == AuthenticationResult.FailedWrongPassword ? FailedWrongPassword : FailedNotExisting;
        }
    }

    /// <summary>
    /// What the authenticated user may do: the permissions of the roles of the accounts and teams
    /// the user belongs to, by resource (a URI template or a concrete URI of the instance).
    /// </summary>
    [Component(Scope = ObjectScope.Request)]
    public class AuthorizationService
    {
        private readonly IdentityContext _identityContext;
        private readonly IEntityFactory _entityFactory;
        /// <summary>
        /// The cached table and, in the next field, the user it was built for.
        /// </summary>
        private Dictionary<string, Permission> _currentPermissions;
        private User _permissionsUser;

        public AuthorizationService(IdentityContext identityContext, IEntityFactory entityFactory)
        {
            _identityContext = identityContext;
            _entityFactory = entityFactory;
        }

        public Dictionary<string, Permission> CurrentPermissions
        {
            get
            {
                User user = _identityContext.AuthenticatedUser;
                // Rebuilt when nothing is cached or the authenticated user differs from the one it
                // was built for, e.g. after switching to the system user within one request; a
                // null user yields an empty table.
                if (_currentPermissions == null || _permissionsUser != user)
                {
                    _currentPermissions = ExtractAllPermissionsForUser(user, _entityFactory);
                    _permissionsUser = user;
                }
                return _currentPermissions;
            }
        }

        /// <summary>
        /// The uri is a template or a concrete URI, relative to the instance's fullUrl or under it.
        /// </summary>
        public bool IsAuthorized(string uri, string fullUrl, HttpMethod method)
        {
            // A null URI is denied.
            if (uri == null)
                return false;
            if (fullUrl != null && uri.StartsWith(fullUrl, StringComparison.OrdinalIgnoreCase))
                uri = "/" + uri.Substring(fullUrl.Length).TrimStart('/');
            Permission permission;
            // An exact, case-insensitive key lookup: no template matching happens here, and a
            // resource that no role names is denied.
            if (!CurrentPermissions.TryGetValue(uri, out permission))
                return false;
            switch (method)
            {
                case HttpMethod.Get: return permission.Get;
                case HttpMethod.Post: return permission.Post;
                case HttpMethod.Put: return permission.Put;
                // Every method other than Get, Post and Put, Delete included, uses the Delete
                // flag.
                default: return permission.Delete;
            }
        }

        /// <summary>
        /// True when the concrete uri is an instance of the template, e.g. "/incidents/team/5"
        /// of "/incidents/team/{TeamID}".
        /// </summary>
        public static bool IsUriMatchToUriTemplate(string uri, string fullUrl, string uriTemplate)
        {
            // Regex.Escape turns "{" into "\{" but leaves "}", so the pattern finds each escaped
            // placeholder and replaces it with one path segment; "/incidents/team/{TeamID}"
            // becomes "/incidents/team/[^/?]+".
            string pattern = Regex.Replace(Regex.Escape("/" + uriTemplate.TrimStart('/')), @"\\\{[^}]*}", "[^/?]+");
            // Anchored at both ends and ignoring case, with one optional trailing slash:
            // "/incidents/team/5" and "/incidents/team/5/" match, "/incidents/team/5/x" does not.
            return Regex.IsMatch("/" + uri.TrimStart('/'), "^" + pattern + "/?$", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Joins the permissions of every role of the user's live accounts and teams; a verb is
        /// allowed on a resource when any role allows it.
        /// </summary>
        public static Dictionary<string, Permission> ExtractAllPermissionsForUser(User user, IEntityFactory entityFactory)
        {
            // Keys ignore case, like the lookup in IsAuthorized; for a null user the empty table
            // denies everything.
            var permissions = new Dictionary<string, Permission>(StringComparer.OrdinalIgnoreCase);
            if (user == null)
                return permissions;
            foreach (BusinessUnit businessUnit in user.Data.BusinessUnits)
            {
                // Deleted business units and, below, deleted roles give no permissions.
                if (businessUnit.Deleted)
                    continue;
                foreach (Role role in businessUnit.Data.Roles)
                {
                    if (role.Deleted)
                        continue;
                    foreach (Permission permission in role.Permissions)
                    {
                        Permission joined;
                        if (!permissions.TryGetValue(permission.Resource, out joined))
                        {
                            // A new Permission entity is made per resource, so OR-ing into it
                            // leaves the roles' own permissions unchanged.
                            joined = entityFactory.CreateEntity<Permission>();
                            joined.Resource = permission.Resource;
                            permissions[permission.Resource] = joined;
                        }
                        // Flags are OR-ed, e.g. one role allowing Get on "/incidents" and another
                        // allowing Put gives both Get and Put.
                        joined.Get |= permission.Get;
                        joined.Post |= permission.Post;
                        joined.Put |= permission.Put;
                        joined.Delete |= permission.Delete;
                    }
                }
            }
            return permissions;
        }
    }
}
