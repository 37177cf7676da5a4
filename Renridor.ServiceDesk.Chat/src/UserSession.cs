/*
 * An end-user chat session. On creation it gets a randomly numbered name, queues a login result,
 * and tries to attach to the supporter session currently serving the fewest users. The outcome is
 * recorded in the login result and also queued as a status update. GetAssociatedSessions yields
 * only the connected supporter, if there is one. When that supporter is killed, the link is
 * cleared so the session reads as unconnected.
 */
namespace Renridor.ServiceDesk.Chat
{
    using Renridor.ServiceDesk.Chat.TransferObjects;
    using System.Collections.Generic;
    using Renridor.ServiceDesk.Infrastructure.Core;
    using Renridor.ServiceDesk.Infrastructure.Environment;

    public class UserSession : ActiveSession
    {
        private readonly ChatSessionRepository _chatSessionRepository;
        private SupporterSession _connectedSession;

        public UserSession(ChatSessionRepository chatSessionRepository, IUniversalDateTimeProvider dateTimeProvider)
            : base("User "+RandGen.Next(1000, 9999), dateTimeProvider)
        {
            _chatSessionRepository = chatSessionRepository;
            // Initialize uses the repository field, so it has to run after the field is assigned.
            Initialize();
        }

        public bool IsConnectedToSupportSession
        {
            get { return !(_connectedSession == null); }
        }

        public override void OnConnectedSessionKilled(ChatSession connectedSession)
        {
            base.OnConnectedSessionKilled(connectedSession);
            // The base handling runs first, and then the link is dropped so
            // IsConnectedToSupportSession reads false.
            _connectedSession = null;
        }

        public bool AssignToSupporter()
        {
            // ExtractMin picks the supporter with the lowest CurrentNumberOfUsers. The null check
            // below covers the case where none is found.
            _connectedSession = CollectionUtils.ExtractMin(_chatSessionRepository.SupporterSessions,
                session => session.CurrentNumberOfUsers);
            if (_connectedSession != null)
            {
                _connectedSession.AcceptUser(this);
            }
            // A status is queued whether or not assignment succeeded: connected, or no supporters
            // available.
            SetUserSessionStatus();
            return !(_connectedSession == null);
        }

        protected override IEnumerable<ActiveSession> GetAssociatedSessions()
        {
            if (_connectedSession != null)
            {
                yield return _connectedSession;
            }
        }

        protected override StatusUpdate CreateStatusUpdateForOfflineUser(ChatSession sessionThatWentOffline)
        {
            return StatusUpdateFactory.SupporterGoneAway(sessionThatWentOffline);
        }

        private void Initialize()
        {
            LoginResult loginResult = new LoginResult();
            // The login result is queued before AssignToSupporter runs, so it comes ahead of the
            // connection status update in PendingMessages.
            PendingMessages.Enqueue(loginResult);
            loginResult.SessionId = SessionId;
            loginResult.UserSessionName = UserSessionName;
            if (AssignToSupporter())
            {
                // This is filled only when a supporter was found; otherwise it stays unset.
                loginResult.ConnectedSessionId = _connectedSession.SessionId;
            }
        }

        private void SetUserSessionStatus()
        {
            if (_connectedSession != null)
            {
                PendingMessages.Enqueue(StatusUpdateFactory.UserConnectedToSupporter());
            }
            else
            {
                PendingMessages.Enqueue(StatusUpdateFactory.NoSupportersForUser());
            }
        }
    }
}
