/*
 * Holds the state every chat session shares: an identifier, a display name that can be cleared,
 * and a queue of outgoing objects for the client. Identifiers come from one shared cryptographic
 * generator. Subclasses supply liveness, touching and message handling.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Renridor.ServiceDesk.Chat.Transcript;
using Renridor.ServiceDesk.Infrastructure.Core;

namespace Renridor.ServiceDesk.Chat
{
    public abstract class ChatSession
    {
        /// <summary>
        /// Static, so every session draws its identifier from the same generator instance.
        /// </summary>
        private static readonly RandomNumberGenerator _sessionIdGenerator = new RNGCryptoServiceProvider();

        /// <summary>
        /// Holds objects of mixed types, such as chat messages, status updates and login results;
        /// callers dequeue them in arrival order.
        /// </summary>
        private readonly Queue<object> _pendingMessages = new Queue<object>();
        private readonly string _sessionId;

        private string _userSessionName;

        public ChatSession(string userSessionName) : this(userSessionName, NewSessionId())
        {
        }

        /// <summary>
        /// Turns 8 random bytes into an unsigned 64-bit number and returns its decimal text,
        /// anywhere from "0" to "18446744073709551615".
        /// </summary>
        private static string NewSessionId()
        {
            byte[] bytes = new byte[8];
            _sessionIdGenerator.GetBytes(bytes);
            return BitConverter.ToUInt64(bytes, 0).ToString();
        }

        /// <summary>
        /// Takes the id as given, with no format check, for callers that already hold one.
        /// </summary>
        public ChatSession(string userSessionName, string sessionId)
        {
            _sessionId = sessionId;
            _userSessionName = userSessionName;
        }

        public string SessionId
        {
            get { return _sessionId; }
        }


        public string UserSessionName
        {
            get { return _userSessionName; }
        }

        public Queue<object> PendingMessages
        {
            get { return _pendingMessages; }
        }

        public abstract void Touch();

        public abstract bool Alive { get; }

        public abstract void ReceiveMessage(string messageText, ChatSession sender);

        public abstract void SendMessageTo(string messageText, ChatSession targetSession, ChatPublisher chatPublisher);


        /// <summary>
        /// Does nothing by default; ActiveSession overrides it to queue offline notices.
        /// </summary>
        public virtual void OnMessageNotDelivered(ChatSession unreachableSession)
        {
        }

        protected void NullifyName()
        {
            // Clears only the name; the session id is kept.
            _userSessionName = null;
        }
    }
}
