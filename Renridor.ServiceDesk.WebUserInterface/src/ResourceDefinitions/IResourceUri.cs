/*
 * Exposes a resource's URI template alongside its concrete URI, both read-only.
 */
using System;

namespace Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions
{
	public interface IResourceUri
	{
		string UriTemplate { get; }
		string Uri { get; }
	}

}
