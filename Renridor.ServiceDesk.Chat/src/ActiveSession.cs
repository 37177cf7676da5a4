/*
 * Gives a live chat session an idle clock, a liveness flag and its reactions to a partner going
 * away. Touch stamps the current UTC time, which the repository compares when it scavenges. Kill
 * clears liveness and the name, then notifies each session returned by GetAssociatedSessions.
 * Notices and received messages are queued in PendingMessages, and WebChatApp drains them into its
 * replies.
 */
using System;
using System.Collections.Generic;
using Renridor.ServiceDesk.Chat.Transcript;
using Renridor.ServiceDesk.Chat.TransferObjects;
using Renridor.ServiceDesk.Infrastructure.Environment;

namespace Renridor.ServiceDesk.Chat
{
    public abstract class ActiveSession : ChatSession
    {
        /// <summary>
        /// Subclasses choose the offline notice; SupporterSession returns a user-gone-away update.
        /// </summary>
        protected abstract StatusUpdate CreateStatusUpdateForOfflineUser(ChatSession sessionThatWentOffline);

        private readonly IUniversalDateTimeProvider _dateTimeProvider;
        private DateTime _lastTouchTime;
        private bool _alive = true;

        public ActiveSession(string userSessionName, IUniversalDateTimeProvider dateTimeProvider)
            : base(userSessionName)
        {
            _dateTimeProvider = dateTimeProvider;
            // Starting the clock at construction gives a new session the full expiry window before
            // it can be scavenged.
            _lastTouchTime = _dateTimeProvider.CurrentUtcTime;
        }

        /// <summary>
        /// Lists the partner sessions that Kill notifies.
        /// </summary>
        protected abstract IEnumerable<ActiveSession> GetAssociatedSessions();

        public override bool Alive
        {
            get { return _alive; }
        }

        public DateTime LastTouchTime
        {
            get { return _lastTouchTime; }
        }


        public override void Touch()
        {
            _lastTouchTime = _dateTimeProvider.CurrentUtcTime;
        }

        public void Kill()
        {
            // The flag and name are cleared before partners are notified, so any Alive check made
            // in their handlers already reads false.
            _alive = false;
            NullifyName();
            foreach (ActiveSession session in GetAssociatedSessions())
            {
                session.OnConnectedSessionKilled(this);
            }
        }

        /// <summary>
        /// Queues a single StatusUpdate with the gone-away chat message attached inside it, unlike
        /// OnMessageNotDelivered, which queues the two as separate items.
        /// </summary>
        public virtual void OnConnectedSessionKilled(ChatSession connectedSession)
        {
            StatusUpdate statusUpdate = CreateStatusUpdateForOfflineUser(connectedSession);
            statusUpdate.ServerMessageAcceptanceNotification = ChatMessageFactory.OtherUserGoneAway(connectedSession);
            PendingMessages.Enqueue(statusUpdate);
        }

        public override void SendMessageTo(string messageText, ChatSession targetSession, ChatPublisher chatPublisher)
        {
            // The target's queue is filled before the transcript is written, so if publishing
            // throws, the target already holds the message.
            targetSession.ReceiveMessage(messageText, this);
            chatPublisher.PublishMessage(this, targetSession, messageText);
        }

        /// <summary>
        /// Queues two items on this session: the offline status, then the gone-away chat message as
        /// a separate entry.
        /// </summary>
        public override void OnMessageNotDelivered(ChatSession unreachableSession)
        {
            StatusUpdate statusUpdate = CreateStatusUpdateForOfflineUser(unreachableSession);
            PendingMessages.Enqueue(statusUpdate);
            PendingMessages.Enqueue(ChatMessageFactory.OtherUserGoneAway(unreachableSession));
        }

        public override void ReceiveMessage(string messageText, ChatSession sender)
        {
            ChatMessage chatMessage = ChatMessageFactory.RegularMessage(sender, messageText);
            PendingMessages.Enqueue(chatMessage);
        }
    }
}
