/*
 * Sends a web chat message by passing three request parameters to SendUserMessage and returning
 * its result.
 */
using Renridor.ServiceDesk.Chat;
using WebChat.Infrastructure;



namespace WebChat
{
	public class SendMessage : JsonRequestHandler
	{
		public override object GenerateResponse()
		{
                // Any missing parameter arrives as null.
                return WebChatAppFactory.Get().SendUserMessage(
                    this.Context.Request.Params["originatingSessionId"],
                    this.Context.Request.Params["targetSessionId"],
                    this.Context.Request.Params["message"]
                    );
		}
	}
}
