/*
 * Builds the preset status updates queued to sessions. Each offline or error variant turns off
 * message acceptance, while UserConnectedToSupporter only sets the text.
 */
namespace Renridor.ServiceDesk.Chat.TransferObjects
{
    public class StatusUpdateFactory
    {
        public static StatusUpdate SupporterGoneAway(ChatSession sessionThatWentOffline)
        {
            return new StatusUpdate
                       {Status = "Support is offline", OriginatingSessionId = sessionThatWentOffline.SessionId, ServerCanAcceptMessages = false};
        }

        public static StatusUpdate UserGoneAway(ChatSession sessionThatWentOffline)
        {
            return new StatusUpdate
                       {Status = "Other user has gone offline", OriginatingSessionId = sessionThatWentOffline.SessionId, ServerCanAcceptMessages = false};
        }

        /// <summary>
        /// Leaves OriginatingSessionId null and message acceptance at its default of true.
        /// </summary>
        public static StatusUpdate UserConnectedToSupporter()
        {
            return new StatusUpdate {Status = "Support is online"};
        }

        /// <summary>
        /// Sets no originating session on the update itself; only the attached chat message carries
        /// the broadcast marker.
        /// </summary>
        public static StatusUpdate NoSupportersForUser()
        {
            return new StatusUpdate
                       {
                           Status = "Support is offline",
                           ServerCanAcceptMessages = false,
                           ServerMessageAcceptanceNotification = ChatMessageFactory.NoSupportersForUser()
                       };
        }

        public static StatusUpdate YouHaveBeenDisconnected()
        {
            // Uses the broadcast marker instead of a session id.
            return new StatusUpdate
                       {
                           Status = "Error - you have been disconnected",
                           ServerCanAcceptMessages = false,
                           OriginatingSessionId = SessionAssociation.Broadcast
                       };
        }
    }
}
