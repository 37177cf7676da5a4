/*
 * Carries one chat line to the client: the sender's display name, the text, and the id of the
 * session it came from or the broadcast marker. MessageType is not set by the constructor and
 * keeps its default unless assigned.
 */
namespace Renridor.ServiceDesk.Chat.TransferObjects
{
	public class ChatMessage : TransferObject, IAssociatedWithSession
	{
        private string _userName;
        public string UserName
        {
        	get { return _userName; }
        	set { _userName = value; }
        }


        private string _message;
        public string Message
        {
        	get { return _message; }
        	set { _message = value; }
        }


        private MessageType _messageType;
        public MessageType MessageType
        {
            get { return _messageType; }
            set { _messageType = value; }
        }


        public ChatMessage(string userName, string message, string originatingSessionId)
        {
            _userName = userName;
            _message = message;
            _originatingSessionId = originatingSessionId;
        }

        private string _originatingSessionId;
        public string OriginatingSessionId
        {
            get { return _originatingSessionId; }
            set { _originatingSessionId = value; }
        }
	}


}
