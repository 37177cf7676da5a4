/*
 * Declares a resource URI type that binds the fixed path /logs through its ResourceDefinition
 * attribute.
 */
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    [ResourceDefinition("/logs", false, true, false, false)]
    public class LogsResourceURI : ResourceUriBase
    {
        public LogsResourceURI()
        {
        }
    }
}
