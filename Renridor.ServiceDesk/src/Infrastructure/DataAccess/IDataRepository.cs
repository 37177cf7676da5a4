/*
 * Entity store addressed by entity type and long ID: ID lookups with deleted and not-deleted
 * variants, listing all of a type, adding, deleting and running IDataQuery objects.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.Infrastructure.DataAccess
{
    public interface IDataRepository
    {
        IEntity GetByID(Type objectType, long id);
        IEntity GetNotDeletedByID(Type objectType, long id);
        IEntity GetDeletedByID(Type objectType, long id);
        IQueryResult GetAll(Type objectType);
        long Add(IEntity entity);
        IQueryResult Find(IDataQuery query);
        object FindUniqueResult(IDataQuery query);
        void Delete(IEntity entity);
    }
}
