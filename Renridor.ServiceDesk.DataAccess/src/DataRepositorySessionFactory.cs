/*
 * Supplies a request-scoped DataRepositorySession, registered under the unit-of-work and
 * data-repository aliases. NHibernate session factories are costly to build, so each one is cached
 * in a static table keyed by the instance's database name and reused by every later session for
 * that database. Creation runs under a single lock, so concurrent first requests build only one
 * factory per database. If the instance lookup fails with NoInstanceAssociatedWithUrl, a session
 * without a factory is returned, and its Start opens nothing.
 */
using System;
using System.Collections;
using NHibernate.Cfg;
using NHibernate.Search.Store;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using NHibernate;
using NHibernate.Search.Event;

namespace Renridor.ServiceDesk.DataAccess
{
    /// <summary>
    /// Creates <see cref="DataRepositorySession"/> objects
    /// </summary>
    [FactoryObject]
    public class DataRepositorySessionFactory
    {
        /// <summary>
        /// Maps a database name to its ISessionFactory; it is read and written only while _locker
        /// is held.
        /// </summary>
        static Hashtable _sessionFactories = new Hashtable();
        static readonly object _locker = new object();

        #region Factory methods

        [FactoryMethod(ObjectName = "DataAccess.DataRepositorySession", Scope=ObjectScope.Request)]
        [Alias("Infrastructure.UnitOfWork")]
        [Alias("Infrastructure.DataRepository")]
        public static DataRepositorySession CreateDataRepositorySession()
        {
            lock (_locker)
            {
                try
                {
                    var gatherInstanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();
                    
                    // A cache hit skips the configuration build; a miss builds the factory and
                    // stores it in the table.
                    if (_sessionFactories.ContainsKey(gatherInstanceInfo.DatabaseName))
                    {
                        return new DataRepositorySession((ISessionFactory) _sessionFactories[gatherInstanceInfo.DatabaseName]);
                    }

                    return new DataRepositorySession(CreateSessionFactory(gatherInstanceInfo));
                }
                catch (Exception e)
                {
                    // GetBaseException reaches the innermost exception, so the case is still
                    // recognised when the container wraps it.
                    if (e.GetBaseException() is NoInstanceAssociatedWithUrl)
                    {
                        return new DataRepositorySession(null);
                    }
                    else
                        throw e;
                }
            }
        }
        #endregion

        #region privates

        #region methods

        private static NHibernate.ISessionFactory CreateSessionFactory(IGatherInstanceInfo gatherInstanceInfo)
        {
            Configuration configuration = new Configuration();
            // Lucene index files go under DataFolder + "lucene\", so each instance keeps its own
            // full-text index.
            configuration.SetProperty("hibernate.search.default.directory_provider", typeof(FSDirectoryProvider).AssemblyQualifiedName);
            configuration.SetProperty("hibernate.search.default.indexBase", gatherInstanceInfo.DataFolder + "lucene\\");
            configuration.SetProperty("hibernate.search.default.indexBase.create", "true");
            configuration.SetProperty("hibernate.search.default.optimizer.operation_limit.max", "2");
            configuration.SetProperty("hibernate.search.default.optimizer.transaction_limit.max", "2");
            
            configuration.SetProperty("hibernate.search.analyzer", typeof(WhitespaceAndAtSymbolAnalyzer).AssemblyQualifiedName);
            configuration.SetProperty("connection.connection_string", gatherInstanceInfo.ConnectionString);
            configuration.SetProperty("expiration", "1200");
            // The full-text listeners update the index after each insert, update and delete that
            // the session commits.
            configuration.SetListener(NHibernate.Event.ListenerType.PostUpdate, new FullTextIndexEventListener());
            configuration.SetListener(NHibernate.Event.ListenerType.PostInsert, new FullTextIndexEventListener());
            configuration.SetListener(NHibernate.Event.ListenerType.PostDelete, new FullTextIndexEventListener());
            // Prefixing cache regions with the database name keeps different instances' cached
            // entries apart.
            configuration.SetProperty("regionPrefix", gatherInstanceInfo.DatabaseName);
            
            // Loads the remaining settings from the application configuration; the PostgreSQL
            // overrides below are applied after it.
            configuration.Configure();

            IPostgresServerInfoProvider postgresServerInfoProvider = IoC.Container.Resolve<IPostgresServerInfoProvider>();
            if (postgresServerInfoProvider.PostgresServerEnabled)
            {
                configuration.SetProperty
                (
                    "connection.driver_class",
                    "NHibernate.Driver.NpgsqlDriver"
                );
                configuration.SetProperty
                (
                    "dialect",
                    "Renridor.ServiceDesk.DataAccess.PostgresDatabaseDialect, Renridor.ServiceDesk.DataAccess"
                );
                // Maps the query keywords yes and no to the 'Y' and 'N' literals for this
                // database.
                configuration.SetProperty("query.substitutions", "yes 'Y', no 'N'");
            }
          
            NHibernate.ISessionFactory factory = configuration.BuildSessionFactory();
            
            // Cached here so the next request for the same database reuses the factory.
            _sessionFactories[gatherInstanceInfo.DatabaseName] = factory;
            
            return factory;
        }
        #endregion
        #endregion
    }
}
