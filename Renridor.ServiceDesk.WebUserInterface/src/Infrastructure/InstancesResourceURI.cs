/*
 * Declares a resource URI type that binds the fixed path /instances through its ResourceDefinition
 * attribute, with no parameters.
 */
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    [ResourceDefinition("/instances", true, true, false, false)]
    public class InstancesResourceURI : ResourceUriBase
    {
        public InstancesResourceURI()
        {
        }
    }
}
