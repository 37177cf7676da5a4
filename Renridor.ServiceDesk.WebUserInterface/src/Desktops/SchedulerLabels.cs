using System;

using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    /// <summary>
    /// Defines labels used in scheduler.
    /// </summary>
    public class SchedulerLabels: LanguageLabelsContainer
    {
        /// <summary>
        /// "Scheduler"
        /// </summary>
        public static readonly ILabel Title = Label("Scheduler").WithGuid("{3D623C66-D68A-4ABF-A1E8-702850F4FC52}");

        /// <summary>
        /// "Awaiting for scheduler to finish executing..."
        /// </summary>
        public static readonly ILabel WaitingForScheduler = Label("Awaiting for scheduler to finish executing...").WithGuid("{BB96990E-9FF1-4B2F-BAA8-D5AC287F038A}");

        /// <summary>
        /// Scheduler Status
        /// </summary>
        public static readonly ILabel SchedulerStatus = Label("Scheduler Status").WithGuid("{D2642114-BBDE-4838-83B3-AE46100C2016}");

        /// <summary>
        /// "Click to run scheduler with options specifed below"
        /// </summary>
        public static readonly ILabel SchedulerOptions = Label("Click to run scheduler with options specifed below").WithGuid("{3D1E0ACF-2545-4F32-B22D-51221CBB1443}");

        /// <summary>
        /// "Run full text search indexer"
        /// </summary>
        public static readonly ILabel RunIndexingAllData = Label("Run full text search indexer").WithGuid("{B6461E27-B4D6-44C2-AE42-015E608EFD49}");

        /// <summary>
        /// "Run email automatization service"
        /// </summary>
        public static readonly ILabel RunEmailAutomatizationService = Label("Run email automatization service").WithGuid("{20B42698-73C1-430D-9387-D5802860F909}");

        /// <summary>
        /// "Run incident priority escalation service"
        /// </summary>
        public static readonly ILabel RunIncidentPriorityEscalationService = Label("Run incident priority escalation service").WithGuid("{2A13D7FC-39CC-4114-994A-2FE3FB9DADB6}");

        /// <summary>
        /// "Synchronize database with Active Directory"
        /// </summary>
        public static readonly ILabel SynchronizeDatabaseWithActiveDirectory = Label("Synchronize database with Active Directory").WithGuid("{140732D4-FE20-4B68-8969-58FA83F183ED}");

        /// <summary>
        /// "Scheduler has finished executing."
        /// </summary>
        public static readonly ILabel SchedulerHasFinished = Label("Scheduler has finished executing.").WithGuid("{4D7D0AEB-A37D-42F4-9DAD-4A944C1DADFC}");

        /// <summary>
        /// "Scheduler Service up and running."
        /// </summary>
        public static readonly ILabel SchedulerUpAndRunning = Label("Scheduler Service up and running.").WithGuid("{8C8939F7-7C84-4785-9268-3CFCE12DB980}");

        /// <summary>
        /// "Scheduler Service is stoped."
        /// </summary>
        public static readonly ILabel SchedulerIsStoped = Label("Scheduler Service is stoped.").WithGuid("{51F7F497-7D16-4C85-BA0A-4192E0644ACC}");

        /// <summary>
        /// "Scheduler is currently executing the tasks."
        /// </summary>
        public static readonly ILabel SchedulerIsCurrentlyExecuting = Label("Scheduler is currently executing the tasks.").WithGuid("{5E565186-93D7-44D9-AC26-4CD48B970511}");
        
        /// <summary>
        /// "An Exception occured while scheduler was executing. It is possible that scheduler is already running or that some of the email automation related settings are incorrect."
        /// </summary>
        public static readonly ILabel UnknowExceptionOccured = Label("An Exception occured while scheduler was executing. It is possible that scheduler is already running or that some of the email automation related settings are incorrect.").WithGuid("{AA759559-EBE9-4F60-902C-1F9B23869063}");
    }
}
