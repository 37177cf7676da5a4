/*
 * Defines two resource representation fragments whose members are Property holders, so each value
 * is read or set through Value. LanguageFragment's two-argument constructor HTML-encodes the name
 * before storing it, and its parameterless constructor leaves both properties unset.
 */
using Renridor.ServiceDesk.Infrastructure.Core;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class LoginResource : ResourceRepresentationFragment<LoginResource>
    {
        public readonly Property<string> Username = new Property<string>();
        public readonly Property<string> Password = new Property<string>();
        public readonly Property<string> Token = new Property<string>();
        public readonly Property<long> AuthenticatedUserID = new Property<long>();
        public readonly Property<string> StartingURL = new Property<string>();
    }

    public class LanguageFragment : ResourceRepresentationFragment<LanguageFragment>
    {
        public readonly Property<long?> ID = new Property<long?>();
        public readonly Property<string> Name = new Property<string>();

        public LanguageFragment()
        {
            
        }

        public LanguageFragment(long? id, string name)
        {
            ID.Value = id;
            // Encoding happens here, so a name containing angle brackets is stored in escaped
            // form.
            Name.Value = HtmlTagConverter.HtmlEncode(name);
        }
    }
}
