/*
 * Exposes the scheduler's state as a resource at SchedulerResourceURI. The constructor calls
 * Update, which reads IsCurrentlyExecuting from SchedulerService and Enabled from OptionsService,
 * both resolved through the container.
 */
using Renridor.ServiceDesk.HelpDesk.Configuration;
using Renridor.ServiceDesk.HelpDesk.Scheduler;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class SchedulerResource : ResourceRepresentation<SchedulerResource>
    {
        /// <summary>
        /// The four Run flags are not assigned anywhere in this class. Update refreshes only
        /// IsCurrentlyExecuting and Enabled.
        /// </summary>
        public readonly Property<bool> RunIndexingAllData = new Property<bool>();
        public readonly Property<bool> RunEmailAutomatization = new Property<bool>();
        public readonly Property<bool> RunPriorityEscalation = new Property<bool>();
        public readonly Property<bool> RunActiveDirectorySynchronization = new Property<bool>();
        public readonly Property<bool> IsCurrentlyExecuting = new Property<bool>();
        public readonly Property<bool> Enabled = new Property<bool>();

        public SchedulerResource():base(new SchedulerResourceURI())
        {
            Update();
        }

        /// <summary>
        /// Can be called again on an existing instance to refresh the two state flags without
        /// building a new resource.
        /// </summary>
        public void Update()
        {
            IsCurrentlyExecuting.Value = IoC.Container.Resolve<SchedulerService>().IsRunning;
            Enabled.Value = IoC.Container.Resolve<OptionsService>().SchedulerEnabled;
        }
    }
}
