/*
 * Builds the chat messages queued to sessions. Regular messages carry the sender's name and id.
 * System notices use the name "System" with either the gone-away session's id or the broadcast
 * marker.
 */
namespace Renridor.ServiceDesk.Chat.TransferObjects
{
    public class ChatMessageFactory
    {
        public static ChatMessage RegularMessage(ChatSession sender, string messageText)
        {
            return new ChatMessage(sender.UserSessionName, messageText, sender.SessionId);
        }

        public static ChatMessage OtherUserGoneAway(ChatSession disconnectedSession)
        {
            return new ChatMessage("System", "Other user has gone offline. Message will not be delivered",
                                   disconnectedSession.SessionId);
        }

        public static ChatMessage NoSupportersForUser()
        {
            return new ChatMessage("System", "Renridor is offline. Message will not be delivered",
                                   SessionAssociation.Broadcast);
        }
    }

}
