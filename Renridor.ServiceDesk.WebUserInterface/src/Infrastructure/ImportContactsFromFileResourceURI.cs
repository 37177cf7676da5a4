/*
 * Declares a resource URI type that binds the fixed path /importcontactsfromfile through its
 * ResourceDefinition attribute and has no parameters.
 */
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    [ResourceDefinition("/importcontactsfromfile", true, true, false, false)]
    public class ImportContactsFromFileResourceURI : ResourceUriBase
    {
        public ImportContactsFromFileResourceURI()
        {
        }
    }
}
