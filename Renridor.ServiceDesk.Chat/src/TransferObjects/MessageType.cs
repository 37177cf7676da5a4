/*
 * Two kinds of chat message: text written by a user, and informational notices.
 */
namespace Renridor.ServiceDesk.Chat.TransferObjects
{
    public enum MessageType
    {
        UserMessage,
        Info
    }
}
