/*
 * Carries an incident-related ID and display name as a resource fragment. The two-argument
 * constructor HTML-encodes the name, so Name holds encoded text when set through it, while the
 * parameterless constructor leaves both values unset.
 */
using Renridor.ServiceDesk.Infrastructure;
using Renridor.ServiceDesk.Infrastructure.Core;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class IncidentTemporalFragment : ResourceRepresentationFragment<IncidentTemporalFragment>
    {
        #region METHODS
        public IncidentTemporalFragment()
        { }

        public IncidentTemporalFragment(long? id, string name)
        {
            ID.Value = id;
            Name.Value = HtmlTagConverter.HtmlEncode(name);
        }
        #endregion

        #region PROPERTIES
        public readonly Property<long?> ID = new Property<long?>();
        public readonly Property<string> Name = new Property<string>();
        #endregion
    }
}
