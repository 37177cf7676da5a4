using System.Linq;
using System.Text;
using System.IO;

using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.ImportExport;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// Represents the handler for the <see cref="ImportContactsFromFileResourceURI"/>.
    /// </summary>
    [Renridor.ServiceDesk.Infrastructure.DependencyInjection.Component()]
    [ResourceHandler(typeof(ImportContactsFromFileResourceURI))]
    public class ImportContactsFromFileResourceHandler : ResourceHandlerBase
    {
        /// <summary>
        /// Handles GET method.
        /// </summary>
        /// <returns>Requested resource.</returns>
        [ResourceGetHandler()]
        public object GetHandler()
        {
            return GetResourceBase();
        }

        /// <summary>
        /// Returns empty resource object.
        /// </summary>
        /// <returns></returns>
        public override object GetEmptyResource()
        {
            return new ImportContactsFromFileResource();
        }

        /// <summary>
        /// Handles POST method.
        /// </summary>
        /// <param name="data">Data transfer object extracted from the incoming request.</param>
        /// <returns></returns>
        [ResourcePostHandler()]
        public object PostHandler(ImportContactsFromFileResource data)
        {
            // The template is looked up by the ID sent in the request, and the uploaded file
            // content arrives as a string.
            ContactTemplateRepository contactTemplateRepository = IoC.Container.Resolve<ContactTemplateRepository>();
            ContactTemplate template = contactTemplateRepository.GetByID(data.ContactTemplate.Value.ID.Value.Value);

            // The file text is re-encoded as UTF-8 bytes so the importer can read it as a stream,
            // with the translation mapping request fields to user properties.
            ImportUsersFromFile import = new ImportUsersFromFile(new MemoryStream(Encoding.UTF8.GetBytes(data.File.Value)), new UserPropertyTranslator(data.Translation.Value));
            import.Import(template);

            // The response is always empty; the import result is not reported back to the client.
            return null;
        }

        /// <summary>
        /// The core method for handling the GET method.
        /// </summary>
        /// <returns>Requested resource.</returns>
        private static ExtendedResRep GetResourceBase()
        {
            ImportContactsFromFileResource resource = new ImportContactsFromFileResource();

            return new ExtendedResRep(resource);
        }
    }
}
