/*
 * Holds one row of the supporter list sent to support representatives: a supporter's display name
 * and how many user sessions it currently has.
 */
namespace Renridor.ServiceDesk.Chat.TransferObjects
{
    public class LoggedSupporterInfo : TransferObject
    {
        private string _supporterName;
        public string SupporterName
        {
            get { return _supporterName; }
            set { _supporterName = value; }
        }

        private int _endUserCount;

        public int EndUserCount
        {
            get { return _endUserCount; }
            set { _endUserCount = value; }
        }

    }


}
