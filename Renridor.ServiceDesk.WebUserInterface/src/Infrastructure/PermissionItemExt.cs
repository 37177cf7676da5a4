/*
 * Holds a permission entry (URN, URL, label, GET flag), plus a subclass adding a name, whose
 * constructors set GET to true and either build the URL from the URN or take it as given.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    public class PermissionItem
    {
        public string URN;
        public string URL;
        public string Label;
        public bool GET;
    }

    public class PermissionItemExt : PermissionItem
    {
        public string Name;

        public PermissionItemExt()
        { }

        public PermissionItemExt(string urn, string label)
        {
            this.URN = urn;
            // The URN gets a leading slash before going to UrlHelper.GetUrl, so urn "tickets"
            // becomes GetUrl("/tickets").
            this.URL = UrlHelper.GetUrl("/" + urn);
            this.Label = label;
            this.GET = true;
        }

        public PermissionItemExt(string urn, string label, string url)
        {
            this.URN = urn;
            // The URL is stored as passed, without going through UrlHelper.
            this.URL = url;
            this.Label = label;
            this.GET = true;
        }
    }
}
