/*
 * Lists the outcomes of creating an instance: success or one of two rejection reasons.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    public enum CreateInstanceResponse
    {
        Success,
        InvalidNameCharacters,
        AlreadyExists,
    }
}
