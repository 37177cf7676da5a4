/*
 * Holds a full name, an email address and a help desk name as a resource representation. The
 * constructor sets all three to empty strings, so a new instance starts with blank values rather
 * than nulls.
 */
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Core;
using System.Security.Principal;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class InstanceResource
        : ResourceRepresentation<InstanceResource>
    {
        #region METHODS

        public InstanceResource()
        {
			FullName.Value = "";
			Email.Value = "";
			HelpDeskName.Value = "";
        }

        #endregion

        #region PROPERTIES
        public readonly Property<string> FullName = new Property<string>();
        public readonly Property<string> Email = new Property<string>();
        public readonly Property<string> HelpDeskName = new Property<string>();
        #endregion
        
    }
}
