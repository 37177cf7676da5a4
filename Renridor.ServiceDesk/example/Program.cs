using System;
using System.IO;
using Npgsql;
using Renridor.ServiceDesk.Application.Search;
using Renridor.ServiceDesk.Automation.Tagging;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDeskExample
{
    /// <summary>
    /// The help desk whose connection string the command line gives, as the web application's
    /// GatherInstanceInfo gives the one of the request's instance.
    /// </summary>
    [Component(Scope = ObjectScope.Singleton)]
    public class ExampleInstance : IGatherInstanceInfo, IPostgresServerInfoProvider, IRequestLanguageImport
    {
        public static string Connection;

        public string ConnectionString { get { return Connection; } }
        public string DatabaseName { get { return new NpgsqlConnectionStringBuilder(Connection).Database; } }
        // The full-text index of the incidents added here, apart from the running application's.
        public string DataFolder { get { return Path.Combine(Path.GetTempPath(), DatabaseName) + "/"; } }
        public bool PostgresServerEnabled { get { return true; } }

        // The example reads no language files.
        public void ImportIfNeeded(string instanceLanguageDataDirectory) { }
    }

    /// <summary>
    /// Tags incidents 1 and 2 of the help desk as the administrator (a public and a private tag) and as
    /// the system user (a public tag), and prints what each of the two finds by a plain word, tag: and
    /// mytag:. Argument: the help desk's connection string.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            ExampleInstance.Connection = args[0];
            IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            IdentityContext identity = IoC.Container.Resolve<IdentityContext>();
            unitOfWork.Start();

            string token;
            identity.Login("admin", new Password("password"), out token);
            User admin = identity.AuthenticatedUser;
            identity.AuthenticateAsSystemUser();
            User system = identity.AuthenticatedUser;

            using (ITransaction transaction = unitOfWork.BeginTransaction())
            {
                IncidentRepository incidents = IoC.Container.Resolve<IncidentRepository>();
                TaggingService tagging = IoC.Container.Resolve<TaggingService>();
                tagging.Tag(incidents.GetByID(1), EntityType.Incident, admin, new[] { "hardware" }, new[] { "follow-up" });
                tagging.Tag(incidents.GetByID(2), EntityType.Incident, system, new[] { "urgent" });
                transaction.Commit();
            }

            identity.Login("admin", new Password("password"), out token);
            Find(identity);
            identity.AuthenticateAsSystemUser();
            Find(identity);
            unitOfWork.Finish();
        }

        static void Find(IdentityContext identity)
        {
            foreach (string search in new[] { "printer", "tag:hardware", "tag:urgent; server", "mytag:follow-up" })
            {
                foreach (object[] row in IoC.Container.Resolve<SearchService>().Find(search))
                    Console.WriteLine("{0} finds \"{1}\": {2} {3} {4}", identity.AuthenticatedUser.Username, search, (EntityType)Convert.ToInt32(row[0]), row[1], row[2]);
            }
        }
    }
}
