/*
 * Declares a resource URI type that binds the fixed path /instance through its ResourceDefinition
 * attribute.
 */
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    [ResourceDefinition("/instance", true, true, false, false)]
    public class InstanceResourceURI : ResourceUriBase
    {
        public InstanceResourceURI()
        {
        }
    }
}
