/*
 * Gives data access for chat transcripts on top of a generic data repository. It stores a
 * transcript, and it finds the transcripts that contain at least one message sent by a given user.
 * Queries are HQL text held in constants, with values bound as named parameters.
 */
namespace Renridor.ServiceDesk.Chat.Transcript
{
    using System;
    using System.Collections;
    using Renridor.ServiceDesk.Chat.TransferObjects;
    using Renridor.ServiceDesk.HelpDesk;
    using Renridor.ServiceDesk.Infrastructure.DataAccess;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
    using Renridor.ServiceDesk.Infrastructure.Domain;

    [Serializable]
    [Component]
    public class ChatTranscriptRepository : RepositoryBase<ChatTranscript>
    {
        private const string _findAllChats = "FROM ChatTranscript";
        private const string _findAllVisibleChats = "FROM ChatTranscript WHERE HiddenTranscript=false";

        /// <summary>
        /// DISTINCT is needed because the join yields one row per matching message. Without it, a
        /// transcript with several messages from the same user would come back several times.
        /// </summary>
        private const string _findChatsForUserQuery = @"SELECT DISTINCT
                transcript
            FROM 
                ChatTranscript transcript
            JOIN
                transcript.Messages message
            WHERE
                message.UserThatSentTheMessage = :user";

        /// <summary>
        /// search_term is compared with LIKE, so any wildcards have to be part of the bound value.
        /// </summary>
        private const string _findChatsWithSearchQuery = @"SELECT DISTINCT
                transcript 
            FROM 
                ChatTranscript transcript 
            JOIN
                transcript.Messages message 
            WHERE 
                message.MessageBody LIKE :search_term";

        /// <summary>
        /// This is the same as the search query, but it also excludes transcripts flagged as
        /// hidden.
        /// </summary>
        private const string _findVisibleChatsWithSearchQuery = @"SELECT DISTINCT
                transcript 
            FROM 
                ChatTranscript transcript 
            JOIN
                transcript.Messages message 
            WHERE 
                message.MessageBody LIKE :search_term AND transcript.HiddenTranscript=false";


        public ChatTranscriptRepository(IDataRepository dataRepository)
            : base(dataRepository)
        {
        }

        public virtual long Add(ChatTranscript chatTranscript)
        {
            return DataRepository.Add(chatTranscript);
        }

        public IQueryResult GetChatsForUser(User user)
        {
            // The user object is bound to the :user parameter and compared against each message's
            // sender.
            HqlQuery findChatsForUser = new HqlQuery(_findChatsForUserQuery, "user", user);
            return DataRepository.Find(findChatsForUser);
        }

        public IList Find(string searchString)
        {
            return null;
        }
    }
}
