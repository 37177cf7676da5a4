/*
 * Serves the user endpoints: it reads, creates, updates, restores and deletes users, and serves a
 * user's own profile. Each handler resolves the RequestedResource from the IoC container and
 * branches on which URI type matched. Most branches load the entity through a repository and
 * return an ExtendedResRep. When a user is missing, a template is unusable or access is refused,
 * the handler returns an empty UserResource carrying an error label instead of throwing. Writes
 * run inside a unit-of-work transaction. The user is copied from the posted data, checked with
 * ValidateForCheckin, and committed only if that check passes.
 */
using System;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
	/// <summary>
	///  Production Handling class for Resource UserResourceURI
	/// </summary>
	[ResourceHandler(typeof(UserByIdResourceURI),
		typeof(UserFromTemplateByIdResourceURI), 
		typeof(UserByIdDeletedResourceURI),
		typeof(UserByIdViewByIdIPersonMyIDResourceURI))]
    [Component]
	public class UserResourceHandler : ResourceHandlerBase
	{
		#region GET

		/// <summary>
		/// Branches in a fixed order over the four URI types this handler is registered for. A URI
		/// matching none of them ends in the exception at the bottom.
		/// </summary>
		[ResourceGetHandler]
		public object GetHandler()
		{
			var resource = IoC.Container.Resolve<RequestedResource>();
			// The deleted-user URI succeeds only when the user exists and is flagged Deleted. The
			// plain by-ID branch below needs the opposite flag, so the same ID resolves under only
			// one of the two URIs.
			if(resource.IsResourceType(typeof(UserByIdDeletedResourceURI)))
			{
				var resourceURI = resource.GetResource<UserByIdDeletedResourceURI>();
				var userRepository = IoC.Container.Resolve<UserRepository>();
				var user = userRepository.GetByID(resourceURI.GetLongUriVariableValue("ID"));
				// The repository lookup only checks existence and the Deleted flag. The
				// representation itself is built from the URI, not from the user just loaded.
				if (user != null && user.Deleted) return new ExtendedResRep(new UserResource(resourceURI));
				var userResource = new UserResource();
				return new ExtendedResRep(userResource)
				{
					Errors = new[]
					{ResourceNotFoundLabels.UserNotFoundOrUnDeleted.ToString()}
				};
			}
			
			if(resource.IsResourceType(typeof(UserByIdResourceURI)))
			{
				var resourceURI = resource.GetResource<UserByIdResourceURI>();
				var userRepository = IoC.Container.Resolve<UserRepository>();
				var user = userRepository.GetByID(resourceURI.GetLongUriVariableValue("ID"));
				if(user != null && !user.Deleted) return new ExtendedResRep(new UserResource(resourceURI));
				var userResource = new UserResource();
				return new ExtendedResRep(userResource)
				{
					Errors = new[]
					{ResourceNotFoundLabels.UserNotFoundOrDeleted.ToString()}
				};
			}

			// For a template URI, an existing template that is not deleted yields a user
			// representation built from that template URI. A missing or deleted template gives the
			// invalid-template error.
			if(resource.IsResourceType(typeof(UserFromTemplateByIdResourceURI)))
			{
				var userTemplateRespository = IoC.Container.Resolve<UserTemplateRepository>();
				var userTemplate = userTemplateRespository.GetByID(resource.GetResource<UserFromTemplateByIdResourceURI>().GetLongUriVariableValue("ID"));
				if(userTemplate != null && !userTemplate.Deleted) return new ExtendedResRep(new UserResource(resource.GetResource<UserFromTemplateByIdResourceURI>()));
				var userResource = new UserResource();
				return new ExtendedResRep(userResource)
				{
					Errors = new[]
					{ResourceNotFoundLabels.UserCannotBeCreatedWithInvalidTemplate.ToString()}
				};
			}

			if (resource.IsResourceType(typeof(UserByIdViewByIdIPersonMyIDResourceURI)))
			{
				var resourceURI = resource.GetResource<UserByIdViewByIdIPersonMyIDResourceURI>();
				var context = IoC.Container.Resolve<IdentityContext>();
				// Only a signed-in person who is neither an account user nor anonymous may view a
				// profile. Both refusal paths return the same not-authorised label.
				if (!context.AuthenticatedUser.IsAccountUser && !context.AuthenticatedUser.IsAnonymousUser)
				{
					// Only the first MyID value is compared with the authenticated user's ID. For
					// example, MyID 42 with authenticated ID 42 returns the profile, while 43 is
					// refused.
					if (resourceURI.GetUriVariableValueArray("MyID")[0] == context.AuthenticatedUser.ID) return new ExtendedResRep(new UserResource(resourceURI));
					var userResource = new UserResource();
					return new ExtendedResRep(userResource)
					{
						Errors = new[]
						{ResourceNotFoundLabels.HomeNotAuthorisedToSee.ToString()}
					};
				}
				else
				{
					var userResource = new UserResource();
					return new ExtendedResRep(userResource)
					{
						Errors = new[]
						{ResourceNotFoundLabels.HomeNotAuthorisedToSee.ToString()}
					};
				}
			}

			// Reached only when the requested URI is none of the four types handled above.
			throw new ApplicationException("Cannot find proper initializer for resource: " + resource.Resource);
		}

		#endregion

		#region POST

		/// <summary>
		/// Creates a user. The only accepted URI is the template one; any other URI throws before
		/// anything is added.
		/// </summary>
		[ResourcePostHandler]
		public object PostHandler(UserResource data)
		{
			Logger.Debug(this,
				"Application User is trying to create(POST) new User, Name = [{0}], email = [{1}]",
				data.FirstName + " " + data.LastName, data.Email);

			long id;
			var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
			using (var transaction = unitOfWork.BeginTransaction())
			{
				User user;
				
				var requestedResource = IoC.Container.Resolve<RequestedResource>();
				if(requestedResource.IsResourceType(typeof(UserFromTemplateByIdResourceURI)))
				{
					var userTemplateRespository = IoC.Container.Resolve<UserTemplateRepository>();
					var templateId = requestedResource.GetResource<UserFromTemplateByIdResourceURI>().GetLongUriVariableValue("ID");
					var userTemplate = userTemplateRespository.GetByID(templateId);
					// If the template is found, its ConstructEntity supplies the starting user.
					// Otherwise a bare User comes from the container, so every field must come
					// from the posted data.
					if (userTemplate != null)
					{
						user = userTemplate.ConstructEntity();
					}
					else
					{
						// fail gracefully, hopefully they have the fields already!
						user = IoC.Container.Resolve<User>();
					}
					// The posted fields are copied over whatever the template provided, so posted
					// values take precedence.
					data.CopyTo(user);
				}
				else
				{
					throw new ApplicationException("wrong handler for this URI invoked");
				}
				var result = user.ValidateForCheckin();
				// An invalid user returns the posted data with the validation message before Add
				// and Commit run, so the transaction is left without committing.
				if(!result.IsValid)
					return new ExtendedResRep(data){
					Errors = new[]
					{
						new ValidationStringifier(result).Message
					}
				};
				var repository = IoC.Container.Resolve<IDataRepository>();
				repository.Add(user);
				transaction.Commit();
				// The ID is captured inside the block so it can be used to build the Created
				// response's URI after the transaction is disposed.
				id = user.ID;
			}

			// A successful POST answers with status Created and a representation addressed by the
			// new user's ID URI.
			SetStatusCode(HttpStatusCode.Created);
			return new ExtendedResRep(new UserResource(new UserByIdResourceURI(id)));
		}

		#endregion

		#region Put

		/// <summary>
		/// Handles three cases: restoring deleted users, updating one user, and a person updating
		/// their own profile. Returns null when the change succeeds or when no branch matches.
		/// </summary>
		[ResourcePutHandler]
		public object PutHandler(UserResource data)
		{
			var resource = IoC.Container.Resolve<RequestedResource>();
			var repository = IoC.Container.Resolve<UserRepository>();
			var dataRepository = IoC.Container.Resolve<IDataRepository>();
			if(resource.IsResourceType(typeof(UserByIdDeletedResourceURI)))
			{
				var ids = resource.GetResource<UserByIdDeletedResourceURI>().GetUriVariableValueArray("ID");
				
				// Every ID is checked before any user is changed. If one ID is missing, the
				// request fails with the not-found label and none of the users is restored.
				foreach(var id in ids)
				{
					if (repository.GetByID(id) == null)
					{
						return new ExtendedResRep(new UserResource())
						{
							Errors = new[]
							{ResourceNotFoundLabels.UserNotFoundOrUnDeleted.ToString()}
						};
					}
				}
				foreach(var id in ids)
				{
					var user = repository.GetByID(id);
					var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
					// Each user is restored in its own transaction. The flag is cleared and the
					// username and email are passed through DeleatableHelper.Reset before the
					// entity is saved.
					using (var transaction = unitOfWork.BeginTransaction())
					{
						user.Deleted = false;
						user.Username = DeleatableHelper.Reset(user.Username, user);
						user.Data.Email = DeleatableHelper.Reset(user.Data.Email, user);
						dataRepository.Add(user);
						transaction.Commit();
					}
				}
			}
			else if (resource.IsResourceType(typeof (UserByIdResourceURI)))
			{
				var id = resource.GetResource<UserByIdResourceURI>().GetLongUriVariableValue("ID");

				Logger.Debug(this,
					"Application User is trying to change(PUT) User ID = [{0}]", id);

				var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
				using (var transaction = unitOfWork.BeginTransaction())
				{
					// The user is loaded inside the transaction, so the load, the copy of the
					// posted fields and the save share one unit of work.
					var user = repository.GetByID(id);
					if (user == null)
					{
						return new ExtendedResRep(new UserResource())
						{
							Errors = new[]
							{ResourceNotFoundLabels.UserNotFoundOrDeleted.ToString()}
						};
					}
					data.CopyTo(user);
					var result = user.ValidateForCheckin();
					// On validation failure the response has no resource data, only the message.
					// Commit is skipped.
					if (!result.IsValid)
						return new ExtendedResRep
						{
							Errors = new[]
							{
								new ValidationStringifier(result).Message
							}
						};
					dataRepository.Add(user);
					transaction.Commit();
				}

				Logger.Debug(this,
					"Application User has changed(PUT) User ID = [{0}]", id);
			}
			else if(resource.IsResourceType(typeof(UserByIdViewByIdIPersonMyIDResourceURI)))
			{
				var resourceURI = resource.GetResource<UserByIdViewByIdIPersonMyIDResourceURI>();
				var context = IoC.Container.Resolve<IdentityContext>();
				// Uses the same identity rule as the profile GET branch. The first MyID must equal
				// the authenticated user's ID, and that ID is also the one loaded and updated.
				if (!context.AuthenticatedUser.IsAccountUser && !context.AuthenticatedUser.IsAnonymousUser)
				{
					var ids = resourceURI.GetUriVariableValueArray("MyID");
					if (ids[0] == context.AuthenticatedUser.ID)
					{
						var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
						using (var transaction = unitOfWork.BeginTransaction())
						{
							var user = repository.GetByID(ids[0]);
							data.CopyTo(user);
							var result = user.ValidateForCheckin();
							if (!result.IsValid)
								return new ExtendedResRep
								{
									Errors = new[]
									{
										new ValidationStringifier(result).Message
									}
								};
							dataRepository.Add(user);
							transaction.Commit();
						}
					}
					else
					{
						var userResource = new UserResource();
						return new ExtendedResRep(userResource)
						{
							Errors = new[]
							{ResourceNotFoundLabels.HomeNotAuthorisedToSee.ToString()}
						};
					}
				}
				else
				{
					var userResource = new UserResource();
					return new ExtendedResRep(userResource)
					{
						Errors = new[]
						{ResourceNotFoundLabels.HomeNotAuthorisedToSee.ToString()}
					};
				}
			}

			// A null return is the success result for every PUT branch that completes without an
			// error.
			return null;
		}

		#endregion

		#region DELETE

		[ResourceDeleteHandler]
		public object DeleteHandler()
		{
			var resource = IoC.Container.Resolve<RequestedResource>();
			// Deletion always reads the ID values from the URI as a UserByIdResourceURI, which may
			// hold several IDs, and hands them to the base class's DefaultDeleteHandler for User.
			return DefaultDeleteHandler<User>(resource.GetResource<UserByIdResourceURI>().GetUriVariableValueArray("ID"));
		}
        #endregion
        #region Implementation of ResourceHandlerBase

        /// <summary>
        /// Supplies a blank UserResource when the base class needs an empty representation.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new UserResource();
        }

        #endregion
    }
}
