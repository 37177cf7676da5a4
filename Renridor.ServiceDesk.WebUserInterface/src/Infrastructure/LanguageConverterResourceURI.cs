/*
 * Declares a resource URI type that binds the fixed path /languageconverter through its
 * ResourceDefinition attribute and has no parameters.
 */
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    [ResourceDefinition("/languageconverter", true, false, false,false)]
    public class LanguageConverterResourceURI : ResourceUriBase
    {
        public LanguageConverterResourceURI()
        {
        }
    }
}
