/*
 * A mutable holder of site settings that FormDataEx shares by reference with every step; strings
 * start empty rather than null and siteID starts at 0.
 */
namespace Renridor.ServiceDesk.Setup
{
    public class SetupData
    {
        public int siteID;
        public string siteUrl = string.Empty;
        public string user = string.Empty;
        public string siteName = string.Empty;
        public string physicalPath = string.Empty;
        public string virtualPath = string.Empty;

        public SetupData()
        {
        }
    }
}
