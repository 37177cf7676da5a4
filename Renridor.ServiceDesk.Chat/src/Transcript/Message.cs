/*
 * Represents a persisted chat line with its text, time stamp, sending user and owning transcript.
 * The public constructor stamps the time from the injected clock. SetChatTranscript links both
 * sides, while the internal setter sets only this side.
 */
using System;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Environment;

namespace Renridor.ServiceDesk.Chat.Transcript
{
    [Component]
    public class Message : EntityBase
    {
        private User _userThatSentTheMessage;
        private ChatTranscript _chatTranscript;
        private DateTime _timeStamp;
        private string _messageBody;

        /// <summary>
        /// Runs an execution policy check that fails when running in production.
        /// </summary>
        protected Message()
        {
            ExecutionPolicy.AssertNotRunningInProductionEnvironment();
        }

        public Message(IDateTimeProvider dateTimeProvider)
        {
            // Reads the provider's CurrentTime once, at construction; the setter can overwrite it
            // later.
            _timeStamp = dateTimeProvider.CurrentTime;
        }

        public virtual DateTime TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }

        public virtual string MessageBody
        {
            get { return _messageBody; }
            set { _messageBody = value; }
        }

        public virtual ChatTranscript ChatTranscript
        {
            get { return _chatTranscript; }
            // Sets the reference without calling AddMessage, so the transcript's collection is not
            // updated.
            internal set { _chatTranscript = value; }
        }

        public virtual void SetChatTranscript(ChatTranscript chatTranscript)
        {
            _chatTranscript = chatTranscript;
            // Passing null clears the link without touching any previously set transcript.
            if(_chatTranscript != null)
                _chatTranscript.AddMessage(this);
        }

        public virtual User UserThatSentTheMessage
        {
            get { return _userThatSentTheMessage; }
            set { _userThatSentTheMessage = value; }
        }
    }
}
