/*
 * Carries a document type's ID and HTML-encoded name as a fragment that is embedded in other
 * representations.
 */
using Renridor.ServiceDesk.Infrastructure.Core;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class DocumentTypeFragment : ResourceRepresentationFragment<DocumentTypeFragment>
    {
        public readonly Property<long?> ID = new Property<long?>();
        public readonly Property<string> Name = new Property<string>();

        public DocumentTypeFragment()
        {}

        public DocumentTypeFragment(long? id, string name)
        {
            ID.Value = id;
            Name.Value = HtmlTagConverter.HtmlEncode(name); 
        }
    }
}
