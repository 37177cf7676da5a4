/*
 * A chat session that reports itself never alive. On creation it queues a disconnected status. It
 * ignores touches and outgoing sends, and answers every incoming message by telling the sender it
 * was not delivered.
 */
namespace Renridor.ServiceDesk.Chat
{
    using Renridor.ServiceDesk.Chat.TransferObjects;
    using Renridor.ServiceDesk.Chat.Transcript;

    public class NullSession : ChatSession
    {
        public NullSession(string sessionId)
            : base(null, sessionId)
        {
            PendingMessages.Enqueue(StatusUpdateFactory.YouHaveBeenDisconnected());
        }

        public override bool Alive
        {
            get { return false; }
        }

        public override void Touch()
        {
            // Do nothing
        }

        public override void ReceiveMessage(string messageText, ChatSession sender)
        {
            // The sender is told of the failure at once; a null sender would throw here.
            sender.OnMessageNotDelivered(this);
        }

        public override void SendMessageTo(string messageText, ChatSession targetSession, ChatPublisher chatPublisher)
        {
            // Do nothing
        }
    }
}
