using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.Infrastructure.Domain
{
    /// <summary>
    /// Entities are components, so the container builds them with their constructor dependencies.
    /// </summary>
    [Component(Scope = ObjectScope.Singleton)]
    public class EntityFactory : IEntityFactory
    {
        public T CreateEntity<T>() where T : IEntity
        {
            return IoC.Container.Resolve<T>();
        }
    }
}
