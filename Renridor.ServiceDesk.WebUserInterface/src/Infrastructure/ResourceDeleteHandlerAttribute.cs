/*
 * Empty marker attribute: no members, so only its presence matters.
 */
using System;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    public class ResourceDeleteHandlerAttribute : Attribute
    {
    }
}
