/*
 * Exposes the current request's authenticated user through IAuthenticatedUserInfo. The user is
 * read once from IdentityContext when this per-request object is built, and each property then
 * reads that stored user.
 */
using System;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    [Component(Scope = ObjectScope.PerRequest)]
    public class AuthenticatedUserInfo : IAuthenticatedUserInfo
    {
        private readonly User _appUser;


        public AuthenticatedUserInfo()
        {
            // If AuthenticatedUser is null, construction still succeeds, but any property access
            // then throws.
            _appUser = IoC.Container.Resolve<IdentityContext>().AuthenticatedUser;
        }


        public String Name
        {
            get { return _appUser.Name; }
        }

        public String FirstName
        {
            get { return _appUser.Data.FirstName; }
        }

        public String LastName
        {
            get { return _appUser.Data.LastName; }
        }

        public String Username
        {
            get { return _appUser.Username; }
        }

        public String Password
        {
            get { return _appUser.Password.ToString(); }
        }


        public Int64 ID
        {
            get { return _appUser.ID; }
        }

        public String Email
        {
            get { return _appUser.Data.Email; }
        }
    }
}
