using System.IO;
using Npgsql;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.Tests
{
    /// <summary>
    /// The help-desk instance of a test assembly: its own database on the server that tests/pg.sh starts
    /// (127.0.0.1, port PGPORT or 5433), named after the assembly (Renridor.ServiceDesk.People.Tests →
    /// renridor_people_tests). Test projects compile this file in.
    /// </summary>
    [Component(Scope = ObjectScope.Singleton)]
    public class TestInstance : IGatherInstanceInfo, IPostgresServerInfoProvider, IRequestLanguageImport
    {
        public static readonly string Server = "Host=127.0.0.1;Port=" + (System.Environment.GetEnvironmentVariable("PGPORT") ?? "5433") + ";Username=postgres;";
        public static string ImportedLanguages;

        public string DatabaseName
        {
            get { return "renridor_" + typeof(TestInstance).Assembly.GetName().Name.ToLowerInvariant().Replace("renridor.servicedesk.", "").Replace('.', '_'); }
        }
        public string DataFolder { get { return Path.Combine(Path.GetTempPath(), DatabaseName) + "/"; } }
        public string ConnectionString { get { return Server + "Database=" + DatabaseName; } }
        public bool PostgresServerEnabled { get { return true; } }

        public void ImportIfNeeded(string instanceLanguageDataDirectory)
        {
            ImportedLanguages = instanceLanguageDataDirectory;
        }

        /// <summary>
        /// Makes the database anew and runs the given SQL in it.
        /// </summary>
        public static void Create(params string[] commands)
        {
            string name = new TestInstance().DatabaseName;
            Execute(Server + "Database=postgres", "DROP DATABASE IF EXISTS " + name + " WITH (FORCE)", "CREATE DATABASE " + name);
            Execute(new TestInstance().ConnectionString, commands);
        }

        public static void Execute(string connectionString, params string[] commands)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(connectionString))
            {
                connection.Open();
                foreach (string sql in commands)
                {
                    using (NpgsqlCommand command = new NpgsqlCommand(sql, connection)) command.ExecuteNonQuery();
                }
            }
        }
    }
}
