// Stand-in for NHibernate.Search, not served: only the members Renridor.ServiceDesk.DataAccess calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Lucene.Net.Analysis;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Lucene.Net.Util;
using NHibernate.Cfg;
using NHibernate.Event;
using NHibernate.Persister.Entity;

namespace NHibernate.Search.Event
{
    /// <summary>
    /// Keeps a Lucene index of the string properties of every inserted or updated entity, one
    /// index folder per entity under hibernate.search.default.indexBase, analyzed by
    /// hibernate.search.analyzer; deleted entities leave the index.
    /// </summary>
    public class FullTextIndexEventListener : IPostInsertEventListener, IPostUpdateEventListener, IPostDeleteEventListener, IInitializable
    {
        const string IdField = "_id";
        static readonly Dictionary<string, IndexWriter> _writers = new Dictionary<string, IndexWriter>();

        string _indexBase;
        Analyzer _analyzer;

        public void Initialize(Configuration cfg)
        {
            _indexBase = cfg.GetProperty("hibernate.search.default.indexBase");
            _analyzer = (Analyzer)Activator.CreateInstance(System.Type.GetType(cfg.GetProperty("hibernate.search.analyzer"), true));
        }

        public void OnPostInsert(PostInsertEvent @event)
        {
            // A new entity has no document to replace yet (a replacement seeks the id in the index,
            // which fails in some segments that Lucene.Net 4.8 beta writes under Mono: see Commit).
            Index(@event.Persister, @event.Id, @event.State, false);
        }

        public void OnPostUpdate(PostUpdateEvent @event)
        {
            Index(@event.Persister, @event.Id, @event.State, true);
        }

        public void OnPostDelete(PostDeleteEvent @event)
        {
            IndexWriter writer = GetWriter(@event.Persister.EntityName);
            writer.DeleteDocuments(new Term(IdField, @event.Id.ToString()));
            Commit(@event.Persister.EntityName, writer);
        }

        public Task OnPostInsertAsync(PostInsertEvent @event, CancellationToken cancellationToken)
        {
            OnPostInsert(@event);
            return Task.CompletedTask;
        }

        public Task OnPostUpdateAsync(PostUpdateEvent @event, CancellationToken cancellationToken)
        {
            OnPostUpdate(@event);
            return Task.CompletedTask;
        }

        public Task OnPostDeleteAsync(PostDeleteEvent @event, CancellationToken cancellationToken)
        {
            OnPostDelete(@event);
            return Task.CompletedTask;
        }

        void Index(IEntityPersister persister, object id, object[] state, bool replace)
        {
            Document document = new Document();
            document.Add(new StringField(IdField, id.ToString(), Field.Store.YES));
            for (int i = 0; i < state.Length; i++)
            {
                if (state[i] is string)
                {
                    document.Add(new TextField(persister.PropertyNames[i], (string)state[i], Field.Store.NO));
                }
            }

            IndexWriter writer = GetWriter(persister.EntityName);
            if (replace)
                writer.UpdateDocument(new Term(IdField, id.ToString()), document);
            else
                writer.AddDocument(document);
            Commit(persister.EntityName, writer);
        }

        /// <summary>
        /// Lucene.Net 4.8 beta under Mono writes some segments whose terms can't be sought (an
        /// IndexOutOfRangeException), so a delete or replacement by id can't be applied to them. A
        /// failed commit drops its changes, and the entity's index is opened anew from its last commit.
        /// </summary>
        void Commit(string entityName, IndexWriter writer)
        {
            try
            {
                writer.Commit();
            }
            catch (Exception)
            {
                lock (_writers)
                    _writers.Remove(Path.Combine(_indexBase, entityName));
                writer.Rollback();
            }
        }

        IndexWriter GetWriter(string entityName)
        {
            string folder = Path.Combine(_indexBase, entityName);
            lock (_writers)
            {
                IndexWriter writer;
                if (!_writers.TryGetValue(folder, out writer))
                {
                    writer = new IndexWriter(FSDirectory.Open(folder), new IndexWriterConfig(LuceneVersion.LUCENE_48, _analyzer));
                    _writers[folder] = writer;
                }
                return writer;
            }
        }
    }
}
