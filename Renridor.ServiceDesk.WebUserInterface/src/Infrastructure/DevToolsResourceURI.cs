/*
 * Declares a resource URI type that binds the fixed path /devtools through its ResourceDefinition
 * attribute.
 */
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    [ResourceDefinition("/devtools", true, true, false, false)]
    public class DevToolsResourceURI : ResourceUriBase
    {
        public DevToolsResourceURI()
        {
        }
    }
}
