/*
 * Maps a ClosureClassification entity to and from a web resource with Name and Deleted properties.
 * Each constructor chooses its URI for the base class and loads an entity in one of three ways:
 * new from the factory, active by ID, or deleted by ID. Initialise then fills the properties from
 * that entity, and CopyTo writes only the name back.
 */
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;


namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class ClosureClassificationResource : ResourceRepresentation<ClosureClassificationResource>
    {
        public readonly Property<string> Name = new Property<string>();
        public readonly Property<bool> Deleted = new Property<bool>();

        public ClosureClassificationResource() : base(new ClosureClassificationResourceURI())
        {
            
            IEntityFactory factory = IoC.Container.Resolve<IEntityFactory>();
            // A new entity from the factory supplies the defaults shown for a blank form.
            this.Initialise(factory.CreateEntity<ClosureClassification>());
        }

        public ClosureClassificationResource(ClosureClassificationByIdResourceURI resourceURI) : base(resourceURI)
        {
            ClosureClassificationRepository repository = IoC.Container.Resolve<ClosureClassificationRepository>();
            this.Initialise(repository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

         public ClosureClassificationResource(ClosureClassificationByIdDeletedResourceURI resourceURI) : base(resourceURI)
        {
            ClosureClassificationRepository repository = IoC.Container.Resolve<ClosureClassificationRepository>();
            // GetDeletedByID is used so this URI resolves a deleted classification.
            this.Initialise(repository.GetDeletedByID(resourceURI.GetLongUriVariableValue("ID")));
        }


        public void CopyTo(ClosureClassification entity)
        {
            // The value is trimmed, then HTML-decoded. For example, "  A &amp; B " becomes "A &
            // B". ID and Deleted are never written back.
            entity.Name = WebUtility.HtmlDecode(this.Name.Value.Trim());
        }

        private void Initialise(ClosureClassification entity)
        {
            this.ID.Value = entity.ID;
            // The name is encoded on the way out and decoded in CopyTo, so an unchanged name
            // returns to its stored form.
            this.Name.Value = HtmlTagConverter.HtmlEncode(entity.Name);
            this.Deleted.Value = entity.Deleted;
        }
    }
}
