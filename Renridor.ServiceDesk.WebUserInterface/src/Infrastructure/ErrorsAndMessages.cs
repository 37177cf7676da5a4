/*
 * Holds a read-only pair of error and message string arrays, set once in the constructor and read
 * back through the getters.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    public class ErrorsAndMessages
    {

        private string[] errors = new string[] { };
        private string[] messages = new string[] { };

        /// <summary>
        /// A null argument keeps the empty array default, so Errors and Messages never return null.
        /// </summary>
        public ErrorsAndMessages(string[] _errors, string[] _messages)
        {
            if (_errors != null) { errors = _errors; }
            if (_messages != null) { messages = _messages; }
        }

        public string[] Errors
        {
            get { return errors; }
        }

        public string[] Messages
        {
            get { return messages; }
        }
    }
}
