using System;
using System.Security.Principal;

namespace WebChat
{
    public class Global : System.Web.HttpApplication
    {
        /// <summary>
        /// Runs just before headers are sent, the last point where the content type can still
        /// change.
        /// </summary>
        protected void Application_PreSendRequestHeaders(Object s, EventArgs e)
        {
            // AcceptTypes is null without an Accept header. Matching is exact, so an entry with
            // parameters does not count.
            if (Request.AcceptTypes != null && (Array.IndexOf(Request.AcceptTypes, "application/xhtml+xml") > -1) && (String.IsNullOrEmpty(Response.ContentType)))
            {
                Response.ContentType = "application/xhtml+xml";
            }
        }
        protected void Application_Start(object sender, EventArgs e)
        {
        }

        protected void Application_End(object sender, EventArgs e)
        {

        }
        protected void Application_BeginRequest(object sender, EventArgs e)
        {
        }
        protected void Application_EndRequest(object sender, EventArgs e)
        {

        }
    }
}
