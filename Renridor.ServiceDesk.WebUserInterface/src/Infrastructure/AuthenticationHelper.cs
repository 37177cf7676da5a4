/*
 * Manages a web user's login state by pairing the identity context with an encrypted
 * forms-authentication ticket kept in a cookie. The login methods drop any current identity, call
 * the identity context's Login and, on success, store the returned token as the ticket's user
 * data. On later requests AuthenticateOrUseAnonymous reverses this: it decrypts the cookie and
 * re-authenticates with that token, and falls back to the anonymous user. Identity changes run
 * inside a unit-of-work transaction that is committed whatever the result. The cookie name
 * includes the instance's full URL, so each instance reads and writes its own cookie.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Authorization;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Environment;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.WebUserInterface.Instancing;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    public class AuthenticationHelper
    {
        private const string AuthenticationCookieNamePrefix = "PHD_AUTH_TICKET";

        public static void Logout()
        {
            var identityContext = IoC.Container.Resolve<IdentityContext>();
            // Restores the identity from the request cookie first, without redirecting, so that
            // IsAuthenticated below reflects that cookie.
            AuthenticateOrUseAnonymousInTrasnaction(identityContext, HttpContext.Current.Request, HttpContext.Current.Response, false);

            if (identityContext.IsAuthenticated)
            {
                // The logout runs in a second transaction, separate from the one the restore call
                // above opens and commits.
                var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                using (var tx = unitOfWork.BeginTransaction())
                {
                    identityContext.Logout();
                    tx.Commit();
                }
                // Blanking the cookie makes the next request's AuthenticateOrUseAnonymous find an
                // empty value and use the anonymous user.
                InvalidateAuthenticationCookie(HttpContext.Current.Response);
            }

        }

        /// <summary>
        /// Logs in with credentials inside one transaction and returns the login result; the
        /// transaction is committed on failure as well as success.
        /// </summary>
        public static AuthenticationResult Authenticate(string username, string password, bool ntlmAuthenticated)
        {
            var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            using (var tx = unitOfWork.BeginTransaction())
            {
                var identityContext = IoC.Container.Resolve<IdentityContext>();
                // Any identity already on the context is logged out and its cookie blanked before
                // the new login, so a failed attempt does not keep the previous user's cookie.
                if (identityContext.IsAuthenticated)
                {
                    identityContext.Logout();
                    InvalidateAuthenticationCookie(HttpContext.Current.Response);
                }
                string authenticationToken;

                // With NTLM the password text is not used and the Password is built from the flag
                // alone.
                Password pwd = ntlmAuthenticated ?
                    new Password(ntlmAuthenticated) :
                    new Password(password);

                AuthenticationResult result = identityContext.Login(username, pwd, out authenticationToken);
                // Only a successful login writes the cookie; the username comes from the
                // authenticated user rather than the argument, and the token returned by Login
                // becomes the ticket's user data.
                if (result == AuthenticationResult.Success)
                    StoreAuthenticationCookie(HttpContext.Current.Response, identityContext.AuthenticatedUser.Username, authenticationToken);

                tx.Commit();
                Logger.Debug(typeof(AuthenticationHelper), "Person has tried to authenticate via username and password credentials, result: [{0}]", result.ToString());
                return result;
            }
        }
        /// <summary>
        /// Logs in with an existing token using the same steps as the credential overload: drop any
        /// current identity, log in, store the cookie on success, commit.
        /// </summary>
        public static AuthenticationResult Authenticate(string token)
        {
            var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            using (var tx = unitOfWork.BeginTransaction())
            {
                var identityContext = IoC.Container.Resolve<IdentityContext>();
                if (identityContext.IsAuthenticated)
                {
                    identityContext.Logout();
                    InvalidateAuthenticationCookie(HttpContext.Current.Response);
                }
                string notUsedAuthenticationToken;
                // The token returned by Login here is what StoreAuthenticationCookie writes into
                // the ticket on success.
                AuthenticationResult result = identityContext.Login(token, out notUsedAuthenticationToken);
                if (result == AuthenticationResult.Success)
                    StoreAuthenticationCookie(HttpContext.Current.Response, identityContext.AuthenticatedUser.Username, notUsedAuthenticationToken);

                tx.Commit();
                Logger.Debug(typeof(AuthenticationHelper), "Person has tried to authenticate via token, result: [{0}]", result.ToString());
                return result;
            }
        }

        /// <summary>
        /// Runs AuthenticateOrUseAnonymous in its own committed transaction and discards its out
        /// flag, passing redirectIfNotAuthenticated through unchanged.
        /// </summary>
        public static void AuthenticateOrUseAnonymousInTrasnaction(
            IdentityContext identityContext,
            HttpRequest request,
            HttpResponse response,
            bool redirectIfNotAuthenticated)
        {
            var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            bool authenticationIsNotValid;
            using (var tx = unitOfWork.BeginTransaction())
            {
                AuthenticateOrUseAnonymous(
                    identityContext,
                    request,
                    response,
                    redirectIfNotAuthenticated,
                    out authenticationIsNotValid);
                tx.Commit();
            }
        }
        /// <summary>
        /// Leaves the identity context holding either the user restored from the cookie or the
        /// anonymous user.
        /// </summary>
        public static void AuthenticateOrUseAnonymous(
            IdentityContext identityContext, 
            HttpRequest request, 
            HttpResponse response, 
            bool redirectIfNotAuthenticated,
            out bool authenticationNoLongerValid)
        {
            // The flag becomes true only when no usable cookie exists; a cookie that fails to
            // decrypt or authenticate still falls back to anonymous but leaves it false.
            authenticationNoLongerValid = false;
            if (identityContext.IsAuthenticated)
            {
                // A context that is already authenticated is left as it is, so a second call in
                // the same request does nothing.
                return;
            }
            var authenticationCookie = request.Cookies[GetAuthenticationCookieName()];
            // The MAGIC_COOKIE fallback applies only when the instance cookie is absent; a present
            // but blanked instance cookie does not trigger it.
            if (authenticationCookie == null)
            {
                authenticationCookie = request.Cookies["MAGIC_COOKIE"];
            }

            if (authenticationCookie != null && authenticationCookie.Value != string.Empty)
            {
                try
                {
                    // The ticket's user data carries the token written by
                    // StoreAuthenticationCookie; any exception from decrypting or authenticating
                    // is caught below.
                    var authencitcationTicket = FormsAuthentication.Decrypt(authenticationCookie.Value);
                    var authenticationResult = identityContext.Authenticate(authencitcationTicket.UserData);
                    if (authenticationResult != AuthenticationWithExistingTokenResult.Success)
                    {
                        identityContext.AuthenticateAsAnonymousUser();                        
                    }
                }
                catch (Exception exc)
                {
                    Logger.Warn(typeof(AuthenticationHelper), exc, "Exception while authenticating Person, using Anonymous Contact instead.");
                    identityContext.AuthenticateAsAnonymousUser();

                }
            }
            else
            {
                // Reached for a missing cookie or one blanked by InvalidateAuthenticationCookie.
                identityContext.AuthenticateAsAnonymousUser();
                authenticationNoLongerValid = true;
            }
        }

        public static void StoreAuthenticationCookie(HttpResponse response, string username, string authenticationToken)
        {
            Logger.Debug(typeof(AuthenticationHelper), "Storing authentication cookie for person: [{0}]", username);
            // The issue time comes from the date-time provider and the expiry is 14 days ahead;
            // the last argument puts the login token into the ticket's user data.
            var authenticationTicket = new FormsAuthenticationTicket(
                1, // version
                username,
                IoC.Container.Resolve<IDateTimeProvider>().CurrentTime,
                DateTime.Now.AddDays(14),
                false,
                authenticationToken);

            // Encrypt uses the application's forms-authentication keys, the same ones Decrypt in
            // AuthenticateOrUseAnonymous relies on.
            var encryptedAuthenticationTicket = FormsAuthentication.Encrypt(authenticationTicket);
            var authenticationCookie = new HttpCookie(GetAuthenticationCookieName(), encryptedAuthenticationTicket);
            // Setting Expires makes the browser keep the cookie across browser sessions for the
            // same 14 days.
            authenticationCookie.Expires = DateTime.Now.AddDays(14);
            response.Cookies.Add(authenticationCookie);
        }

        public static void InvalidateAuthenticationCookie(HttpResponse response)
        {
            Logger.Debug(typeof(AuthenticationHelper), "Invalidating authentication cookie for current request (person).");
            // No Expires is set, so the cookie keeps its name with an empty value;
            // AuthenticateOrUseAnonymous treats that empty value as not logged in.
            response.Cookies.Add(new HttpCookie(GetAuthenticationCookieName(), String.Empty));
        }

        private static string GetAuthenticationCookieName()
        {
            var instanceIdentificationProvider = IoC.Container.Resolve<InstanceIdentificationProvider>();
            return AuthenticationCookieNamePrefix + instanceIdentificationProvider.FullUrl;
        }
    }
}
