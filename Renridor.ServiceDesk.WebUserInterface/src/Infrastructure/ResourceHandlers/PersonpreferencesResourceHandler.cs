/*
 * Registers a component that handles the Personpreferences resource; both its GET handler and its
 * empty resource return null.
 */
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
	[Component]
	[ResourceHandler(typeof(Personpreferences))]
	public class PersonpreferencesResourceHandler : ResourceHandlerBase
	{
		[ResourceGetHandler]
		public object GetHandler()
		{
			return null;
		}

		public override object GetEmptyResource()
		{
			return null;
		}
	}
}
