/*
 * Repository that is also a unit of work and can report dirty entities once tracking is started.
 */
using System.Collections.Generic;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.Infrastructure.DataAccess
{
    public interface IInstrumentableDataRepository : IDataRepository, IUnitOfWork
    {
        void StartTrackingDirtyEntities();
        ISet<IEntity> GetDirtyEntities();
    }
}
