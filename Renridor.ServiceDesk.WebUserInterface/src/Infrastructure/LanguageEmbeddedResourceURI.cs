/*
 * Declares a resource URI type that binds the fixed path /languageembedded through its
 * ResourceDefinition attribute and has no parameters.
 */
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    [ResourceDefinition("/languageembedded", false, true, false, false)]
    public class LanguageEmbeddedResourceURI : ResourceUriBase
    {
        public LanguageEmbeddedResourceURI()
        {
        }
    }
}
