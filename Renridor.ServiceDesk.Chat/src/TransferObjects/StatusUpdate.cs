/*
 * Tells the client the connection state: a status text, the session it concerns, whether the
 * server will accept messages, and an optional chat message to show with it.
 */
namespace Renridor.ServiceDesk.Chat.TransferObjects
{
    public class StatusUpdate : TransferObject, IAssociatedWithSession
	{
        private string _originatingSessionId;
        public string OriginatingSessionId
        {
            get { return _originatingSessionId; }
            set { _originatingSessionId = value; }
        }


        private string _status;
        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }


        /// <summary>
        /// Defaults to true; each offline or disconnected factory method sets it to false.
        /// </summary>
        private bool _serverCanAcceptMessages = true;
        public bool ServerCanAcceptMessages
        {
            get { return _serverCanAcceptMessages; }
            set { _serverCanAcceptMessages = value; }
        }


        private ChatMessage _serverMessageAcceptanceNotification;
        public ChatMessage ServerMessageAcceptanceNotification
        {
            get { return _serverMessageAcceptanceNotification; }
            set { _serverMessageAcceptanceNotification = value; }
        }
	}
}
