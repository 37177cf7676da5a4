/*
 * Member-less marker attribute whose only content is being applied somewhere.
 */
using System;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    public class ResourcePutHandlerAttribute : Attribute
    {
    }
}
