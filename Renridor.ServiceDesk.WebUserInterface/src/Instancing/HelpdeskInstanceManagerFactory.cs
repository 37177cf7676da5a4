using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;


namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    /// <summary>
    /// Factory that decides what kind of HelpDesk instance manager needs to be created.
    /// </summary>
    [FactoryObject]
    public class HelpDeskInstanceManagerFactory
    {
        [FactoryMethod(ObjectName = "WebUserInterface.HelpDeskInstanceManager")]
        public static HelpDeskInstanceManager CreateInstanceManager()
        {
            // The Postgres manager is used only when the server info provider reports Postgres
            // enabled, and SQL Server is the default.
            if (IoC.Container.Resolve<IPostgresServerInfoProvider>().PostgresServerEnabled)
                return IoC.Container.Resolve<PostgresHelpdeskInstanceManager>();

            return IoC.Container.Resolve<MsSqlHelpdeskInstanceManager>();
        }
    }
}
