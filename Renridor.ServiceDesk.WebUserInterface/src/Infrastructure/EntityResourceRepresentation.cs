namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    using Newtonsoft.Json;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
    using Renridor.ServiceDesk.Infrastructure.Domain;
    using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

    /// <summary>
    /// Base class for all web resource representations that represent real entities
    /// </summary>
    /// <typeparam name="TEntityType">
    /// The actual entity type the resource representation represents
    /// </typeparam>
    /// <typeparam name="TResourceType">
    /// The real resource representation type. (simulates covariant return types)
    /// </typeparam>
    public class EntityResourceRepresentation<TEntityType, TResourceType> : ResourceRepresentation<TResourceType>
        where TEntityType : IEntity
        where TResourceType : ResourceRepresentation<TResourceType>
    {
        private TEntityType _representedEntity = default(TEntityType);

        public EntityResourceRepresentation()
        { }

        public EntityResourceRepresentation(ResourceUriBase resourceDefinition)
            : base(resourceDefinition)
        { }

        /// <summary>
        /// Property to easily access the actual entity the representation represents
        /// </summary>
        [JsonIgnore]
        public TEntityType RepresentedEntity
        {
            get
            {
               return this._representedEntity;
            }
            protected set
            {
                this._representedEntity = value;
            }
        }
    }
}
