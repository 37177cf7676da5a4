using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.Automation.Tagging
{
    /// <summary>
    /// A tag that users attach to entities, found by its name.
    /// </summary>
    public interface ITag : IEntity
    {
        string Name { get; }
    }
}
