/*
 * Lists document templates. Each constructor asks the repository for templates matching the URI's
 * query-string variables and wraps each one in its own by-ID representation. The live and deleted
 * URIs use separate repository queries and separate child URI types, so each item points to the
 * same kind of resource as the list.
 */
using System.Collections.Generic;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.HelpDesk.Documents;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	public class DocumentTemplatesResource : ResourceRepresentation<DocumentTemplatesResource>
	{
		public readonly Property<DocumentTemplateResource[]> Items = new Property<DocumentTemplateResource[]>();

		/// <summary>
		/// Leaves Items unset; only the URI-based constructors fill it.
		/// </summary>
		public DocumentTemplatesResource()
		{
		}

		public DocumentTemplatesResource(DocumentTemplatesResourceURI resourceURI)
			: base(resourceURI)
		{
			var documentTemplateResource = new List<DocumentTemplateResource>();

			var repository = IoC.Container.Resolve<DocumentTemplateRepository>();
			// Every template is cast to DocumentTemplate while iterating. Only its ID is used, to
			// build a child representation with its own by-ID URI.
			foreach (DocumentTemplate documentTemplate in repository.GetByFilter(resourceURI.GetQueryValueVariables()))
			{
				documentTemplateResource.Add(new DocumentTemplateResource(new DocumentTemplateByIdResourceURI(documentTemplate.ID)));
			}

			Items.Value = documentTemplateResource.ToArray();
		}
        public DocumentTemplatesResource(DocumentTemplatesDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var documentTemplateResource = new List<DocumentTemplateResource>();

            var repository = IoC.Container.Resolve<DocumentTemplateRepository>();
            // The deleted list reads GetDeletedByFilter and links each item through the deleted
            // by-ID URI, so a deleted template is never addressed by its live URI.
            foreach (var documentTemplate in repository.GetDeletedByFilter(resourceURI.GetQueryValueVariables()))
            {
                documentTemplateResource.Add(new DocumentTemplateResource(new DocumentTemplateByIdDeletedResourceURI(documentTemplate.ID)));
            }

            Items.Value = documentTemplateResource.ToArray();
        }
	}
}
