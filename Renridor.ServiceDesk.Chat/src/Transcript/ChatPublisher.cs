/*
 * Writes one chat message to the transcript store inside a unit-of-work transaction. The Message
 * entity records the text and the authenticated user. It is attached to the transcript that
 * TranscriptAssociationKeeper holds for the sender and receiver pair, which is created if needed.
 */
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.Chat.Transcript
{
    [Component]
    public class ChatPublisher
    {
        private readonly IdentityContext _identityContext;
        private readonly IEntityFactory _entityFactory;
        private readonly TranscriptAssociationKeeper _transcriptAssociationKeeper;
        private readonly IUnitOfWork _unitOfWork;

        public ChatPublisher(IdentityContext identityContext, IEntityFactory entityFactory, TranscriptAssociationKeeper transcriptAssociationKeeper, IUnitOfWork unitOfWork)
        {
            _identityContext = identityContext;
            _entityFactory = entityFactory;
            _transcriptAssociationKeeper = transcriptAssociationKeeper;
            _unitOfWork = unitOfWork;
        }

        public void PublishMessage(ActiveSession sender, ChatSession receiver, string message)
        {
            // Commit is reached only if DoPublishMessage returns; an exception leaves the using
            // block without committing.
            using(ITransaction tx = _unitOfWork.BeginTransaction())
            {
                DoPublishMessage(sender, receiver, message);
                tx.Commit();
            }

        }

        private void DoPublishMessage(ChatSession sender, ChatSession receiver, string message)
        {
            Message chatMessage = _entityFactory.CreateEntity<Message>();
            chatMessage.MessageBody = message;
            // The author comes from the identity context, not from either session.
            chatMessage.UserThatSentTheMessage = _identityContext.AuthenticatedUser;
            ChatTranscript associatedChatTranscript = _transcriptAssociationKeeper.GetAssociatedChatTranscript(sender, receiver);
            // SetChatTranscript also adds the message to the transcript's own collection.
            chatMessage.SetChatTranscript(associatedChatTranscript);
        }
    }
}
