/*
 * Runs startup work once per session scope. The first call logs the instance's database name and
 * has the language importer check the instance's Languages folder; later calls see the flag set
 * and do nothing.
 */
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.DataAccess;

namespace Renridor.ServiceDesk.DataAccess
{
    [Component(Scope = ObjectScope.Session)]
    public class DataRepositorySessionEvent
    {
        
        private bool NewInstanceSessionStartedFired { get; set; }

        public void FireNewInstanceSessionStarted()
        {
            if (NewInstanceSessionStartedFired == false)
            {
                NewInstanceSessionStartedFired = true;
                IGatherInstanceInfo session = IoC.Container.Resolve<IGatherInstanceInfo>();
                Logger.Info(this, "New instance session has started. Instance name: [{0}] ", session.DatabaseName);

                // The folder is built by plain concatenation, so DataFolder must end with a path
                // separator.
                IoC.Container.Resolve<IRequestLanguageImport>().ImportIfNeeded(session.DataFolder + "Languages\\");
            }
        }
    }
}
