/*
 * Declares an empty test class with no tests or setup.
 */
using NUnit.Framework;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Environment;
using Renridor.ServiceDesk.Infrastructure.Testing;

namespace Renridor.ServiceDesk.Chat.Transcript
{
    public class ChatPublisherTest 
	{
	}
}
