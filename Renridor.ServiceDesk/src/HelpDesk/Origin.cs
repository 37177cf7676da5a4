/*
 * Defines origins as named entities with a Deleted flag, plus a repository that lists them by
 * filter, live or deleted.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk
{
    [Component]
    public class Origin : EntityBase, IUseDeletionFilter
    {
        public virtual string Name { get; set; }
        public virtual bool Deleted { get; set; }

        public virtual void ProcessUniqueElements()
        {
        }
    }

    [Component]
    public class OriginRepository : FilteredRepository<Origin>
    {
        public OriginRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        public virtual IList GetByFilter(NameValueCollection filter)
        {
            // Live origins come back as a materialised list, and deleted ones as the query result
            // as it is.
            return ToList(Find(false, filter));
        }

        public virtual IEnumerable GetDeletedByFilter(NameValueCollection filter)
        {
            return Find(true, filter);
        }
    }
}
