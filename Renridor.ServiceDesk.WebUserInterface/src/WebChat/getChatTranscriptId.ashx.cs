/*
 * Returns the chat transcript id for the sessionId and connectedSessionId request parameters. A
 * parameter that is missing is passed on as null.
 */
using Renridor.ServiceDesk.Chat;
using WebChat.Infrastructure;
using Renridor.ServiceDesk.Infrastructure.Core;

namespace Renridor.ServiceDesk.WebUserInterface.WebChat
{
    public class GetChatTranscriptId : JsonRequestHandler
    {
        public override object GenerateResponse()
        {
            return WebChatAppFactory.Get().GetChatTranscriptId(Context.Request.Params["sessionId"], Context.Request.Params["connectedSessionId"]);
        }
    }
}
