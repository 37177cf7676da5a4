// Stand-in for RssToolkit (ASP.NET RSS Toolkit, not served): the handler base that lets a subclass fill
// the channel in PopulateRss and writes it as an RSS 2.0 document.
using System.Web;
using System.Xml;

namespace RssToolkit.Rss
{
    public abstract class RssDocumentHttpHandler : IHttpHandler
    {
        private RssChannel _channel;

        protected RssChannel Channel
        {
            get { return _channel; }
        }

        public bool IsReusable
        {
            get { return false; }
        }

        /// <summary>
        /// The channel name comes from the query parameter "c"; the title and link default to it and
        /// to the requested url.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            string channelName = context.Request.QueryString["c"] ?? string.Empty;
            string userName = context.User != null ? context.User.Identity.Name : string.Empty;
            _channel = new RssChannel { Title = channelName, Link = context.Request.Url.ToString(), Description = string.Empty };

            PopulateRss(channelName, userName);

            context.Response.ContentType = "text/xml";
            using (XmlWriter writer = XmlWriter.Create(context.Response.Output))
            {
                writer.WriteStartElement("rss");
                writer.WriteAttributeString("version", "2.0");
                writer.WriteStartElement("channel");
                writer.WriteElementString("title", _channel.Title);
                writer.WriteElementString("link", _channel.Link);
                writer.WriteElementString("description", _channel.Description);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        protected virtual void PopulateRss(string channelName, string userName)
        {
        }
    }

    public class RssChannel
    {
        public string Title { get; set; }
        public string Link { get; set; }
        public string Description { get; set; }
    }
}
