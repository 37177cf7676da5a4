/*
 * Logs a new user into the web chat and returns the result as this handler's response.
 */
using Renridor.ServiceDesk.Chat;
using WebChat.Infrastructure;

namespace WebChat
{
    public class EnterChatRoom : JsonRequestHandler
    {
        public override object GenerateResponse()
        {
            return WebChatAppFactory.Get().LoginNewUser();
        }
    }
}
