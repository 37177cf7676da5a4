using System;
using System.Web;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Configuration;
using Renridor.ServiceDesk.HelpDesk.Scheduler;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Web;
using Renridor.ServiceDesk.WebUserInterface.Desktops;

namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    /// <summary>
    /// The "schedulertrigger" address TaskSchedulerTrigger requests for each instance: runs the
    /// instance's scheduler, as the system user, when the settings enable it.
    /// </summary>
    public class SchedulerTriggerHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            // Global starts the unit of work only for pages, so the trigger opens its own.
            IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            unitOfWork.Start();
            try
            {
                if (IoC.Container.Resolve<OptionsService>().SchedulerEnabled)
                {
                    IoC.Container.Resolve<IdentityContext>().AuthenticateAsSystemUser();
                    IoC.Container.Resolve<SchedulerService>().Run();
                    CacheHelper.Deletes();
                }
            }
            catch (Exception e)
            {
                Logger.Error(this, e, SchedulerLabels.UnknowExceptionOccured.ToString());
            }
            finally
            {
                unitOfWork.Finish();
            }
        }
    }
}
