/*
 * A persistable transcript of chat messages, held as a set so that a message already present is
 * not added twice. Start time, finish time and duration are derived from message timestamps, and
 * helper methods render the messages as text. Every text helper and GetFirstMessage walks the set
 * in its enumeration order, which a HashSet does not tie to insertion or timestamp order.
 * AddMessage also points each newly added message back at this transcript.
 */
namespace Renridor.ServiceDesk.Chat.Transcript
{
    using System;
    using System.Text;
    using System.Collections.Generic;
    using Renridor.ServiceDesk.HelpDesk;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
    using Renridor.ServiceDesk.Infrastructure.Domain;

    [Component]
    public class ChatTranscript : EntityBase
    {
        private ISet<Message> _messages = new HashSet<Message>();
        private bool _hiddenTranscript = false;

        public bool HiddenTranscript
        {
            get { return _hiddenTranscript; }
            set { _hiddenTranscript = value; }
        }

        public ISet<Message> Messages
        {
            get { return _messages; }
            protected set { _messages = value; }
        }

        public void AddMessage(Message msg)
        {
            // Contains uses the message's own equality. A duplicate is skipped, and its
            // ChatTranscript link is left as it was.
            if (!_messages.Contains(msg))
            {
                _messages.Add(msg);
                msg.ChatTranscript = this;
            }
        }

        public User Contact
        {
            get
            {
                foreach (Message msg in Messages)
                {
                }
                return null;
            }
        }

        public User SupportRepresentative
        {
            get
            {
                foreach (Message msg in Messages)
                {
                }
                return null;
            }
        }

        public DateTime StartedOn
        {
            get
            {
                // This is the earliest timestamp. For an empty transcript, DateTime.MaxValue is
                // returned unchanged.
                DateTime earliestTime = DateTime.MaxValue;
                foreach (Message msg in Messages)
                {
                    if (earliestTime > msg.TimeStamp)
                    {
                        earliestTime = msg.TimeStamp;
                    }
                }
                return earliestTime;
            }
        }

        public DateTime FinishedOn
        {
            get
            {
                // This is the latest timestamp. For an empty transcript, DateTime.MinValue is
                // returned unchanged.
                DateTime latestTime = DateTime.MinValue;
                foreach (Message msg in Messages)
                {
                    if (latestTime < msg.TimeStamp)
                    {
                        latestTime = msg.TimeStamp;
                    }
                }
                return latestTime;
            }
        }

        public TimeSpan TimeSpent
        {
            get
            {
                DateTime startTime = StartedOn;
                DateTime finishedTime = FinishedOn;
                // Both sentinels together mean there are no messages, so zero is returned instead
                // of MinValue minus MaxValue, a huge negative span. Example: messages at 10:00 and
                // 10:05 give five minutes.
                if (DateTime.MaxValue == startTime && DateTime.MinValue == finishedTime)
                {
                    return new TimeSpan(0);
                }
                return FinishedOn.Subtract(StartedOn);
            }
        }

        public String GiveMeAllMesagesForTextFormated()
        {
            StringBuilder returnString = new StringBuilder();
            foreach (Message msg in this._messages)
            {
                // Each message becomes one "<sender name> says: <body>" line ending in CRLF.
                returnString.Append(msg.UserThatSentTheMessage.Name + " says: " + msg.MessageBody + "\r\n");
            }
            return returnString.ToString();
        }

        public String GiveMeAllMesagesForTextFormated(int maxMessages)
        {
            StringBuilder returnString = new StringBuilder();
            int i = 0;
            foreach (Message msg in this._messages)
            {
                // Example: with maxMessages 2 and three messages, two lines are written and then
                // "\r\n...". With exactly two messages no ellipsis appears, because this check
                // only runs when a further message is reached.
                if (i >= maxMessages)
                {
                    returnString.Append("\r\n...");
                    break;
                }
                returnString.Append(msg.UserThatSentTheMessage.Name + " says: " + msg.MessageBody + "\r\n");
                i++;
            }
            return returnString.ToString();
        }

        public Message GetFirstMessage()
        {
            foreach (Message msg in this._messages)
            {
                // Returns whichever message the set yields first, or null when it is empty. This
                // is not necessarily the earliest by timestamp.
                return msg;
            }
            return null;
        }

        public String GetFirstNCharsOfAllMessages(int n, string separator)
        {
            StringBuilder firstNCharsBuffer = new StringBuilder("");
            foreach (Message msg in _messages)
            {
                firstNCharsBuffer.Append(msg.MessageBody).Append(separator);
                // Stops once the buffer passes n. Example: bodies "hello" and "world", separator "
                // ", n 8: "hello " (6) continues, "hello world " (12) stops, and the result is
                // "hello wo".
                if (firstNCharsBuffer.Length > n) break;
            }
            return firstNCharsBuffer.ToString(0, firstNCharsBuffer.Length < n ? firstNCharsBuffer.Length : n);
        }
    }
}
