/*
 * Handles the chat client's calls: login, sending, polling and transcript lookup. Each call that
 * returns messages drains the session's queue into a list, adds a supporter list when the session
 * is a supporter, and always ends with a trace entry of repository statistics. Polling and user
 * login trigger scavenging first, so idle sessions are cleared as clients keep calling in.
 */
using System;
using System.Collections;
using Renridor.ServiceDesk.Chat.Transcript;
using Renridor.ServiceDesk.Chat.TransferObjects;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.Chat
{
    [Component]
    public class WebChatApp
    {
        private readonly ChatSessionRepository _chatSessionRepository;
        private readonly TranscriptAssociationKeeper _transcriptAssociationKeeper;
        private readonly ChatPublisher _chatPublisher;

        public WebChatApp(ChatSessionRepository chatSessionRepository,
                          TranscriptAssociationKeeper transcriptAssociationKeeper,
                          ChatPublisher chatPublisher)
        {
            _chatSessionRepository = chatSessionRepository;
            _transcriptAssociationKeeper = transcriptAssociationKeeper;
            _chatPublisher = chatPublisher;
        }

        /// <summary>
        /// Does not scavenge first, unlike LoginNewUser.
        /// </summary>
        public ICollection LoginNewSupportRepresentative()
        {
            SupporterSession supporterSession = _chatSessionRepository.NewSupporterSession();
            return HarvestPendingMessages(supporterSession);
        }

        public ICollection LoginNewUser()
        {
            // The repository throttles this, so a sweep runs only if more than 10 seconds have
            // passed since the last one.
            _chatSessionRepository.ScavengeDeadSessions();

            UserSession userSession = _chatSessionRepository.NewUserSession();
            return HarvestPendingMessages(userSession);
        }

        public ICollection SendUserMessage(string originatingSessionId, string targetSessionId, string messageText)
        {
            // Unknown ids yield NullSession objects, so a send from or to a removed session goes
            // through that session type's handling instead of failing on lookup.
            ChatSession originatingSession = _chatSessionRepository[originatingSessionId];
            ChatSession targetUserSession = _chatSessionRepository[targetSessionId];

            originatingSession.SendMessageTo(messageText, targetUserSession, _chatPublisher);
            // Returns the sender's queue, not the target's, so the reply carries anything queued
            // for the sender, such as offline notices.
            return HarvestPendingMessages(originatingSession);
        }


        public ICollection GetChatTranscriptId(string supporterSessionId, string userSessionId)
        {
            ChatSession supporterSession = _chatSessionRepository[supporterSessionId];
            ChatSession chatSession = _chatSessionRepository[userSessionId];
            ChatTranscript chatTranscript = _transcriptAssociationKeeper.GetAssociatedChatTranscript(supporterSession, chatSession);
            // Returns a one-item list holding the transcript id; a transcript is created and
            // stored if the pair has none.
            return new ArrayList {chatTranscript.ID};
        }

        public ICollection PollMessages(string sessionId)
        {
            // Scavenging runs before the lookup and Touch, so a session idle over 15 seconds can
            // be removed here, and the poll then gets a NullSession for its id.
            _chatSessionRepository.ScavengeDeadSessions();
            ChatSession chatSession = _chatSessionRepository[sessionId];
            chatSession.Touch();
            return HarvestPendingMessages(chatSession);
        }


        private ICollection HarvestPendingMessages(ChatSession session)
        {
            ArrayList messages = new ArrayList();
            while (session.PendingMessages.Count > 0) messages.Add(session.PendingMessages.Dequeue());

            // Supporter rows come after the queued messages, and the trace entry always comes
            // last.
            if (session is SupporterSession)
                PopulateActiveSupporterList(session as SupporterSession, messages);

            AppendAdditionalTraceData(messages);

            return messages;
        }

        private void AppendAdditionalTraceData(IList list)
        {
            // Reports the session count, repository age, time since the last scavenge, and hash
            // codes of the repository and AppDomain. Comparing the hash codes across responses
            // tells whether calls reach the same instances.
            string traceData = string.Format("Current number of sessions: {0}; Age of sessionRepotory: {1}; Time elapsed sicne last scavenge: {2}; SessionRepository hash: {3}; AppDomain hash: {4}",
                                             _chatSessionRepository.SessionCount,
                                             _chatSessionRepository.RepositoryAge,
                                             _chatSessionRepository.TimeElapsedSinceLastScavenge,
                                             _chatSessionRepository.GetHashCode(),
                                             AppDomain.CurrentDomain.GetHashCode());
            list.Add(new TraceData(traceData));
        }

        private void PopulateActiveSupporterList(SupporterSession activeSession, IList list)
        {
            foreach (SupporterSession session in _chatSessionRepository.SupporterSessions)
            {
                LoggedSupporterInfo loggedSupporter = new LoggedSupporterInfo();
                // Compares by reference. The calling supporter's entry gets "(You)" with no space,
                // for example "Support(You)".
                if (session == activeSession)
                {
                    loggedSupporter.SupporterName = session.UserSessionName + "(You)";
                }
                else
                {
                    loggedSupporter.SupporterName = session.UserSessionName;
                }
                // Each count is read from that supporter's associated user list at the time of the
                // call.
                loggedSupporter.EndUserCount = session.CurrentNumberOfUsers;
                list.Add(loggedSupporter);
            }
        }
    }
}
