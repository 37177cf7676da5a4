/*
 * Exposes the stored settings for importing users from Active Directory as a resource with two
 * URIs: a collection URI and a single-schema ID URI. Each handler resolves its collaborators from
 * the IoC container on every call, and asks RequestedResource which URI matched. GET reports
 * whether the schema exists. POST on the collection creates and validates a new schema inside a
 * transaction. POST on an ID URI runs the import with the stored settings. PUT overwrites an
 * existing schema, and DELETE removes one or more schemas through the base class's default delete.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    using System;
    using System.Net;
    using Renridor.ServiceDesk.Infrastructure.Core;
    using Renridor.ServiceDesk.Infrastructure.DataAccess;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
    using Renridor.ServiceDesk.Infrastructure.Domain;
    using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
    using Renridor.ServiceDesk.HelpDesk.ImportExport;

    [ResourceHandler(typeof(ActiveDirectoryImportSchemaResourceURI), typeof(ActiveDirectoryImportSchemaIDResourceURI))]
    [Component]
    public class ActiveDirectoryImportSchemaResourceHandler : ResourceHandlerBase
    {
        #region Methods

        /// <summary>
        /// Returns a schema representation with no URI bound, so no stored entity stands behind it.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new ActiveDirectoryImportSchemaResource();
        }

        /// <summary>
        /// All of GET's work happens in GetResourceBase, which covers both URI shapes and the
        /// not-found case.
        /// </summary>
        [ResourceGetHandler]
        public object GetHandler()
        {
            return (GetResourceBase());
        }

        /// <summary>
        /// What POST does depends on which URI matched: the collection URI creates a schema, the ID
        /// URI starts an import, and any other URI is answered 403.
        /// </summary>
        [ResourcePostHandler]
        public object PostHandler(ActiveDirectoryImportSchemaResource data)
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();

            if (requestedResource.IsResourceType(typeof(ActiveDirectoryImportSchemaResourceURI)))
            {
                // Declared outside the transaction block so the ID, read after commit, is still
                // there when the 201 response is built after the block ends.
                long newID;
                var uow = IoC.Container.Resolve<IUnitOfWork>();
                using (ITransaction transaction = uow.BeginTransaction())
                {
                    var entityFactory = IoC.Container.Resolve<IEntityFactory>();

                    var newEntity = entityFactory.CreateEntity<ImportUsersFromActiveDirectorySchema>();
                    // The incoming values are copied onto the fresh entity before validation, so
                    // validation judges what the client sent.
                    data.CopyTo(newEntity);

                    ValidationResult checkinResult = newEntity.ValidateForCheckin();
                    // On failure this returns before Add and Commit, so the transaction leaves the
                    // using block without being committed and nothing is saved.
                    if (!checkinResult.IsValid)
                    {
                        // The error representation echoes the submitted data, and its Errors array
                        // holds a single string built from the whole validation result.
                        return new ExtendedResRep(data)
                        {
                            Errors = new[] { new ValidationStringifier(checkinResult).Message }
                        };
                    }

                    var dr = IoC.Container.Resolve<IDataRepository>();

                    // save the new entity to data store 
                    dr.Add(newEntity);

                    //commit transaction
                    transaction.Commit();

                    //this is to get the ID of the newly saved entity so we can use it in our URL.
                    newID = newEntity.ID;
                }

                // The new schema is answered 201, with a representation bound to its ID URI; for
                // example, a saved ID of 42 gives ActiveDirectoryImportSchemaIDResourceURI(42).
                SetStatusCode(HttpStatusCode.Created);
                return new ActiveDirectoryImportSchemaResource(new ActiveDirectoryImportSchemaIDResourceURI(newID));

            }
 

            //strange implementation, but there is only one Post for a single row!
            if (requestedResource.IsResourceType(typeof(ActiveDirectoryImportSchemaIDResourceURI)))
            {

                // get repository for entity
                var ItemRep = IoC.Container.Resolve<ImportUsersFromActiveDirectorySchemaRepository>();

                // get id of entity to update
                long id = requestedResource.GetResource<ActiveDirectoryImportSchemaIDResourceURI>().GetLongUriVariableValue("ID");

                // The schema is only read here, so no transaction is opened.
                var item = ItemRep.GetByID(id);

                // The connection settings, filter and translation are taken from the stored
                // schema, not from the posted body.
                string translation = item.Translation;
                string path = item.Path;
                string username = item.Username;
                string password = item.Password;
                string filter = item.Filter;

                try
                {
                    // The using block disposes the importer even when Import throws, before the
                    // catch below runs.
                    using (var adAction = new Renridor.ServiceDesk.HelpDesk.ImportExport.ImportUsersFromActiveDirectory(path, username, password, filter, new UserPropertyTranslator(translation)))
                    {
                        adAction.Import(item.UserTemplateBase);
                    }

                }
                catch (Exception ex)
                {
                    // Any exception is logged and turned into an error representation that carries
                    // ex.Message; the exception does not propagate, and no status code is set on
                    // this path.
                    Logger.Error(this, ex, "Error importing users from Active Directory");
                    return new ExtendedResRep(data) { Errors = new[] { "Active Director operation has failed: " + ex.Message } };
                }

                // A successful import is answered 200 with no body.
                SetStatusCode(HttpStatusCode.OK);
                return null;
            }
 

            // Neither URI shape matched, so the answer is 403 with no body.
            SetStatusCode(HttpStatusCode.Forbidden);
            return null;
        }

        /// <summary>
        /// Handles PUT on the ID URI only, taking the ID from its "ID" variable; on success it
        /// returns null without setting a status code.
        /// </summary>
        [ResourcePutHandler]
        public object PutHandler(ActiveDirectoryImportSchemaResource data)
        {
            // get the requested resource instance from the container
            var requestedResource = IoC.Container.Resolve<RequestedResource>();

            // get repository for entity
            var ItemRep = IoC.Container.Resolve<ImportUsersFromActiveDirectorySchemaRepository>();

            // get id of entity to update
            long id = requestedResource.GetResource<ActiveDirectoryImportSchemaIDResourceURI>().GetLongUriVariableValue("ID");
            var uow = IoC.Container.Resolve<IUnitOfWork>();
            // The load, the validation and the save all run inside one transaction, and only an
            // explicit Commit persists them.
            using (ITransaction transaction = uow.BeginTransaction())
            {
                var item = ItemRep.GetByID(id);

                // Incoming values overwrite the loaded entity before validation. An unknown ID is
                // answered not found.
                if (item == null)
                {
                    return new ExtendedResRep(new ActiveDirectoryImportSchemaResource()) { Errors = new[] { ResourceNotFoundLabels.ActiveDirectoryImportSchemaNotFoundOrDeleted.ToString() } };
                }
                data.CopyTo(item);

                ValidationResult checkinResult = item.ValidateForCheckin();
                if (!checkinResult.IsValid)
                {
                    // Unlike POST, this validation-error representation wraps no resource.
                    return new ExtendedResRep()
                    {
                        Errors = new[] { new ValidationStringifier(checkinResult).Message }
                    };
                }

                var dr = IoC.Container.Resolve<IDataRepository>();

                // save the new entity to data store 
                dr.Add(item);

                //commit transaction
                transaction.Commit();
            }
            return null;
        }

        /// <summary>
        /// Several IDs may be passed in one URI; for example, "3,7" gives [3, 7], and each of them
        /// goes to the base class delete.
        /// </summary>
        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            // get the requested resource instance from the container
            var requestedResource = IoC.Container.Resolve<RequestedResource>();

            // parse the array of resource IDs which are comma-seperated
            long[] ids = requestedResource.GetResource<ActiveDirectoryImportSchemaIDResourceURI>().GetUriVariableValueArray("ID");

            // call internal delete handler
            return this.DefaultDeleteHandler<ImportUsersFromActiveDirectorySchema>(ids);
        }

        /// <summary>
        /// For an ID URI, this checks that the schema exists and binds the representation to that
        /// URI, or returns an empty one with the not-found label. For the collection URI it returns
        /// an empty representation. Any other URI throws ApplicationException.
        /// </summary>
        private static ExtendedResRep GetResourceBase()
        {
            // get repository for import schema entities
            var dltemplateRep = IoC.Container.Resolve<ImportUsersFromActiveDirectorySchemaRepository>();

            // get the requested resource instance from the container
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            if (requestedResource.IsResourceType(typeof(ActiveDirectoryImportSchemaIDResourceURI)))
            {
                // by ID
                var item =
                    dltemplateRep.GetByID(
                    requestedResource.GetResource<ActiveDirectoryImportSchemaIDResourceURI>().
                    GetLongUriVariableValue("ID"));

                if (item != null)
                {
                    return new ExtendedResRep(new ActiveDirectoryImportSchemaResource(requestedResource.GetResource<ActiveDirectoryImportSchemaIDResourceURI>()));
                }
                return new ExtendedResRep(new ActiveDirectoryImportSchemaResource())
                {
                    Errors =
                        new[] { ResourceNotFoundLabels.ActiveDirectoryImportSchemaNotFoundOrDeleted.ToString() }
                };
            }
            if (requestedResource.IsResourceType(typeof(ActiveDirectoryImportSchemaResourceURI)))
            {
                return new ExtendedResRep(new ActiveDirectoryImportSchemaResource());
            }
            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
        }

        #endregion
    }
}
