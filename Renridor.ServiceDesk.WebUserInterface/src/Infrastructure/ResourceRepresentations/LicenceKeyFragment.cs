/*
 * Describes one licence key by ID and display name for listing. When built through the
 * two-argument constructor, the name is HTML-encoded and Key is set to an empty string, so such a
 * fragment carries no key text.
 */
using Renridor.ServiceDesk.Infrastructure;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class LicenceKeyFragment 
        : ResourceRepresentationFragment<LicenceKeyFragment>
    {
        #region METHODS
        
        public LicenceKeyFragment()
        { }

        public LicenceKeyFragment(long? id, string name)
        {
            ID.Value = id;
            Name.Value = HtmlTagConverter.HtmlEncode(name);
            Key.Value = string.Empty;
        }
        #endregion

        #region PROPERTIES

        public readonly Property<long?> ID = new Property<long?>();
        public readonly Property<string> Name = new Property<string>();
        public readonly Property<string> Key = new Property<string>();
        #endregion
    }
}
