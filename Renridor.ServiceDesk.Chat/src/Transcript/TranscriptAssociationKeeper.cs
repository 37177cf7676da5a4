/*
 * Remembers which chat transcript belongs to each pair of sessions, keyed so that the order of the
 * pair does not matter. GetAssociatedChatTranscript reuses the stored id when the transcript
 * repository still finds it. Otherwise it creates and stores a new transcript. The repository and
 * entity factory are resolved from the container on each call, and the map lives in this instance
 * only.
 */
using System;
using System.Collections.Generic;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.Chat.Transcript
{
    [Component(Scope = ObjectScope.Instance)]
    public class TranscriptAssociationKeeper
    {
        /// <summary>
        /// Maps pair keys such as "7::42" to transcript ids; entries are removed only when a stored
        /// id no longer resolves.
        /// </summary>
        private readonly Dictionary<string, long> _chatTranscriptAssociations = new Dictionary<string, long>();

        public ChatTranscript GetAssociatedChatTranscript(ChatSession sender, ChatSession receiver)
        {
            ChatTranscript chatTranscript;
            long? chatTranscriptId = GetTranscriptAssociation(sender, receiver);
            if(chatTranscriptId.HasValue)
            {
                chatTranscript = GetChatTranscriptRepository().GetByID(chatTranscriptId.Value);
                // A stored id that the repository no longer finds is dropped, and the code falls
                // through to create a replacement.
                if(chatTranscript != null)
                    return chatTranscript;
                else
                    ClearTranscriptAssociation(sender, receiver);
            }
            
            chatTranscript = GetEntityFactory().CreateEntity<ChatTranscript>();
            // The id returned by Add is stored, so the next call for the same pair, in either
            // order, finds this transcript.
            chatTranscriptId = GetChatTranscriptRepository().Add(chatTranscript);
            StoreTranscriptAssociation(sender, receiver, chatTranscriptId.Value);
            return chatTranscript;
        }

        /// <summary>
        /// Virtual, so a subclass can supply a repository without the container.
        /// </summary>
        protected virtual ChatTranscriptRepository GetChatTranscriptRepository()
        {
            return IoC.Container.Resolve<ChatTranscriptRepository>();
        }

        protected virtual IEntityFactory GetEntityFactory()
        {
            return IoC.Container.Resolve<IEntityFactory>();
        }

        private long? GetTranscriptAssociation(ChatSession sender, ChatSession receiver)
        {
            long chatTranscriptId;
            string key = CreateSessionPairKey(sender, receiver);
            if(_chatTranscriptAssociations.TryGetValue(key, out chatTranscriptId))
                return chatTranscriptId;

            return null;
        }

        private void StoreTranscriptAssociation(ChatSession sender, ChatSession receiver, long associatedTranscriptId)
        {
            _chatTranscriptAssociations[CreateSessionPairKey(sender, receiver)] = associatedTranscriptId;
        }

        private void ClearTranscriptAssociation(ChatSession sender, ChatSession receiver)
        {
            _chatTranscriptAssociations.Remove(CreateSessionPairKey(sender, receiver));
        }


        private string CreateSessionPairKey(ChatSession session1, ChatSession session2)
        {
            string sessionId1 = session1.SessionId;
            string sessionId2 = session2.SessionId;
            // String comparison puts the greater id first. For "42" and "7", "42" compares lower
            // because '4' sorts before '7', giving "7::42" for either argument order; equal ids
            // give "id::id".
            if(sessionId1.CompareTo(sessionId2) > 0)
                return sessionId1 + "::" + sessionId2;
            else
                return sessionId2 + "::" + sessionId1;
        }
    }
}
