/*
 * Empty marker attribute, marked obsolete, carrying no data of its own.
 */
using System;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
	[Obsolete]
	public class ResourceJsonHandlerAttribute : Attribute
	{
	}
}
