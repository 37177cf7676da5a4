/*
 * Defines a resource fragment with a single Email string property, the data a forgotten-password
 * request carries; it declares no constructors or logic of its own.
 */
using Renridor.ServiceDesk.Infrastructure;
using System.Web;
using Renridor.ServiceDesk.Infrastructure.Core;

using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class ForgottenPasswordResource : ResourceRepresentationFragment<ForgottenPasswordResource>
    {
        public readonly Property<string> Email = new Property<string>();
    }
}
