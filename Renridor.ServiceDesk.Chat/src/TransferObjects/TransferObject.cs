/*
 * Serves as the base for objects sent to the client. ObjectType gives the runtime class name, such
 * as "StatusUpdate", so items in a mixed list can be told apart.
 */
namespace Renridor.ServiceDesk.Chat.TransferObjects
{
    public abstract class TransferObject
    {
        public string ObjectType
        {
            get { return GetType().Name; }
        }
    }
}
