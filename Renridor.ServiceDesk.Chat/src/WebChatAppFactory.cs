/*
 * Returns a WebChatApp resolved from the IoC container, which fills in its dependencies.
 */
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.Chat
{
   public class WebChatAppFactory
    {
       public static WebChatApp Get()
       {
           return IoC.Container.Resolve<WebChatApp>();
       }
    }
}
