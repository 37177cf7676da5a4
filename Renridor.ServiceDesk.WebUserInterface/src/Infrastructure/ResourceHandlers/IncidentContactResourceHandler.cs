/*
 * Serves requests for incident contact resources under six URI types. Each handler resolves the
 * current RequestedResource from the IoC container, branches on which URI type matched, and reads
 * the ID, AccountID or MyID variables from it. POST builds an incident from a template, copies the
 * posted data onto it, validates it, then adds and commits it in one transaction. PUT updates or
 * undeletes incidents, and DELETE passes IDs to the base DefaultDeleteHandler after account or
 * ownership checks. GET, through GetResourceBase, checks existence and the Deleted flag first;
 * failures come back as an ExtendedResRep carrying an error label, and an unmatched URI type
 * throws.
 */
using System;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// The ResourceHandler attribute lists the URI types whose requests reach this class, and the
    /// branches in every handler method test the requested resource against these same types.
    /// </summary>
    [Component]
    [ResourceHandler(typeof(IncidentContactByIdResourceURI),
        typeof(IncidentContactTemplateIDResourceURI),
        typeof(IncidentContactIDAccountAccountIDResourceURI),
        typeof(IncidentContactByIdDeletedResourceURI),
        typeof(IncidentContactIDAccountAccountIDDeletedResourceURI),
        typeof(IncidentContactIdContactIpersonMyIdURI))]
    public class IncidentContactResourceHandler : ResourceHandlerBase
    {
        /// <summary>
        /// Supplies a blank IncidentContactResource, the same type the post and put handlers
        /// receive as their data argument.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new IncidentContactResource();
        }

        /// <summary>
        /// Only IncidentContactTemplateIDResourceURI is read here, with no type check first, so a
        /// POST is handled as creation from the template whose ID is in the request URI.
        /// </summary>
        [ResourcePostHandler]
        public object PostHandler(IncidentContactResource data)
        {
            // Declared outside the using block so the new ID is still available after the
            // transaction is disposed, for building the response URI.
            long id;
            // Every step from the template lookup to the commit shares this one unit-of-work
            // transaction, and the early return on failed validation leaves the block without
            // calling Commit.
            using (var transaction = IoC.Container.Resolve<IUnitOfWork>().BeginTransaction())
            {
                // The template ID comes from the request URI, not from the posted data.
                RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

                //create a new incident based on template
                var incident = IoC.Container.Resolve<IncidentTemplateRepository>()
                    .GetByID(requestedResource.GetResource<IncidentContactTemplateIDResourceURI>().GetLongUriVariableValue("ID"))
                    .ConstructEntity();

                //copy resource onto entity
                data.CopyTo(incident);

                //validate
                var result = incident.ValidateForCheckin();
                // Validation runs after CopyTo, so it checks the template's values merged with the
                // client's values. An invalid result returns the posted data with a single error
                // message, and Add is never reached.
                if (!result.IsValid)
                    return new ExtendedResRep(data) { Errors = new[] { new ValidationStringifier(result).Message } };

                //checkin the contact
                IoC.Container.Resolve<IDataRepository>().Add(incident);

                //commit data
                transaction.Commit();



                //id was an auto-increment (database) property, therefore it is valid 
                //because it was retreived after committing the entity.
                id = incident.ID;
            }
            // Created is set only after a successful commit. The validation-failure return above
            // never calls SetStatusCode.
            SetStatusCode(HttpStatusCode.Created);
            // The location is built with the URI type keyed by both the incident ID and the
            // authenticated user's ID. That is the form whose GET and PUT branches require MyID to
            // match the caller. Example: incident 42 created by user 7 gives a URI with ID 42 and
            // MyID 7.
            return new ExtendedResRep(new IncidentContactResource(new IncidentContactIdContactIpersonMyIdURI(id, IoC.Container.Resolve<IdentityContext>().AuthenticatedUser.ID)));
        }

        /// <summary>
        /// All lookup and checking is done by the static GetResourceBase.
        /// </summary>
        [ResourceGetHandler]
        public object GetHandler()
        {
            return GetResourceBase();
        }

        /// <summary>
        /// Picks one of four update paths by the matched URI type. A successful path, or a URI type
        /// that matches none of them, ends at the final return null; failures return an
        /// ExtendedResRep carrying an error label.
        /// </summary>
        [ResourcePutHandler]
        public object PutHandler(IncidentContactResource data)
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            if (requestedResource.IsResourceType(typeof(IncidentContactByIdDeletedResourceURI)))
            {
                // The ID variable can hold several values, so one request can restore several
                // incidents.
                var IDs = requestedResource.GetResource<IncidentContactByIdDeletedResourceURI>().GetUriVariableValueArray("ID");
                foreach (var ID in IDs)
                {
                    // This first pass checks every ID before anything changes, so a single missing
                    // ID rejects the whole request and nothing is restored. Only null is tested
                    // here, not the Deleted flag.
                    if (IoC.Container.Resolve<IncidentRepository>().GetByID(ID) == null)
                        return new ExtendedResRep(new IncidentContactResource()) { Errors = new[] { ResourceNotFoundLabels.IncidentContactNotFoundOrUnDeleted.ToString() } };
                }
                // The second pass reloads each incident and saves it in its own transaction, so
                // each restore commits separately.
                foreach (var ID in IDs)
                {
                    var contact = IoC.Container.Resolve<IncidentRepository>().GetByID(ID);

                    //unset the delete flag
                    contact.Deleted = false;

                    //and save
                    using (var transaction = IoC.Container.Resolve<IUnitOfWork>().BeginTransaction())
                    {

                        // Add is used to save an existing, already loaded entity here, just as it
                        // saves the new one in PostHandler.
                        IoC.Container.Resolve<IDataRepository>().Add(contact);
                        transaction.Commit();

                    }
                }
            }
            else if (requestedResource.IsResourceType(typeof(IncidentContactByIdResourceURI)))
            {
                // Unlike the undelete path, a single ID is read as a long, so only one incident is
                // updated.
                long id = requestedResource.GetResource<IncidentContactByIdResourceURI>().GetLongUriVariableValue("ID");
                using (var transaction = IoC.Container.Resolve<IUnitOfWork>().BeginTransaction())
                {
                    //retrieve the entity and copy our resource into it
                    var contact = IoC.Container.Resolve<IncidentRepository>().GetByID(id);
                    // A missing incident returns the not-found label before any data is copied.
                    if (contact == null)
                        return new ExtendedResRep(new IncidentContactResource()) { Errors = new[] { ResourceNotFoundLabels.IncidentContactNotFoundOrDeleted.ToString() } };
                    // The copy comes before validation so ValidateForCheckin sees the merged
                    // state. On failure the return leaves the transaction without a commit.
                    data.CopyTo(contact);

                    //validate the incident
                    var result = contact.ValidateForCheckin();
                    if (!result.IsValid)
                        return new ExtendedResRep { Errors = new[] { new ValidationStringifier(result).Message } }; ;

                    //and save
                    IoC.Container.Resolve<IDataRepository>().Add(contact);
                    // The commit is reached only after validation passes.
                    transaction.Commit();

                }
            }
            else if (requestedResource.IsResourceType(typeof(IncidentContactIDAccountAccountIDResourceURI)))
            {
                // Both variables are read from the same account-scoped URI.
                long id = requestedResource.GetResource<IncidentContactIDAccountAccountIDResourceURI>().GetLongUriVariableValue("ID");
                long accountId = requestedResource.GetResource<IncidentContactIDAccountAccountIDResourceURI>().GetLongUriVariableValue("AccountID");

                using (var transaction = IoC.Container.Resolve<IUnitOfWork>().BeginTransaction())
                {
                    //retrieve the entity and copy our data resource into it
                    var contact = IoC.Container.Resolve<IncidentRepository>().GetByID(id);
                    // An incident that exists but is not assigned to this account gets the same
                    // not-found label as a missing one, so the response does not tell the two
                    // cases apart.
                    if (contact == null || !contact.IsIncidentAssignedToAccounts(new[] { accountId }))
                        return new ExtendedResRep { Errors = new[] { ResourceNotFoundLabels.IncidentContactNotFoundOrDeleted.ToString() } };
                    data.CopyTo(contact);

                    //validate the incident
                    var result = contact.ValidateForCheckin();
                    if (!result.IsValid)
                        return new ExtendedResRep { Errors = new[] { new ValidationStringifier(result).Message } };

                    //and save
                    IoC.Container.Resolve<IDataRepository>().Add(contact);
                    transaction.Commit();

                }
            }
            //For updating Contact in existing incident with ID
            else if (requestedResource.IsResourceType(typeof(IncidentContactIdContactIpersonMyIdURI)))
            {
                // In this URI, ID names the incident and MyID names the person making the change.
                long id = requestedResource.GetResource<IncidentContactIdContactIpersonMyIdURI>().GetLongUriVariableValue("ID");
                long myId = requestedResource.GetResource<IncidentContactIdContactIpersonMyIdURI>().GetLongUriVariableValue("MyID");
                //individuals should only be allowed to modify themselves.
                if (IoC.Container.Resolve<IdentityContext>().AuthenticatedUser.ID != myId)
                    return new ExtendedResRep { Errors = new[] { ResourceNotFoundLabels.IncidentContactNotFoundOrDeleted.ToString() } };
                // The identity check just above runs before any lookup or transaction. A MyID that
                // differs from the logged-in user's ID returns the same not-found label as a
                // missing incident.
                using (var transaction = IoC.Container.Resolve<IUnitOfWork>().BeginTransaction())
                {
                    //retrieve the entity and copy our data resource into it
                    var contact = IoC.Container.Resolve<IncidentRepository>().GetByID(id);
                    // The incident's contact must also be MyID. With the check above, this lets a
                    // user change only incidents where they are the contact. Example: user 7
                    // sending a PUT for ID 42 with MyID 7 succeeds only if incident 42's contact
                    // has ID 7.
                    if (contact == null || contact.Data.Contact.ID != myId)
                        return new ExtendedResRep { Errors = new[] { ResourceNotFoundLabels.IncidentContactNotFoundOrDeleted.ToString() } };
                    data.CopyTo(contact);

                    //validate the incident
                    var result = contact.ValidateForCheckin();
                    if (!result.IsValid)
                        return new ExtendedResRep { Errors = new[] { new ValidationStringifier(result).Message } };

                    //and save
                    IoC.Container.Resolve<IDataRepository>().Add(contact);
                    transaction.Commit();

                }
            }
            // A successful branch and an unmatched URI type both return null.
            return null;
        }

        /// <summary>
        /// Each branch hands the IDs to the base DefaultDeleteHandler&lt;Incident&gt;, and the
        /// checks made before that differ by URI type.
        /// </summary>
        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            //Delete simply sets the delete flag to true on an incident.
            if (requestedResource.IsResourceType(typeof(IncidentContactByIdResourceURI)))
            {
                // A by-ID URI deletes with no ownership or account check.
                return DefaultDeleteHandler<Incident>(
                    requestedResource.GetResource<IncidentContactByIdResourceURI>().GetUriVariableValueArray("ID"));
            }
            //For deleting Contact in existing incident with ID
            if (requestedResource.IsResourceType(typeof(IncidentContactIdContactIpersonMyIdURI)))
            {
                // MyID is compared against both each incident's contact and the logged-in user.
                long myId = requestedResource.GetResource<IncidentContactIdContactIpersonMyIdURI>().GetLongUriVariableValue("MyID");
                var ctx = IoC.Container.Resolve<IdentityContext>();

                var ids = requestedResource.GetResource<IncidentContactIdContactIpersonMyIdURI>().GetUriVariableValueArray("ID");
                // ownsAll starts true, so an empty ID list, or a list where every incident is
                // missing, passes the loop. If either the user check or the ownership check fails,
                // no return happens. Control then reaches the account test, which does not match
                // this type, and finally the throw at the end of the method.
                bool ownsAll = true;
                foreach (var incidentId in ids)
                {
                    var incident = IoC.Container.Resolve<IncidentRepository>().GetByID(incidentId);
                    // Missing incidents are skipped rather than rejected. The first incident whose
                    // contact is not MyID stops the scan.
                    if (incident != null && incident.Data.Contact.ID != myId)
                    {
                        ownsAll = false;
                        break;
                    }
                }

                //Users should only be able to delete the incident they created.
                if (ctx.AuthenticatedUser.ID == myId && ownsAll)
                return DefaultDeleteHandler<Incident>(ids);
            }
            //For deleting contact from existing incident assigned to an account

            if (requestedResource.IsResourceType(typeof(IncidentContactIDAccountAccountIDResourceURI)))
            {
                // Every existing incident must be assigned to AccountID, and one that is not
                // rejects the whole request. Missing IDs are skipped.
                long accountId = requestedResource.GetResource<IncidentContactIDAccountAccountIDResourceURI>().GetLongUriVariableValue("AccountID");
                var accountIncidentIds = requestedResource.GetResource<IncidentContactIDAccountAccountIDResourceURI>().GetUriVariableValueArray("ID");
                foreach (var incidentId in accountIncidentIds)
                {
                    var incident = IoC.Container.Resolve<IncidentRepository>().GetByID(incidentId);
                    if (incident != null && !incident.IsIncidentAssignedToAccounts(new[] { accountId }))
                        return new ExtendedResRep { Errors = new[] { ResourceNotFoundLabels.IncidentContactNotFoundOrDeleted.ToString() } };
                }
                // Every ID from the URI is passed on, including any that were not found above.
                return DefaultDeleteHandler<Incident>(accountIncidentIds);
            }
            // Reached when no branch returned, either because the URI type matched none of them or
            // because the self-service checks failed.
            throw new Exception();
        }

        /// <summary>
        /// Maps each URI type to an existence and Deleted-state check. On success it returns a
        /// representation built from the URI itself, not from the loaded entity. Live routes fail
        /// with IncidentContactNotFoundOrDeleted and deleted-only routes with
        /// IncidentContactNotFoundOrUnDeleted.
        /// </summary>
        static ExtendedResRep GetResourceBase()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            //Retrieves an incident by its ID.
            if (requestedResource.IsResourceType(typeof(IncidentContactByIdResourceURI)))
            {
                // This by-ID route returns only incidents whose Deleted flag is false.
                var incident = IoC.Container.Resolve<IncidentRepository>()
                    .GetByID(requestedResource.GetResource<IncidentContactByIdResourceURI>().GetLongUriVariableValue("ID"));

                if (incident != null && incident.Deleted == false)
                {
                    return
                        new ExtendedResRep(
                            new IncidentContactResource(
                                requestedResource.GetResource<IncidentContactByIdResourceURI>()));
                }
                return new ExtendedResRep(new IncidentContactResource()) { Errors = new[] { ResourceNotFoundLabels.IncidentContactNotFoundOrDeleted.ToString() }};
            }
            //Retrieves an incident assigned to an account by its ID (DELETED only )
            if (requestedResource.IsResourceType(typeof(IncidentContactIDAccountAccountIDDeletedResourceURI)))
            {
                // Here AccountID is read as an array and checked with
                // IsIncidentAssignedToAccounts. The live account route below instead compares a
                // single AccountID directly to Data.Account.ID.
                IncidentContactIDAccountAccountIDDeletedResourceURI t = requestedResource.GetResource<IncidentContactIDAccountAccountIDDeletedResourceURI>();
                var accountids = t.GetUriVariableValueArray("AccountID");
                var incident = IoC.Container.Resolve<IncidentRepository>()
                    .GetByID(t.GetLongUriVariableValue("ID"));
                // All three conditions must hold, so an incident that exists but is not deleted
                // also gets the UnDeleted label.
                if (incident != null && incident.IsIncidentAssignedToAccounts(accountids) && incident.Deleted)
                {
                    return
                        new ExtendedResRep(
                            new IncidentContactResource(t));
                }
            return new ExtendedResRep(new IncidentContactResource()) { Errors = new[] { ResourceNotFoundLabels.IncidentContactNotFoundOrUnDeleted.ToString() }};
                
            }
            //Retrieves an incident assigned to an account by its ID.
            if (requestedResource.IsResourceType(typeof(IncidentContactIDAccountAccountIDResourceURI)))
            {
                IncidentContactIDAccountAccountIDResourceURI t = requestedResource.GetResource<IncidentContactIDAccountAccountIDResourceURI>();
                var incident = IoC.Container.Resolve<IncidentRepository>()
                    .GetByID(t.GetLongUriVariableValue("ID"));
                var AccountID = t.GetLongUriVariableValue("AccountID");
                // A missing incident, an account mismatch and a deleted incident all give the same
                // label.
                if (incident == null || incident.Data.Account.ID != AccountID ||
                    incident.Deleted == true)
                {
                    return new ExtendedResRep(new IncidentContactResource()) { Errors = new[] { ResourceNotFoundLabels.IncidentContactNotFoundOrDeleted.ToString() }};
                }
                return
                    new ExtendedResRep(
                        new IncidentContactResource(t));
            }
            //Retrieves a deleted incident by its ID.
            if (requestedResource.IsResourceType(typeof(IncidentContactByIdDeletedResourceURI)))
            {
                var incident = IoC.Container.Resolve<IncidentRepository>()
                    .GetByID(requestedResource.GetResource<IncidentContactByIdDeletedResourceURI>().GetLongUriVariableValue("ID"));

                // This route is the mirror of the by-ID route: it succeeds only for incidents
                // whose Deleted flag is true.
                if (incident != null && incident.Deleted == true)
                {
                    return
                        new ExtendedResRep(
                            new IncidentContactResource(
                                requestedResource.GetResource<IncidentContactByIdDeletedResourceURI>()));
                }
                return new ExtendedResRep(new IncidentContactResource()) { Errors = new[] { ResourceNotFoundLabels.IncidentContactNotFoundOrUnDeleted.ToString() }};
            }
            //If a Template is passed in we want to make sure it exists and is not deleted.
            if (requestedResource.IsResourceType(typeof(IncidentContactTemplateIDResourceURI)))
            {
                // The template that POST will use is checked here: it must exist and not be
                // deleted. Failure gives its own label.
                var template = IoC.Container.Resolve<IncidentTemplateRepository>()
                    .GetByID(requestedResource.GetResource<IncidentContactTemplateIDResourceURI>().GetLongUriVariableValue("ID"));

                if (template != null && !template.Deleted)
                {
                    return
                        new ExtendedResRep(
                            new IncidentContactResource(
                                requestedResource.GetResource<IncidentContactTemplateIDResourceURI>()));
                }
                return new ExtendedResRep(new IncidentContactResource()) { Errors = new[] { ResourceNotFoundLabels.IncidentContactCannotBeCreatedWithInvalidTemplate.ToString() } };
            }

            if (requestedResource.IsResourceType(typeof(IncidentContactIdContactIpersonMyIdURI)))
            {
                IncidentContactIdContactIpersonMyIdURI contactResourceURI = requestedResource.GetResource<IncidentContactIdContactIpersonMyIdURI>();
                var contact = IoC.Container.Resolve<IncidentRepository>()
                    .GetByID(contactResourceURI.GetLongUriVariableValue("ID"));
                var incidentIpersonId = contactResourceURI.GetLongUriVariableValue("MyID");
                var ctx = IoC.Container.Resolve<IdentityContext>();

                // Any of four failures gives the same label: the incident is missing, its contact
                // is not MyID, it is deleted, or the caller is not MyID.
                if (contact == null || contact.Data.Contact.ID != incidentIpersonId ||
                    contact.Deleted == true || ctx.AuthenticatedUser.ID != incidentIpersonId)
                {
                    return new ExtendedResRep(new IncidentContactResource()) { Errors = new[] { ResourceNotFoundLabels.IncidentContactNotFoundOrDeleted.ToString() } };
                }
                return
                    new ExtendedResRep(
                        new IncidentContactResource(contactResourceURI));
            }
            // Any URI type not matched above throws an ApplicationException naming the resource.
            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource.ToString());
        }

        /// <summary>
        /// Returns the single ID for the by-ID and live account URI types. It throws for every
        /// other type, including the deleted and self-service ones.
        /// </summary>
        static long GetIdFromRequestedResourceHelper( RequestedResource requestedResource)
        {
            if (requestedResource.IsResourceType(typeof (IncidentContactByIdResourceURI)))
            {
                return requestedResource.GetResource<IncidentContactByIdResourceURI>().GetLongUriVariableValue("ID");
            }
            if (requestedResource.IsResourceType(typeof (IncidentContactIDAccountAccountIDResourceURI)))
            {
                return requestedResource.GetResource<IncidentContactIDAccountAccountIDResourceURI>().
                    GetLongUriVariableValue("ID");
            }
            throw new ApplicationException("Invalid requested resource.");
        }
    }
}
