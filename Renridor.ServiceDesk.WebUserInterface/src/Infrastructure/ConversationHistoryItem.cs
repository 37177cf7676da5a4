/*
 * Plain data holder for one conversation history entry: a title, text, date and attachments, each
 * a get/set property over its own private field with no checks or conversion.
 */
using System;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    public class ConversationHistoryItem
    {
        private string _title;
        private string _text;
        private DateTime _date;
        private string _attachments;

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public DateTime Date
        {
            get { return _date; }
            set { _date = value; }
        }

        /// <summary>
        /// Attachments are held as one string, not a collection; nothing here splits or parses it.
        /// </summary>
        public string Attachments
        {
            get { return _attachments; }
            set { _attachments = value; }
        }       
    }
}
