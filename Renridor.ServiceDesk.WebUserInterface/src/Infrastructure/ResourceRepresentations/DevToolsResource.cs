using System;
using System.IO;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    /// <summary>
    /// The developer tools: which server-side script to run, and the scripts, read from the
    /// instance's devtools folder (InsertIncidents.sql, Custom.sql; empty where a file is missing).
    /// </summary>
    public class DevToolsResource : ResourceRepresentation<DevToolsResource>
    {
        public readonly Property<bool> ExecuteInsertIncidentsScript = new Property<bool>();
        public readonly Property<bool> ExecuteCustomScript = new Property<bool>();
        public readonly Property<string> SqlInsertIncidentsScript = new Property<string>();
        public readonly Property<string> SqlCustomScript = new Property<string>();

        public DevToolsResource()
            : base(new DevToolsResourceURI())
        {
            string folder = IoC.Container.Resolve<IGatherInstanceInfo>().DataFolder + "devtools/";
            SqlInsertIncidentsScript.Value = ReadScript(folder + "InsertIncidents.sql");
            SqlCustomScript.Value = ReadScript(folder + "Custom.sql");
        }

        private static string ReadScript(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path) : String.Empty;
        }
    }
}
