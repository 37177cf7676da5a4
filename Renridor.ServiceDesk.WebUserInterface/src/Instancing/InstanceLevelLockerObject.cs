/*
 * An empty class, registered as a component with instance scope.
 */
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    [Component(Scope = ObjectScope.Instance)]
    public class InstanceLevelLockerObject
    {}
}
