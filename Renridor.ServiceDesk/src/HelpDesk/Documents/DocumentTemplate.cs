/*
 * A template pairs a name with document data. ConstructEntity creates a new Document through the
 * entity factory and fills it from that data, leaving the new document unsaved. The repository
 * lists all templates, or the live or deleted ones narrowed by a filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk.Documents
{
    /// <summary>
    /// Named document data that new documents start from.
    /// </summary>
    [Component]
    public class DocumentTemplate : EntityWithHistory
    {
        public DocumentTemplate()
        {
            Data = new DocumentData();
        }

        public virtual string Name { get; set; }
        public virtual DocumentData Data { get; protected set; }

        public virtual Document ConstructEntity()
        {
            Document document = IoC.Container.Resolve<IEntityFactory>().CreateEntity<Document>();
            // The data is copied, not shared, so editing the new document leaves the template
            // unchanged.
            document.Data.CopyFrom(Data);
            return document;
        }
    }

    [Component]
    public class DocumentTemplateRepository : FilteredRepository<DocumentTemplate>
    {
        public DocumentTemplateRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        /// <summary>
        /// This method hides the base GetAll to give a typed sequence; a call through a base-typed
        /// reference still reaches the base method. The cast is lazy, so each item is converted
        /// only as it is enumerated.
        /// </summary>
        public new virtual IEnumerable<DocumentTemplate> GetAll()
        {
            return base.GetAll().Cast<DocumentTemplate>();
        }

        public virtual IEnumerable GetByFilter(NameValueCollection filter)
        {
            return Find(false, filter);
        }

        public virtual IEnumerable<DocumentTemplate> GetDeletedByFilter(NameValueCollection filter)
        {
            return Find(true, filter).Cast<DocumentTemplate>();
        }
    }
}
