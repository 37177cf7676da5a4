/*
 * Represents a support representative's session, created with the name "Support", and tracks the
 * user sessions assigned to it. Construction queues a LoginResult with the new id and name, so the
 * first harvest returns them. When a connected user session is killed, the supporter queues the
 * offline notice and drops that user from its list.
 */
using System.Collections.Generic;
using Renridor.ServiceDesk.Chat.TransferObjects;
using Renridor.ServiceDesk.Infrastructure.Environment;

namespace Renridor.ServiceDesk.Chat
{
    public class SupporterSession : ActiveSession
	{
        /// <summary>
        /// The count of this list is what CurrentNumberOfUsers reports to the supporter list and
        /// the test.
        /// </summary>
        private readonly IList<UserSession> _associatedUserSessions = new List<UserSession>();

        public SupporterSession(IUniversalDateTimeProvider dateTimeProvider) : base("Support", dateTimeProvider)
        {
            LoginResult loginResult = new LoginResult
                                          {
                                              SessionId = SessionId,
                                              UserSessionName = UserSessionName
                                          };
            PendingMessages.Enqueue(loginResult);
        }

        public override void OnConnectedSessionKilled(ChatSession connectedSession)
        {
            base.OnConnectedSessionKilled(connectedSession);

            // Every session reported here must be a UserSession; any other type makes the cast
            // throw InvalidCastException.
            UserSession user = (UserSession)connectedSession;
            _associatedUserSessions.Remove(user);
        }


        public void AcceptUser(UserSession userSession)
        {
            // Adds without a duplicate check, so accepting the same user twice counts it twice,
            // and Remove drops only one entry.
            _associatedUserSessions.Add(userSession);
        }


        protected override IEnumerable<ActiveSession> GetAssociatedSessions()
        {
            // Yields from the live list, so changes to the list during enumeration throw.
            foreach (UserSession chatSession in _associatedUserSessions)
            {
                yield return chatSession;
            }
        }

        protected override StatusUpdate CreateStatusUpdateForOfflineUser(ChatSession sessionThatWentOffline)
        {
            return StatusUpdateFactory.UserGoneAway(sessionThatWentOffline);
        }

        public int CurrentNumberOfUsers
        {
        	get { return _associatedUserSessions.Count; }
        }
    }
}
