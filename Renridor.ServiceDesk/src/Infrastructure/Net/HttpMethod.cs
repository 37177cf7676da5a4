namespace Renridor.ServiceDesk.Infrastructure.Net
{
    /// <summary>
    /// The HTTP methods of the API; the callers spell them both ways.
    /// </summary>
    public enum HttpMethod
    {
        Get,
        Post,
        Put,
        Delete,
        GET = Get,
        POST = Post,
        PUT = Put,
        DELETE = Delete
    }
}
