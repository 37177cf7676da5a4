/*
 * Declares the resource URI for /log/{filename}; the string constructor supplies the filename
 * placeholder and binds the URI, while the parameterless one leaves it unbound.
 */
using System.Collections.Specialized;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    [ResourceDefinition("/log/{filename}", false, true, false, false)]
    public class LogFilenameResourceURI : ResourceUriBase
    {
        public LogFilenameResourceURI()
        {
        }
        public LogFilenameResourceURI(string filename)
        {
    		NameValueCollection parameters = new NameValueCollection();
			// The key matches the lower-case {filename} placeholder in the template exactly.
			parameters.Add("filename", filename);
			UpdateAndBindURI(parameters);
        }
    }
}
