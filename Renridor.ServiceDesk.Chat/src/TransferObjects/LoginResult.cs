/*
 * Carries a client's new session id and name back on login. SupporterSession's constructor leaves
 * ConnectedSessionId null; it is set only where a caller assigns it.
 */
namespace Renridor.ServiceDesk.Chat.TransferObjects
{
    public class LoginResult : TransferObject
    {
        private string _sessionId;
        public string SessionId
        {
            get { return _sessionId; }
            set { _sessionId = value; }
        }


        private string _userSessionName;
        public string UserSessionName
        {
            get { return _userSessionName; }
            set { _userSessionName = value; }
        }


        private string _connectedSessionId;
        public string ConnectedSessionId
        {
            get { return _connectedSessionId; }
            set { _connectedSessionId = value; }
        }
    }
}
