/*
 * Chat poll endpoint: it passes the sessionId request parameter to PollMessages and returns the
 * result for the base class to write as JSON.
 */
using System.Web;
using System.Web.SessionState;
using WebChat.Infrastructure;
using Renridor.ServiceDesk.Chat;


namespace WebChat
{
    public class PollMessage : JsonRequestHandler
    {
        public override object GenerateResponse()
        {
            return WebChatAppFactory.Get().
                PollMessages(Context.Request.Params["sessionId"]);
        }
    }
}
