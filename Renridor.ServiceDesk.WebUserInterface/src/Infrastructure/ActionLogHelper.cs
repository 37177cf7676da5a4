/*
 * Exposes a static TrackRequest method whose body is empty, so calling it has no effect.
 */
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    public class ActionLogHelper
    {
        public static void TrackRequest()
        {
        }
    }
}
