/*
 * Keeps named WorkOrderData presets and builds new work orders from them. ConstructEntity makes a
 * work order through the entity factory and copies the template's data into it, so the template
 * and the work order do not share lists. The repository finds templates by filter, among deleted
 * ones or the others.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// Named work order data that new work orders start from.
    /// </summary>
    [Component]
    public class WorkOrderTemplate : EntityWithHistory
    {
        public WorkOrderTemplate()
        {
            Data = new WorkOrderData();
        }

        public virtual string Name { get; set; }
        public virtual WorkOrderData Data { get; protected set; }

        public virtual WorkOrder ConstructEntity()
        {
            // Creates the work order through the factory rather than with new; it is not persisted
            // here.
            WorkOrder workOrder = IoC.Container.Resolve<IEntityFactory>().CreateEntity<WorkOrder>();
            // Overwrites the new work order's data, including its Medium default priority, with
            // the template's values.
            workOrder.Data.CopyFrom(Data);
            return workOrder;
        }
    }

    [Component]
    public class WorkOrderTemplateRepository : FilteredRepository<WorkOrderTemplate>
    {
        public WorkOrderTemplateRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        public virtual IEnumerable GetByFilter(NameValueCollection filter)
        {
            return Find(false, filter);
        }

        public virtual IEnumerable GetDeletedByFilter(NameValueCollection filter)
        {
            return Find(true, filter);
        }
    }
}
