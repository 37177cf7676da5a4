/*
 * Serves the developer-tools resource: a GET returns a new DevToolsResource wrapped in an
 * ExtendedResRep, and a POST runs one of two SQL scripts against the instance database. The posted
 * DevToolsResource only contributes its two flags. The script text is read from a freshly
 * constructed DevToolsResource, and the connection string comes from the resolved
 * IGatherInstanceInfo. Both handlers resolve the current RequestedResource from the container and
 * throw ApplicationException when it is not a DevToolsResourceURI.
 */
using System;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Configuration;
using Renridor.ServiceDesk.Infrastructure;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(typeof(DevToolsResourceURI))]
    public class DevToolsResourceHandler
        : ResourceHandlerBase
    {
        public override object GetEmptyResource()
        {
            return new DevToolsResource();
        }

        [ResourcePostHandler]
        public object PostHandler(DevToolsResource data)
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            if (requestedResource.IsResourceType(typeof(DevToolsResourceURI)))
            {
                // Built only to read the stored script texts below; none of the posted values are
                // copied into it.
                DevToolsResource resource = new DevToolsResource();
                

                // The insert-incidents flag is checked first and its branch always returns, so
                // when both flags are set only this script runs.
                if (data.ExecuteInsertIncidentsScript.Value)
                {
                    Logger.Info(this, "Executing import incidents script on instance");
                    try
                    {
                        DatabaseExplorer explorer = IoC.Container.Resolve<MsSqlDatabaseExplorer>();
                        IGatherInstanceInfo instanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();
                        string script = resource.SqlInsertIncidentsScript.Value;
                        explorer.ExecuteScript(script, instanceInfo.ConnectionString);
                        Logger.Info(this, "Import incidents script executed without errors.");
                        // Returns null on success, while the catch below returns an ExtendedResRep
                        // whose label holds a fixed message followed by the full exception text.
                        return null;
                    }
                    catch (Exception exc)
                    {
                        Logger.Error(this, exc, "Failed executing import incidents script on instance");
                        return new ExtendedResRep(null, new UniqueLabel("Failed to execute incident import script on server.\n" + exc.ToString()));
                    }
                }

                // Reached only when the insert flag is false; runs the custom script text through
                // the same explorer and connection string.
                if (data.ExecuteCustomScript.Value)
                {
                    Logger.Info(this, "Executing custom script from file on instance");
                    try
                    {
                        DatabaseExplorer explorer = IoC.Container.Resolve<MsSqlDatabaseExplorer>();
                        IGatherInstanceInfo instanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();
                        string script = resource.SqlCustomScript.Value;
                        explorer.ExecuteScript(script, instanceInfo.ConnectionString);
                        Logger.Info(this, "Custom script executed without errors.");
                        return null;
                    }
                    catch (Exception exc)
                    {
                        Logger.Error(this, exc, "Failed executing custom script from file on instance");
                        return new ExtendedResRep(null, new UniqueLabel("Failed to execute custom script from file on server.\n" + exc.ToString()));
                    }
                }

            }
            // Also reached when the resource type matches but neither flag is set, so a POST with
            // both flags false ends in this exception.
            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            return GetResourceBase();
        }
        
        /// <summary>
        /// Backs GetHandler: wraps a new DevToolsResource for a matching URI, otherwise throws with
        /// the requested resource in the message.
        /// </summary>
        private static ExtendedResRep GetResourceBase()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            if (requestedResource.IsResourceType(typeof(DevToolsResourceURI)))
            {
                DevToolsResource resource = new DevToolsResource();
                return new ExtendedResRep(resource);
            }
            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
        }
        
        
    }
}
