/*
 * Defines a service with a name and description, and its repository, which filters services
 * through the inherited Find. FindByFilter calls Find with false and returns the result as a list.
 * GetDeletedServicesByFilter calls it with true and returns the result unconverted.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement
{
    /// <summary>
    /// A service the help desk gives; incidents and service level agreements name one.
    /// </summary>
    [Component]
    public class Service : EntityWithHistory
    {
        public virtual string Name { get; set; }
        public virtual string Description { get; set; }
    }

    [Component]
    public class ServiceRepository : FilteredRepository<Service>
    {
        public ServiceRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        public virtual IList FindByFilter(NameValueCollection filter)
        {
            return ToList(Find(false, filter));
        }

        public virtual IEnumerable GetDeletedServicesByFilter(NameValueCollection filter)
        {
            return Find(true, filter);
        }
    }
}
