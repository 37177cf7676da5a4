/*
 * Assigns fixed integer codes to IIS versions, newest first, then Unknown and None.
 */
namespace iis7setup
{
    public enum IISVersion
    {
        IIS7 = 0,
        IIS6 = 1,
        IIS51 = 2,
        IIS5 = 3,
        IIS4 = 4,
        Unknown = 5,
        None = 6
    }
}
