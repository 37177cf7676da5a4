/*
 * Holds the marker used in place of a session id when a message is not tied to one session.
 */
namespace Renridor.ServiceDesk.Chat.TransferObjects
{
    public class SessionAssociation
    {
        public const string Broadcast = "BROADCAST";
    }
}
