using System;
using Renridor.ServiceDesk.HelpDesk.Authorization;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// Who the current request acts for: a user signed in with user name and password or with a
    /// token, the system user, or the anonymous contact.
    /// </summary>
    [Component(Scope = ObjectScope.Request)]
    public class IdentityContext
    {
        private readonly UserRepository _userRepository;

        public IdentityContext(UserRepository userRepository)
        {
            _userRepository = userRepository;
        }

        public User AuthenticatedUser { get; private set; }

        /// <summary>
        /// True when the request was signed in by posting a token; such a request may only read.
        /// </summary>
        public bool IsTokenAuthenticated { get; private set; }

        public bool IsAuthenticated
        {
            get { return AuthenticatedUser != null && !AuthenticatedUser.IsAnonymousUser; }
        }

        /// <summary>
        /// Signs in with user name and password; the token given back identifies the session
        /// until logout.
        /// </summary>
        public AuthenticationResult Login(string username, Password password, out string authenticationToken)
        {
            authenticationToken = null;
            User user = string.IsNullOrEmpty(username) ? null : _userRepository.GetByUsername(username);
            if (user == null || user.IsSystemUser || user.IsAnonymousUser)
                return AuthenticationResult.FailedNotExisting;
            if (!password.Matches(user.Password))
                return AuthenticationResult.FailedWrongPassword;
            authenticationToken = SignIn(user, false);
            return AuthenticationResult.Success;
        }

        /// <summary>
        /// Signs in with a user's token (as reports and plug-ins post it).
        /// </summary>
        public AuthenticationResult Login(string token, out string authenticationToken)
        {
            authenticationToken = null;
            User user = FindByToken(token);
            if (user == null)
                return AuthenticationResult.FailedNotExisting;
            authenticationToken = SignIn(user, true);
            return AuthenticationResult.Success;
        }

        /// <summary>
        /// Takes up the session whose token the authentication cookie holds.
        /// </summary>
        public AuthenticationWithExistingTokenResult Authenticate(string token)
        {
            User user = FindByToken(token);
            if (user == null)
                return AuthenticationWithExistingTokenResult.FailedNotExisting;
            AuthenticatedUser = user;
            IsTokenAuthenticated = false;
            return AuthenticationWithExistingTokenResult.Success;
        }

        public void AuthenticateAsAnonymousUser()
        {
            AuthenticatedUser = _userRepository.GetByType("AnonymousUser");
            IsTokenAuthenticated = false;
        }

        public void AuthenticateAsSystemUser()
        {
            AuthenticatedUser = _userRepository.GetByType("SystemUser");
            IsTokenAuthenticated = false;
        }

        /// <summary>
        /// Ends the session: the user's token is dropped, so no cookie holding it signs in again.
        /// </summary>
        public void Logout()
        {
            if (AuthenticatedUser != null)
            {
                AuthenticatedUser.AuthenticationToken = Guid.Empty;
                _userRepository.DataRepository.Add(AuthenticatedUser);
            }
            AuthenticatedUser = null;
            IsTokenAuthenticated = false;
        }

        private string SignIn(User user, bool byToken)
        {
            if (user.AuthenticationToken == Guid.Empty)
            {
                user.AuthenticationToken = Guid.NewGuid();
                _userRepository.DataRepository.Add(user);
            }
            AuthenticatedUser = user;
            IsTokenAuthenticated = byToken;
            return user.AuthenticationToken.ToString("N");
        }

        private User FindByToken(string token)
        {
            Guid guid;
            if (!Guid.TryParse(token, out guid) || guid == Guid.Empty)
                return null;
            return _userRepository.GetByAuthenticationToken(guid);
        }
    }
}
