/*
 * Holds an attachment entity that gets a new GUID when it is constructed, and a repository that
 * looks an attachment up by that GUID through an HQL query.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// A stored file, reached by its GUID; incidents, work orders and their templates list them.
    /// </summary>
    [Component]
    public class Attachment : EntityBase
    {
        public Attachment()
        {
            // Each constructed Attachment gets a fresh random GUID, so a new attachment has one
            // before it is ever saved.
            GUID = Guid.NewGuid();
        }

        public virtual Guid GUID { get; set; }
        public virtual string Name { get; set; }
        public virtual byte[] Data { get; set; }
        public virtual int Length { get; set; }
        public virtual DateTime ReceivedOn { get; set; }
    }

    [Component]
    public class AttachmentRepository : RepositoryBase<Attachment>
    {
        public AttachmentRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        public virtual Attachment GetByGuid(Guid guid)
        {
            // Matches on the GUID alone; FindUniqueResult expects at most one row.
            return (Attachment)DataRepository.FindUniqueResult(new HqlQuery("from Attachment a where a.GUID = :guid", "guid", guid));
        }
    }
}
