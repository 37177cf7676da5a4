namespace Renridor.ServiceDesk.Infrastructure.Web
{
    /// <summary>
    /// The URL of the application the current request reached.
    /// </summary>
    public interface IApplicationUrlProvider
    {
        string Url { get; }
    }
}
