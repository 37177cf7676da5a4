/*
 * An EntityInfoRepository whose lookup by tagged entity never finds a record: GetByTaggee writes a
 * console line and returns null.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.HelpDesk;

namespace Renridor.ServiceDesk.Automation.Tagging
{
    public class EntityInfoRepositoryMock : EntityInfoRepository
    {
        public EntityInfoRepositoryMock(IDataRepository dataRepository)
            : base(dataRepository)
        {
        }

        public override EntityInfo GetByTaggee(EntityType taggedType, long taggedID)
        {
            Console.WriteLine("Hello!");
            // A null result makes TaggingService.Tag build a fresh EntityInfo for an entity that
            // already exists.
            return null;
        }
    }
}
