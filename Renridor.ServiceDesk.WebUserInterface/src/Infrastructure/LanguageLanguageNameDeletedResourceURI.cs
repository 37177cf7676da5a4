/*
 * Declares the resource URI for /language/{LanguageName}/deleted. The parameterless constructor
 * leaves the template unbound, while the string overload supplies the LanguageName placeholder and
 * binds the URI.
 */
using System.Collections.Specialized;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    [ResourceDefinition("/language/{LanguageName}/deleted",false,true,true,false)]
    public class LanguageLanguageNameDeletedResourceURI : ResourceUriBase
    {
        public LanguageLanguageNameDeletedResourceURI()
        {
        }
        public LanguageLanguageNameDeletedResourceURI(string languageName)
        {

    		NameValueCollection parameters = new NameValueCollection();
			// The key is spelled exactly as the {LanguageName} placeholder in the template above.
			parameters.Add("LanguageName", languageName);
			UpdateAndBindURI(parameters);
        }
    }
}
