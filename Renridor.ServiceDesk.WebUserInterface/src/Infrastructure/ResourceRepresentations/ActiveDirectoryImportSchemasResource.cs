/*
 * Builds a collection representation listing every schema returned by
 * ImportUsersFromActiveDirectorySchemaRepository.GetAll(), each as a child resource addressed only
 * by its ID. The parameterless constructor does all the work, resolving the request and the
 * repository from the IoC container, and Initialise then fills Items.
 */
using System.Collections;
using System.Collections.Generic;
using Renridor.ServiceDesk.HelpDesk.ImportExport;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class ActiveDirectoryImportSchemasResource : ResourceRepresentation<ActiveDirectoryImportSchemaResource>
    {
        /// <summary>
        /// Holds the child representations and is set once, by Initialise.
        /// </summary>
        public readonly Property<ActiveDirectoryImportSchemaResource[]> Items = new Property<ActiveDirectoryImportSchemaResource[]>();


        public ActiveDirectoryImportSchemasResource()
            : base(new ActiveDirectoryImportSchemasResourceURI())
        {
            // Constructs 1 resources
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            // The return value is discarded; the call is made only for its own effect.
            requestedResource.GetResource<ActiveDirectoryImportSchemasResourceURI>();

            // Dependencies
            var importSchemaRepository = IoC.Container.Resolve<ImportUsersFromActiveDirectorySchemaRepository>();

            // Initialize this
            Initialise(importSchemaRepository.GetAll());
        }

        private void Initialise(IList entities)
        {
            var resourceReps = new List<ActiveDirectoryImportSchemaResource>();
            // The foreach casts each element of the non-generic list to
            // ImportUsersFromActiveDirectorySchema, so an element of another type throws
            // InvalidCastException here.
            foreach (ImportUsersFromActiveDirectorySchema activeDirectoryImportSchema in entities)
            {
                // Each child is built from its ID URI alone, not from the schema's other fields.
                var activeDirectoryEnabledResource = new ActiveDirectoryImportSchemaResource(
                    new ActiveDirectoryImportSchemaIDResourceURI(activeDirectoryImportSchema.ID));
                resourceReps.Add(activeDirectoryEnabledResource);
            }

            // Items keeps the order of GetAll, and an empty repository gives an empty array.
            Items.Value = resourceReps.ToArray();
        }
    }
}
