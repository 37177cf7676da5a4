/*
 * Answers a JSON request with the result of logging in a new support representative.
 */
using Renridor.ServiceDesk.Chat;
using WebChat.Infrastructure;

namespace WebChat
{
    public class EnterSupporterRoom : JsonRequestHandler
    {
        public override object GenerateResponse()
        {
            return WebChatAppFactory.Get().LoginNewSupportRepresentative();
        }

    }
}
