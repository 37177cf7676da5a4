using System;
using Renridor.ServiceDesk.HelpDesk.Scheduler;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Web;
using Renridor.ServiceDesk.WebUserInterface.Desktops;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// The scheduler of the signed-in user's help desk: GET answers its state, PUT runs the tasks
    /// whose Run flags are set, through the SchedulerService the scheduler trigger runs.
    /// </summary>
    [Component]
    [ResourceHandler(typeof(SchedulerResourceURI))]
    public class SchedulerResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            return new ExtendedResRep(new SchedulerResource());
        }

        /// <summary>
        /// One run at a time: a run already going on is refused; a failing task is logged as the
        /// trigger logs it and answered with the same label.
        /// </summary>
        [ResourcePutHandler]
        public object PutHandler(SchedulerResource data)
        {
            var scheduler = IoC.Container.Resolve<SchedulerService>();
            if (scheduler.IsRunning)
            {
                return new ExtendedResRep { Errors = new[] { SchedulerLabels.SchedulerIsCurrentlyExecuting.ToString() } };
            }
            try
            {
                scheduler.Run(data.RunIndexingAllData.Value, data.RunEmailAutomatization.Value,
                    data.RunPriorityEscalation.Value, data.RunActiveDirectorySynchronization.Value);
                CacheHelper.Deletes();
            }
            catch (Exception e)
            {
                Logger.Error(this, e, SchedulerLabels.UnknowExceptionOccured.ToString());
                return new ExtendedResRep { Errors = new[] { SchedulerLabels.UnknowExceptionOccured.ToString() } };
            }
            return new ExtendedResRep(new SchedulerResource());
        }

        public override object GetEmptyResource()
        {
            return new SchedulerResource();
        }
    }
}
