/*
 * Empty marker attribute; it stores nothing, only its presence counts.
 */
using System;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
	public class ResourcePostHandlerAttribute : Attribute
	{
	}
}
