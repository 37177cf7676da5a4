/*
 * Builds a list of category representations with one CategoryResource per matching Category. Each
 * item is built from its own by-ID URI. The parameterless constructor filters live categories
 * using the query values of the current request's CategoriesResourceURI. The other constructor
 * takes a CategoriesDeletedResourceURI and filters deleted categories with its query values. Both
 * leave Items as an array, empty when nothing matches, never null.
 */
using System.Collections;
using System.Collections.Generic;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    /// <summary>
    /// Representation of the <see cref="Category"/> entity.
    /// </summary>
    public class CategoriesResource : ResourceRepresentation<CategoriesResource>
    {
        /// <summary>
        /// Collection of categories.
        /// </summary>
        public readonly Property<CategoryResource[]> Items = new Property<CategoryResource[]>();

        /// <summary>
        /// Creates new instance of <see cref="CategoriesResource"/>.
        /// </summary>
        public CategoriesResource()
            : base(new CategoriesResourceURI())
        {
            // The base receives a new CategoriesResourceURI, but the filter comes from the request
            // being served. Constructing this outside a request therefore needs a
            // RequestedResource registered in the container that holds a CategoriesResourceURI.
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            CategoriesResourceURI resourceURI = requestedResource.GetResource<CategoriesResourceURI>();
            CategoryRepository repository = IoC.Container.Resolve<CategoryRepository>();
            // GetByFilter's result goes through Initialise, which casts each element to Category
            // as it loops.
            Initialise(repository.GetByFilter(resourceURI.GetQueryValueVariables()));
        }

        /// <summary>
        /// Creates new instance of <see cref="CategoriesResource"/>.
        /// </summary>
        /// <param name="resourceURI">Resource Uri</param>
        public CategoriesResource(CategoriesDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<CategoryRepository>();
            List<CategoryResource> resources = new List<CategoryResource>();
            // The deleted overload filters with its own URI's query values rather than the current
            // request's, and builds the list inline instead of calling Initialise.
            foreach (Category entity in repository.GetDeletedByFilter(resourceURI.GetQueryValueVariables()))
            {
                // Deleted categories get CategoryByIdDeletedResourceURI, so each entry describes
                // the deleted view of that category.
                CategoryResource categoryResource = new CategoryResource(new CategoryByIdDeletedResourceURI(entity.ID));
                resources.Add(categoryResource);
            }
            Items.Value = resources.ToArray();
        }

        /// <summary>
        /// Every element of entities must be a Category, or the foreach cast throws
        /// InvalidCastException. An empty list yields an empty Items array.
        /// </summary>
        private void Initialise(IList entities)
        {
            List<CategoryResource> resources = new List<CategoryResource>();
            foreach (Category entity in entities)
            {
                // Live categories use CategoryByIdResourceURI, the counterpart of the deleted-item
                // URI in the other constructor.
                CategoryResource resource = new CategoryResource(new CategoryByIdResourceURI(entity.ID));
                resources.Add(resource);
            }
            Items.Value = resources.ToArray();
        }
    }
}
