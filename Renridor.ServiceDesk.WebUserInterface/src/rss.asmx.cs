/*
 * Declares an ASMX-attributed class that derives from RssToolkit's RssDocumentHttpHandler; its
 * PopulateRss override receives a channel name and a user name and adds nothing to the feed.
 */
using System.Web;
using System.Web.Services;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Serialization;
using RssToolkit.Rss;

namespace Renridor.ServiceDesk.WebUserInterface
{
	[WebService(Namespace = "http://tempuri.org/")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	public class rss : RssDocumentHttpHandler
	{
		protected override void PopulateRss(string channelName, string userName)
		{
		}
	}
}
