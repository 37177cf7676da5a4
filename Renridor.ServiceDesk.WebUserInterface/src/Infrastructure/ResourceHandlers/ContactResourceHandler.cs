/*
 * Serves contact records as web resources. The attribute below ties six URI types to this handler,
 * and each verb method resolves the current RequestedResource from the IoC container and branches
 * on which URI type matched. GET checks that the contact or template exists and passes the
 * branch's deleted, undeleted or account rule; on failure it wraps an empty ContactResource with a
 * localized error label. POST builds a contact from a template. PUT undeletes contacts, edits one
 * contact, or lets an account user edit their own record. DELETE refuses the anonymous contact
 * before calling the base delete, and every write runs inside an IUnitOfWork transaction that is
 * committed only after validation passes.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// Every URI type listed here must be handled by a branch in the verb methods below; a listed
    /// type with no GET branch reaches the ApplicationException at the end of GetHandler.
    /// </summary>
    [ResourceHandler(typeof(ContactByIdResourceURI),
                     typeof(ContactFromTemplateByIdResourceURI),
                     typeof(ContactByIdDeletedResourceURI),
                     typeof(ContactIDAccountAccountIDResourceURI),
                     typeof(ContactIDAccountAccountIDDeletedResourceURI),
                     typeof(ContactByIdViewByIdIPersonMyIDResourceURI))]
    [Component]
    public class ContactResourceHandler : ResourceHandlerBase
    {
        /// <summary>
        /// Supplies a ContactResource built with its parameterless constructor, the same form the
        /// GET error paths wrap.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new ContactResource();
        }

        /// <summary>
        /// Tests the URI types in a fixed order, and the first match returns. Each branch only
        /// checks existence and state; the returned ContactResource is built again from the URI by
        /// its own constructor.
        /// </summary>
        [ResourceGetHandler]
        public object GetHandler()
        {
            IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            if (requestedResource.IsResourceType(typeof(ContactByIdResourceURI)))
            {
                ContactByIdResourceURI resourceURI = requestedResource.GetResource<ContactByIdResourceURI>();
                // The untyped GetByID returns an object, so the `as` cast yields null both when
                // nothing is found and when the entity is not a ContactUser.
                ContactUser contact =
                    dataRepository.GetByID(typeof (ContactUser), resourceURI.GetLongUriVariableValue("ID")) as ContactUser;

                // Only active contacts are served here; a deleted contact gets the same not-found
                // error as a missing one, since deleted contacts have their own URI below.
                if (contact != null && contact.Deleted == false)
                {
                    return new ExtendedResRep(new ContactResource(resourceURI));
                }

                // Errors still carry an empty ContactResource, so the caller always receives the
                // same representation type.
                ContactResource resource = new ContactResource();
                return new ExtendedResRep(resource)
                {
                    Errors = new[] { ResourceNotFoundLabels.ContactNotFoundOrDeleted.ToString() }
                };


            }
            if (requestedResource.IsResourceType(typeof(ContactFromTemplateByIdResourceURI)))
            {
                ContactTemplateRepository repository = IoC.Container.Resolve<ContactTemplateRepository>();
                ContactTemplate template =
                    repository.GetByID(requestedResource.GetResource<ContactFromTemplateByIdResourceURI>().
                                           GetLongUriVariableValue("ID"));

                // A template marked Deleted is treated like a missing one, so no contact form is
                // offered from it.
                if (template != null && template.Deleted == false)
                {
                    return new ExtendedResRep(new ContactResource(requestedResource.GetResource<ContactFromTemplateByIdResourceURI>()));
                }

                ContactResource resource = new ContactResource();
                return new ExtendedResRep(resource)
                {
                    Errors = new[] { ResourceNotFoundLabels.ContactCannotBeCreatedWithInvalidTemplate.ToString() }
                };

            }
            if (requestedResource.IsResourceType(typeof(ContactByIdDeletedResourceURI)))
            {
                ContactByIdDeletedResourceURI resourceURI =requestedResource.GetResource<ContactByIdDeletedResourceURI>();
                ContactUser contact = dataRepository.GetByID(typeof(ContactUser), resourceURI.GetLongUriVariableValue("ID")) as ContactUser;

                // This is the inverse of the first branch: only contacts that exist and are marked
                // Deleted are returned.
                if (contact != null && contact.Deleted)
                {
                    return new ExtendedResRep(new ContactResource(resourceURI));
                }

                ContactResource resource = new ContactResource();
                return new ExtendedResRep(resource)
                {
                    Errors = new[] { ResourceNotFoundLabels.ContactNotFoundOrUnDeleted.ToString() }
                };


            }
            if (requestedResource.IsResourceType(typeof(ContactIDAccountAccountIDResourceURI)))
            {
                ContactIDAccountAccountIDResourceURI resourceURI = requestedResource.GetResource<ContactIDAccountAccountIDResourceURI>();

                long accountID = resourceURI.GetLongUriVariableValue("AccountID");

                ContactRepository repository = IoC.Container.Resolve<ContactRepository>();
                // The typed ContactRepository is used here and needs no cast, unlike the
                // IDataRepository calls above.
                ContactUser contact = repository.GetByID(resourceURI.GetLongUriVariableValue("ContactID"));

                // Missing and deleted contacts are rejected before the business unit loop, so
                // contact is non-null inside it.
                if (contact == null || contact.Deleted)
                {
                    ContactResource resource = new ContactResource();
                    return new ExtendedResRep(resource)
                    {
                        Errors = new[] { ResourceNotFoundLabels.ContactNotFoundOrDeleted.ToString() }
                    };
                }

                bool foundForThisAccountRequested = false;

                // Linear scan that stops at the first match. With business unit IDs {3, 7} and
                // AccountID 7 the flag becomes true on the second unit; with AccountID 5 it stays
                // false and the team warning below is returned.
                foreach (BusinessUnit bu in contact.Data.BusinessUnits)
                    if (bu.ID == accountID)
                    {
                        foundForThisAccountRequested = true;
                        break;
                    }

                // Deleted is already known to be false after the check above, so only account
                // membership decides the result here.
                if (contact.Deleted == false)
                    if (foundForThisAccountRequested)
                        return new ExtendedResRep(new ContactResource(resourceURI));

                // If admin only selecting contact for another tier or viewing a contact not in the current team they need to see this warning dialog
                ContactResource resource2 = new ContactResource();
                return new ExtendedResRep(resource2)
                {
                    Errors = new[] { ResourceNotFoundLabels.ContactNoIncidentsThatBelongToTeam.ToString() }
                };

            }

            if (requestedResource.IsResourceType(typeof(ContactIDAccountAccountIDDeletedResourceURI)))
            {
                ContactIDAccountAccountIDDeletedResourceURI resourceURI =
                    requestedResource.GetResource<ContactIDAccountAccountIDDeletedResourceURI>();

                long accountID = resourceURI.GetLongUriVariableValue("AccountID");

                ContactRepository repository = IoC.Container.Resolve<ContactRepository>();
                ContactUser contact = repository.GetByID(resourceURI.GetLongUriVariableValue("ContactID"));

                // Mirror of the active branch: a missing contact or one that is still active is
                // rejected, so Deleted is true from here on.
                if (contact == null || contact.Deleted == false)
                {
                    ContactResource resource = new ContactResource();
                    return new ExtendedResRep(resource)
                    {
                        Errors = new[] { ResourceNotFoundLabels.ContactNotFoundOrUnDeleted.ToString() }
                    };
                }

                bool foundForThisAccountRequested = false;

                foreach (BusinessUnit bu in contact.Data.BusinessUnits)
                    if (bu.ID == accountID)
                    {
                        foundForThisAccountRequested = true;
                        break;
                    }

                // The Deleted test always passes at this point; membership in the requested
                // account is the real condition.
                if (contact.Deleted)
                    if (foundForThisAccountRequested)
                        return new ExtendedResRep(new ContactResource(resourceURI));

                // If admin only selecting contact for another tier or viewing a contact not in the current team they need to see this warning dialog
                ContactResource resource2 = new ContactResource();
                return new ExtendedResRep(resource2)
                {
                    Errors = new[] { ResourceNotFoundLabels.ContactNoIncidentsThatBelongToTeam.ToString() }
                };
            }

            if (requestedResource.IsResourceType(typeof(ContactByIdViewByIdIPersonMyIDResourceURI)))
            {
                ContactByIdViewByIdIPersonMyIDResourceURI resourceURI = requestedResource.GetResource<ContactByIdViewByIdIPersonMyIDResourceURI>();

                // Only the first MyID value is used in the check below; any further values are
                // ignored.
                long[] myIDs = resourceURI.GetUriVariableValueArray("MyID");

                IdentityContext identityContext = IoC.Container.Resolve<IdentityContext>();
                // Only account users are restricted: they may view only the record whose ID equals
                // their own. Other users skip this check entirely. The error wraps a UserResource
                // rather than a ContactResource.
                if (identityContext.AuthenticatedUser.IsAccountUser && myIDs[0] != identityContext.AuthenticatedUser.ID)
                {
                    UserResource resource = new UserResource();
                    return new ExtendedResRep(resource)
                    {
                        Errors = new[] { ResourceNotFoundLabels.HomeNotAuthorisedToSee.ToString() }
                    };
                }
                return new ExtendedResRep(new ContactResource(resourceURI));
            }

            // Reached only when the URI matched none of the branches above.
            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource.ToString());
        }

        /// <summary>
        /// Accepts only the from-template URI; every other URI throws before any data is written.
        /// </summary>
        [ResourcePostHandler]
        public object PostHandler(ContactResource data)
        {
            Logger.Debug(this, "Application User is trying to create(POST) new Contact, Name = [{0}], email = [{1}]", data.FirstName + " " + data.LastName, data.Email);

            // Declared outside the using block so the new ID is still available after the
            // transaction is disposed.
            long entityID;

            using (ITransaction transaction = IoC.Container.Resolve<IUnitOfWork>().BeginTransaction())
            {
                ContactUser contact;

                RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

                if (requestedResource.IsResourceType(typeof(ContactFromTemplateByIdResourceURI)))
                {
                    ContactTemplateRepository repository = IoC.Container.Resolve<ContactTemplateRepository>();
                    long templateId = requestedResource.GetResource<ContactFromTemplateByIdResourceURI>().GetLongUriVariableValue("ID");
                    ContactTemplate contactTemplate = repository.GetByID(templateId);
                    // A missing template throws inside the using block, so the transaction is
                    // disposed without Commit and nothing is saved.
                    if (contactTemplate != null)
                    {
                        contact = contactTemplate.ConstructEntity() as ContactUser;
                    }
                    else
                    {
                        throw new Exception();
                    }

                    // Posted fields are applied after the template has built the entity, so
                    // wherever CopyTo writes a field, the posted value wins over the template's
                    // value.
                    data.CopyTo(contact);
                }
                else
                    throw new ApplicationException("wrong handler for this URI invoked");

                // On a validation failure the method returns the posted data with the message
                // before Add and Commit run, so nothing is persisted.
                ValidationResult validationResult = contact.ValidateForCheckin();
                if (validationResult.IsValid == false)
                {
                    return new ExtendedResRep(data)
                    {
                        Errors = new[] { new ValidationStringifier(validationResult).Message }
                    };
                }

                IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();
                dataRepository.Add(contact);
                transaction.Commit();
                // The ID is read after Commit and used to build the by-ID URI of the Created
                // response.
                entityID = contact.ID;
            }

            // A successful create answers with 201 and the new contact's by-ID resource.
            SetStatusCode(HttpStatusCode.Created);
            return new ExtendedResRep(new ContactResource(
                    new ContactByIdResourceURI(entityID)));
        }


        /// <summary>
        /// On the two Deleted URIs, PUT means undelete; on the by-ID URI it means edit, and on the
        /// MyID URI it means self-edit. Every successful path falls through to return null.
        /// </summary>
        [ResourcePutHandler]
        public object PutHandler(ContactResource data)
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();
            IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();

            if (requestedResource.IsResourceType(typeof(ContactByIdDeletedResourceURI)))
            {
                // The ID variable may hold several values. All of them are checked before any is
                // changed: with IDs {4, 9} and 9 missing, the error is returned and 4 stays
                // deleted.
                long[] IDs = requestedResource.GetResource<ContactByIdDeletedResourceURI>().GetUriVariableValueArray("ID");
                foreach (long ID in IDs)
                {
                    // Only existence is checked; whether the contact is actually marked Deleted is
                    // not tested before undeleting.
                    if (dataRepository.GetByID(typeof(ContactUser), ID) == null)
                    {
                        return new ExtendedResRep(new ContactResource())
                        {
                            Errors = new[] { ResourceNotFoundLabels.ContactNotFoundOrUnDeleted.ToString() }
                        };
                    }
                }
                foreach (long ID in IDs)
                {
                    ContactUser contact = dataRepository.GetByID(typeof(ContactUser), ID) as ContactUser;

                    // Each contact gets its own transaction, so contacts undeleted earlier in the
                    // loop stay committed if a later one fails.
                    IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                    using (ITransaction transaction = unitOfWork.BeginTransaction())
                    {
                        //undelete it their original identifiers should still be unique
                        contact.Deleted = false;
                        // Username and email are passed through DeleatableHelper.Reset with the
                        // contact in the same transaction that clears Deleted, so the flag and the
                        // identifiers commit together.
                        contact.Username = DeleatableHelper.Reset(contact.Username, contact);
                        contact.Data.Email = DeleatableHelper.Reset(contact.Data.Email, contact);
                        // Add is also how changes to an existing entity are saved, as the edit
                        // branches below show.
                        dataRepository.Add(contact);
                        transaction.Commit();
                    }
                }
            }
            else if (requestedResource.IsResourceType(typeof(ContactIDAccountAccountIDDeletedResourceURI)))
            {
                // Only the ContactID values are read; the AccountID part of this URI plays no role
                // in undeleting.
                long[] IDs = requestedResource.GetResource<ContactIDAccountAccountIDDeletedResourceURI>().GetUriVariableValueArray("ContactID");
                foreach (long ID in IDs)
                {
                    if (dataRepository.GetByID(typeof(ContactUser), ID) == null)
                    {
                        return new ExtendedResRep(new ContactResource())
                        {
                            Errors = new[] { ResourceNotFoundLabels.ContactNotFoundOrUnDeleted.ToString() }
                        };
                    }
                }
                foreach (long ID in IDs)
                {
                    ContactUser contact = dataRepository.GetByID(typeof(ContactUser), ID) as ContactUser;

                    IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                    using (ITransaction transaction = unitOfWork.BeginTransaction())
                    {
                        //undelete it their original identify should still be unique
                        contact.Deleted = false;
                        contact.Username = DeleatableHelper.Reset(contact.Username, contact);
                        contact.Data.Email = DeleatableHelper.Reset(contact.Data.Email, contact);
                        dataRepository.Add(contact);
                        transaction.Commit();
                    }
                }
            }
			else if (requestedResource.IsResourceType(typeof(ContactByIdResourceURI)))
			{
				long entityID = requestedResource.GetResource<ContactByIdResourceURI>().GetLongUriVariableValue("ID");
                Logger.Debug(this, "Application User is trying to change(PUT) Contact ID = [{0}]", entityID);
				IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
				using (ITransaction transaction = unitOfWork.BeginTransaction())
				{									
					// The contact is loaded inside the transaction, so the read and the write
					// share one unit of work.
					ContactUser contact = dataRepository.GetByID(typeof (ContactUser), entityID) as ContactUser;
					if (contact == null)
					{
						return new ExtendedResRep(new ContactResource())
						{
							Errors = new[] { ResourceNotFoundLabels.ContactNotFoundOrDeleted.ToString() }
						};
					}
					// Fields are copied onto the loaded entity before validation; an invalid
					// result returns before Add and Commit.
					data.CopyTo(contact);

					ValidationResult validationResult = contact.ValidateForCheckin();
					if (validationResult.IsValid == false)
					{
						// Validation errors here carry no resource body, unlike the not-found
						// response just above.
						return new ExtendedResRep()
						{
							Errors = new[] { new ValidationStringifier(validationResult).Message }
						};
					}
					dataRepository.Add(contact);
					transaction.Commit();
				}
                Logger.Debug(this, "Application User has changed(PUT) Contact  ID = [{0}]", entityID);
			}
            else if (requestedResource.IsResourceType(typeof(ContactByIdViewByIdIPersonMyIDResourceURI)))
            {
                ContactByIdViewByIdIPersonMyIDResourceURI resourceURI = requestedResource.GetResource<ContactByIdViewByIdIPersonMyIDResourceURI>();
                // only a person viewing its own data should change his/her data
                IdentityContext identityContext = IoC.Container.Resolve<IdentityContext>();

                // Callers who are not account users skip this block entirely, so nothing changes
                // and the method returns null.
                if (identityContext.AuthenticatedUser.IsAccountUser)
                {
                    long[] myIDs = resourceURI.GetUriVariableValueArray("MyID");

                    // As in GET, only the first MyID value must equal the authenticated user's ID.
                    if (myIDs[0] == identityContext.AuthenticatedUser.ID)
                    {
                        // this is a self editing
                        Logger.Debug(this, "Application User is trying to change(PUT) own Persion Data  ID = [{0}]", identityContext.AuthenticatedUser.ID);
                        IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                        using (ITransaction transaction = unitOfWork.BeginTransaction())
                        {
                            // Loaded by myIDs[0], which the check above has shown equals the
                            // authenticated user's own ID.
                            ContactUser person = dataRepository.GetByID(typeof(ContactUser), myIDs[0]) as ContactUser;
                            data.CopyTo(person);

                            ValidationResult validationResult = person.ValidateForCheckin();
                            if (validationResult.IsValid == false)
                            {
                                return new ExtendedResRep()
                                {
                                    Errors = new[] { new ValidationStringifier(validationResult).Message }
                                };
                            }
                            dataRepository.Add(person);
                            transaction.Commit();
                            Logger.Debug(this, "Application User has changed(PUT) own Persion Data  ID = [{0}]", identityContext.AuthenticatedUser.ID);
                        }
                    }

                    else
                    {
                        UserResource resource = new UserResource();
                        return new ExtendedResRep(resource)
                        {
                            Errors = new[] { ResourceNotFoundLabels.HomeNotAuthorisedToSee.ToString() }
                        };

                    }
                }
            }
            // Returned after every successful PUT and also when no branch matched.
            return null;
        }

        /// <summary>
        /// Collects IDs from either contact URI, rejects the whole request if any of them is the
        /// anonymous contact, and otherwise hands the IDs to the base DefaultDeleteHandler.
        /// </summary>
        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            long[] idHolder;

            if (requestedResource.IsResourceType(typeof(ContactByIdResourceURI)))
            {
                idHolder = requestedResource.GetResource<ContactByIdResourceURI>().GetUriVariableValueArray("ID");
            }
            else if (requestedResource.IsResourceType(typeof(ContactIDAccountAccountIDResourceURI)))
            {
                // Only ContactID is read; the AccountID in this URI does not limit which contacts
                // are deleted.
                idHolder = requestedResource.GetResource<ContactIDAccountAccountIDResourceURI>()
                    .GetUriVariableValueArray("ContactID");
            }
            else throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);


            ContactRepository repository = IoC.Container.Resolve<ContactRepository>();

            bool foundAnonymous = false;

            /*Keep these checks here rather than in a validation class as it only a concern for the point of deletion
              rather than all entities of this type*/
            foreach(long contactId in idHolder)
            {
                // GetAnonymousUser is called once per ID. With IDs {5, 12} and an anonymous
                // contact whose ID is 12, the flag is set and neither contact is deleted.
                if (repository.GetAnonymousUser().ID == contactId)
                    foundAnonymous = true;
            }

            if (foundAnonymous)
            {
                // A single anonymous ID blocks deletion of all the requested IDs, not just that
                // one.
                return new ExtendedResRep()
                {
                    Errors = new[] { new ValidationStringifier(UserValidationLabels.AnonymousContactCannotBeDeleted.ToString()).Message }
                };
            }

            // Deletion is requested for the type User rather than ContactUser, using the collected
            // IDs.
            return DefaultDeleteHandler<User>(idHolder);
        }
    }
}
