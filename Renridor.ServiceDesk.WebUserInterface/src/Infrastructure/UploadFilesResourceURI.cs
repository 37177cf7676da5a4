/*
 * Declares a resource URI type that binds the fixed path /uploadfiles through its
 * ResourceDefinition attribute.
 */
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    [ResourceDefinition("/uploadfiles", true, false, false, false)]
    public class UploadFilesResourceURI : ResourceUriBase
    {
        public UploadFilesResourceURI()
        {
        }
    }
}
