/*
 * A trace message carried as a transfer object; its text is set once at construction and only read
 * afterwards.
 */
namespace Renridor.ServiceDesk.Chat.TransferObjects
{
    public class TraceData : TransferObject
    {
        private readonly string _data;
        public string Data
        {
            get { return _data; }
        }

        public TraceData(string data)
        {
            _data = data;
        }
    }
}
