/*
 * Empty marker attribute: no members, only its placement carries meaning.
 */
using System;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
	public class ResourceGetHandlerAttribute : Attribute
	{
	}
}
