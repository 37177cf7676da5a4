/*
 * Serves team records through the web resource API. GET, POST, PUT and DELETE requests for the
 * three URI kinds in the attribute reach the methods marked with the matching handler attributes.
 * Each handler resolves the current RequestedResource from the IoC container, branches on its URI
 * type and loads BusinessUnit or BusinessUnitTemplate entities through repositories. Reads wrap a
 * TeamResource in an ExtendedResRep and put a not-found label in Errors, rather than throwing,
 * when the entity is missing or in the wrong state. Writes copy the posted TeamResource onto an
 * entity, check it with ValidateForCheckin, and add it to IDataRepository inside a transaction
 * that is committed only after validation passes.
 */
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;


namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{

    /// <summary>
    /// Binds this handler to live team URIs by ID, to template URIs for creating a team, and to
    /// deleted-team URIs. In PutHandler, every URI other than the deleted kind is read as a
    /// TeamIDResourceURI.
    /// </summary>
    [ ResourceHandler( typeof( TeamIDResourceURI ), typeof( TeamTemplateIDResourceURI ), typeof( TeamByIdDeletedResourceURI ) ) ]
    [ Component ]
    public class TeamResourceHandler : ResourceHandlerBase
    {

        /// <summary>
        /// Supplies a blank TeamResource as the override ResourceHandlerBase requires.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new TeamResource();
        }


        [ ResourceGetHandler ]
        public object GetHandler()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();

            // Live-team branch: the entity must exist, must not be Deleted and must have
            // BusinessUnitType.Team. A deleted team, or another unit type with the same ID, gives
            // the TeamNotFoundOrDeleted error instead of data.
            if ( requestedResource.IsResourceType( typeof( TeamIDResourceURI ) ) )
            {
                BusinessUnitRepository teamRepo = IoC.Container.Resolve<BusinessUnitRepository>();

                BusinessUnit item = teamRepo.GetByID( requestedResource.GetResource<TeamIDResourceURI>().GetLongUriVariableValue( "ID" ) );
                if ( item != null && !item.Deleted && item.BusinessUnitType == BusinessUnitType.Team )
                {
                    // The representation is built from the URI, not from item; item only decides
                    // whether the team qualifies.
                    return new ExtendedResRep( new TeamResource( requestedResource.GetResource<TeamIDResourceURI>() ) );
                }
                else
                {
                    var r = new TeamResource();
                    // The error goes out with an empty TeamResource in a normal response body, and
                    // no status code is set here.
                    return new ExtendedResRep( r ) { Errors = new[] { ResourceNotFoundLabels.TeamNotFoundOrDeleted.ToString() } };
                }
            }
            else if ( requestedResource.IsResourceType( typeof( TeamTemplateIDResourceURI ) ) )
            {
                BusinessUnitTemplateRepository templateRepo = IoC.Container.Resolve<BusinessUnitTemplateRepository>();

                BusinessUnitTemplate item = templateRepo.GetByID( requestedResource.GetResource<TeamTemplateIDResourceURI>().GetLongUriVariableValue( "ID" ) );
                if ( item != null && item.BusinessUnitType == BusinessUnitType.Team )
                {
                    return new ExtendedResRep( new TeamResource( requestedResource.GetResource<TeamTemplateIDResourceURI>() ) );
                }
                else
                {
                    var r = new TeamResource();
                    return new ExtendedResRep( r ) { Errors = new[] { ResourceNotFoundLabels.TeamCannotBeCreatedWithInvalidTemplate.ToString() } };
                }
            }
            else if ( requestedResource.IsResourceType( typeof( TeamByIdDeletedResourceURI ) ) )
            {
                BusinessUnitRepository teamRepo = IoC.Container.Resolve<BusinessUnitRepository>();

                BusinessUnit item = teamRepo.GetByID( requestedResource.GetResource<TeamByIdDeletedResourceURI>().GetLongUriVariableValue( "ID" ) );
                if ( item != null && item.Deleted && item.BusinessUnitType == BusinessUnitType.Team )
                {
                    return new ExtendedResRep( new TeamResource( requestedResource.GetResource<TeamByIdDeletedResourceURI>() ) );
                }
                else 
                {
                    var r = new TeamResource();
                    return new ExtendedResRep( r ) { Errors = new[] { ResourceNotFoundLabels.TeamNotFoundOrUnDeleted.ToString() } };
                }
            }
            else
                throw new System.ApplicationException( "Cannot find proper initializer for resource: " + requestedResource.Resource.ToString() );
        }


        [ ResourcePostHandler ]
        public object PostHandler( TeamResource data )
        {
            long id;

            // The transaction is opened before anything is read, so the template lookup, the Add
            // and the Commit all share it.
            var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
            using ( ITransaction txn = unitOfWork.BeginTransaction() ) /* issue all changes within single transaction */
            {

                var requestedResource = IoC.Container.Resolve<RequestedResource>();
	
                // testing the resource to decide if new record is to be created or one is updated
                BusinessUnit item;

               // Only template URIs can create a team. Posting to an ID URI throws instead of
               // updating; updates go through PutHandler.
               if ( requestedResource.IsResourceType( typeof( TeamTemplateIDResourceURI ) ) )
                {
                    var templateRepo = IoC.Container.Resolve<BusinessUnitTemplateRepository>();

                    long templateid = requestedResource.GetResource<TeamTemplateIDResourceURI>().GetLongUriVariableValue( "ID" );
                    BusinessUnitTemplate item1 = templateRepo.GetByID( templateid );
                    // A missing template, or one of another unit type, does not reject the
                    // request. A blank BusinessUnit is resolved from the container instead, so the
                    // posted data alone defines the new team.
                    if ( item1 != null && item1.BusinessUnitType == BusinessUnitType.Team )
                    {
                        item = item1.ConstructEntity();
                    }
                    else
                    {
                        item = IoC.Container.Resolve<BusinessUnit>();
                    }
                    // The posted values are copied after construction, so they override the
                    // template's values.
                    data.CopyTo( item );
                }               
                else
                    throw new System.ApplicationException( "wrong handler for this URI invoked" );
               

                //validate before commiting
                ValidationResult validationResult = item.ValidateForCheckin();
                // On failure the method returns before Commit and hands back the posted data with
                // the validation message.
                if ( !validationResult.IsValid )
                {
                    return new ExtendedResRep( data ) { Errors = new[] { new ValidationStringifier( validationResult ).Message } };
                }

                var repository = IoC.Container.Resolve<IDataRepository>();
                repository.Add( item );

                // Commit transaction
                txn.Commit();
                // id is captured inside the block because item goes out of scope with it; the
                // response below is built from this value.
                id = item.ID;
            }

            // 201 is set only on the success path, so validation failures above leave the status
            // unchanged.
            SetStatusCode( HttpStatusCode.Created );   // 201 Created

            // The response points at the new team through a TeamIDResourceURI built from id.
            return new ExtendedResRep( new TeamResource( new TeamIDResourceURI( id ) ) );
        }

        [ ResourcePutHandler ]
        public object PutHandler( TeamResource data )
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            var teamRepository = IoC.Container.Resolve<BusinessUnitRepository>();
            var teamDataRepository = IoC.Container.Resolve<IDataRepository>();
            var teamUnitOfWork = IoC.Container.Resolve<IUnitOfWork>();

            // Deleted-team URIs mean restore. The URI may list several IDs, and each one has its
            // Deleted flag set back to false; the request body is not used.
            if ( requestedResource.IsResourceType( typeof( TeamByIdDeletedResourceURI ) ) )
            {
                long[] ids = requestedResource.GetResource<TeamByIdDeletedResourceURI>().GetUriVariableValueArray( "ID" );
                // Every ID is checked before any change, so one unknown ID rejects the whole batch
                // and nothing is restored. This pass tests only that the entity exists, not its
                // unit type or Deleted flag.
                foreach ( long id in ids )
                {
                    if ( teamRepository.GetByID( id ) == null )
                    {
                        return new ExtendedResRep( new TeamResource() ) { Errors = new[] { ResourceNotFoundLabels.TeamNotFoundOrUnDeleted.ToString() } };
                    }
                }
                // Each ID gets its own transaction, so a failure on a later ID leaves the earlier
                // restores committed.
                foreach ( long id in ids )
                {
                    BusinessUnit item = teamRepository.GetByID( id );
                    using ( ITransaction txn = teamUnitOfWork.BeginTransaction() )
                    {
                        // Perform operation upon same Entity repository so all changes
                        // are issued within the same transaction scope
                        item.Deleted = false;
                        teamDataRepository.Add( item );
                        txn.Commit();
                    }
                }
            }
            else
            {
                // Update branch: one transaction covers the load, copy, validation and save of a
                // single team.
                using ( ITransaction txn = teamUnitOfWork.BeginTransaction() ) /* issue all changes within single transaction */
                {
                    // Perform operation upon same Entity repository so all changes
                    // are issued within the same transaction scope

                    long id = requestedResource.GetResource<TeamIDResourceURI>().GetLongUriVariableValue( "ID" );

                    BusinessUnit item = teamRepository.GetByID( id );
                    // Unlike GetHandler, this check ignores the Deleted flag, so a team found by
                    // ID can be edited whatever its Deleted state.
                    if ( item == null )
                    {
                        return new ExtendedResRep( new TeamResource() ) { Errors = new[] { ResourceNotFoundLabels.TeamNotFoundOrDeleted.ToString() } };
                    }
                    // A unit of another type is answered with 403 and no body, rather than with a
                    // not-found error.
                    if ( BusinessUnitType.Team != item.BusinessUnitType )
                    {
                        SetStatusCode( HttpStatusCode.Forbidden );
                        return null;
                    }
                    data.CopyTo( item );

                    //validate before commiting
                    ValidationResult validationResult = item.ValidateForCheckin();
                    if ( !validationResult.IsValid )
                    {
                        // Returns before Commit with an empty ExtendedResRep carrying the message;
                        // the values already copied onto item are not added or committed here.
                        return new ExtendedResRep( ) { Errors = new[] { new ValidationStringifier( validationResult ).Message } };
                    }

                    teamDataRepository.Add( item );
                    txn.Commit();
                }
            }

            // Successful updates and restores return no body.
            return null;
        }

        [ ResourceDeleteHandler ]
        public object DeleteHandler()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();

            // Deletion is delegated to the base class with every ID in the URI, which is always
            // read as a TeamIDResourceURI.
            return DefaultDeleteHandler<BusinessUnit>( requestedResource.GetResource<TeamIDResourceURI>().GetUriVariableValueArray( "ID" ) );
        }
    }
}
