/*
 * Represents a list of contact templates as an Items array of ContactTemplateResource. One
 * constructor takes the templates returned by ContactTemplateRepository.GetFiltered for the URI's
 * query variables, the other takes every deleted template; the parameterless constructor leaves
 * Items unset.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    using WebUserInterface.ResourceDefinitions;
    using HelpDesk;
    using Renridor.ServiceDesk.Infrastructure.Core;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

    public class ContactTemplatesResource
        : ResourceRepresentation<ContactTemplatesResource>
    {
        public readonly Property<ContactTemplateResource[]> Items = new Property<ContactTemplateResource[]>();

        public ContactTemplatesResource()
        {
            
        }

        public ContactTemplatesResource(ContactTemplatesResourceURI resourceURI): base(resourceURI)
        {
            var resources = new System.Collections.Generic.List<ContactTemplateResource>();

            var contactTemplateRepository = IoC.Container.Resolve<ContactTemplateRepository>();
            // The query variables go to GetFiltered unchanged; each item is built from a by-ID URI
            // rather than from the template already loaded, in the order the repository returns
            // them.
            foreach (ContactTemplate mailingListEntry in contactTemplateRepository.GetFiltered(resourceURI.GetQueryValueVariables()))
            {
                resources.Add(new ContactTemplateResource(new ContactTemplateByIdResourceURI(mailingListEntry.ID)));
            }
            Items.Value = resources.ToArray();
        }

        public ContactTemplatesResource(ContactTemplatesDeletedResourceURI resourceURI) : base(resourceURI)
        {
            var resources = new System.Collections.Generic.List<ContactTemplateResource>();

            var contactTemplateRepository = IoC.Container.Resolve<ContactTemplateRepository>();
            foreach (ContactTemplate template in contactTemplateRepository.GetAllDeletedTemplates())
            {
                // Items from this constructor are addressed through the deleted-by-ID URI.
                resources.Add(new ContactTemplateResource(new ContactTemplateByIdDeletedResourceURI(template.ID)));
            }
            Items.Value = resources.ToArray();
        }
    }
}
