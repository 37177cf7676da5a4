/*
 * Carries a contact import form: the file and translation strings, the result messages, and a
 * contact template that the constructor creates empty.
 */
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class ImportContactsFromFileResource : ResourceRepresentation<ImportContactsFromFileResource>
    {
        public readonly Property<string> Translation = new Property<string>();
        public readonly Property<string> File = new Property<string>();
        public readonly Property<string[]> ImportResultMessages = new Property<string[]>();
        public readonly Property<ContactTemplateResource> ContactTemplate = new Property<ContactTemplateResource>();

        public ImportContactsFromFileResource()
            : base(new ImportContactsFromFileResourceURI())
        {
            // Starts with an empty template object, so ContactTemplate is not null on a new form.
            ContactTemplate.Value = new ContactTemplateResource();
        }
    }
}
