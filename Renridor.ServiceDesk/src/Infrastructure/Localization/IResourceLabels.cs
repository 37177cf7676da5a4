namespace Renridor.ServiceDesk.Infrastructure.Localization
{
    /// <summary>
    /// A resource that carries its own labels as raw JSON text, written as "Labels" by ExtendedResRep.
    /// </summary>
    public interface IResourceLabels
    {
        string SSLabels { get; set; }
    }
}
