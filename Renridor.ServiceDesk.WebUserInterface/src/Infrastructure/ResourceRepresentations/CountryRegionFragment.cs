/*
 * Holds a country or region's ID and name as a representation fragment. The two-argument
 * constructor HTML-encodes the name before storing it, but stores the ID unchanged.
 */
using Renridor.ServiceDesk.Infrastructure.Core;


namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class CountryRegionFragment : ResourceRepresentationFragment<CountryRegionFragment>
    {
        public readonly Property<long?> ID = new Property<long?>();
        public readonly Property<string> Name = new Property<string>();

        public CountryRegionFragment()
        {
        }

        public CountryRegionFragment(long? id, string name)
        {
            ID.Value = id;
            Name.Value = HtmlTagConverter.HtmlEncode(name);
        }
    }
}
