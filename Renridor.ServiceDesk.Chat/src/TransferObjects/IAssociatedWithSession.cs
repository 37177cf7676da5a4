/*
 * Lets a transfer object expose the id of the session it came from.
 */
namespace Renridor.ServiceDesk.Chat.TransferObjects
{
    public interface IAssociatedWithSession
    {
        string OriginatingSessionId { get; }
    }
}
