/*
 * Represents a category for the web layer. Each constructor fills Name, Deleted and the inherited
 * ID from one entity: a new one from the factory for the bare URI, a live one by ID, or a deleted
 * one by ID. CopyTo writes only the name back. Names are HTML-encoded going out and decoded coming
 * in.
 */
using System.Net;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class CategoryResource : ResourceRepresentation<CategoryResource>
    {
        public readonly Property<string> Name = new Property<string>();
        public readonly Property<bool> Deleted = new Property<bool>();

        public CategoryResource() : base(new CategoryResourceURI())
        {
            var factory = IoC.Container.Resolve<IEntityFactory>();
            var entity = factory.CreateEntity<Category>();
            this.Initialise(entity);
        }

        public CategoryResource(CategoryByIdResourceURI resourceURI) : base(resourceURI) 
        {
            var repository = IoC.Container.Resolve<CategoryRepository>();
            // The ID is read as a long from the URI's "ID" variable.
            this.Initialise(repository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public CategoryResource(CategoryByIdDeletedResourceURI resourceURI) : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<CategoryRepository>();
            this.Initialise(repository.GetDeletedByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public void CopyTo(Category entity)
        {
            // The name is trimmed and then decoded, so "  A &amp; B " is stored as "A & B";
            // Deleted is never copied back.
            entity.Name = WebUtility.HtmlDecode(this.Name.Value.Trim());
        }

        private void Initialise(Category entity)
        {
            this.ID.Value = entity.ID;
            this.Name.Value = HtmlTagConverter.HtmlEncode(entity.Name);
            this.Deleted.Value = entity.Deleted;
        }
    }
}
