/*
 * A User whose flags mark it as an administrator, and as neither a system user nor an anonymous
 * one; it adds no other behavior.
 */
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DataAccess;

namespace Renridor.ServiceDesk.Automation.Tagging
{
    public class AdministratorUser : User
    {
        public override bool IsSystemUser
        {
            get { return false; }
        }

        public override bool IsAnonymousUser
        {
            get { return false; }
        }

        public override bool IsAdministratorUser
        {
            get { return true; }
        }
    }
}
