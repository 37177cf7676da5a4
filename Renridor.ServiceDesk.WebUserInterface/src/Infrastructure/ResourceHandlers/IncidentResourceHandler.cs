/*
 * Serves incident resources: GET, POST, PUT and DELETE handlers each branch on which registered
 * URI type matched the current RequestedResource resolved from the container. Plain, team-scoped
 * and account-scoped URIs address the same incidents. The scoped ones also require the incident to
 * be assigned to one of the listed team or account IDs, and the Deleted variants address
 * soft-deleted incidents. Writes run inside IUnitOfWork transactions, passing ValidateForCheckin
 * before IDataRepository.Add and Commit. Incidents can also be built from a template or converted
 * from stored emails, and saved incidents then have their work orders synced to the posted list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.Infrastructure.Web;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
	/// <summary>
	/// GET answers all eight URI types listed here, DELETE only the three non-deleted incident URIs
	/// (anything else throws), and PUT the three Deleted variants plus the by-ID and team URIs,
	/// returning null for the rest.
	/// </summary>
	[Component]
	[ResourceHandler(typeof(IncidentByIdResourceURI),
		typeof(IncidentByIdDeletedResourceURI),
		typeof(IncidentIDTeamTeamIDResourceURI),
		typeof(IncidentIDTeamTeamIDDeletedResourceURI),
		typeof(IncidentIDAccountAccountIDResourceURI),
		typeof(IncidentIDAccountAccountIDDeletedResourceURI),
		typeof(IncidentFromTemplateByIdResourceURI),
		typeof(IncidentFromTemplateByIdFromEmailResourceURI)
		)]
	public class IncidentResourceHandler : ResourceHandlerBase
	{
		#region Resource Handler Implementation

		/// <summary>
		/// Missing, wrongly deleted or wrongly scoped incidents do not throw; they come back as an
		/// ExtendedResRep wrapping an empty IncidentResource with a label in Errors, so callers
		/// must check Errors rather than rely on an exception.
		/// </summary>
		[ResourceGetHandler]
		public Object GetHandler()
		{
			var requestedResource = IoC.Container.Resolve<RequestedResource>();

			// Live incident by ID: found only when the row exists and Deleted is false.
			if (requestedResource.IsResourceType(typeof(IncidentByIdResourceURI)))
			{
				var incidentFromDb = IoC.Container.Resolve<IncidentRepository>().GetByID(requestedResource.
				                                                                       	GetResource<IncidentByIdResourceURI>().GetLongUriVariableValue("ID"));
				if (incidentFromDb != null && incidentFromDb.Deleted == false)
				{
					return new ExtendedResRep(new IncidentResource(requestedResource.GetResource<IncidentByIdResourceURI>()));
				}
				return new ExtendedResRep(new IncidentResource()){Errors = new String[]{ResourceNotFoundLabels.IncidentNotFoundOrDeleted.ToString()}};
			}
			if (requestedResource.IsResourceType(typeof(IncidentIDTeamTeamIDResourceURI)))
			{
				var requestedUri = requestedResource.GetResource<IncidentIDTeamTeamIDResourceURI>();
				// TeamID may carry several values; the incident qualifies if
				// IsIncidentAssignedToTeams accepts that set, so a request for teams [3, 4] can
				// reach an incident held by team 4.
				var requestedTeamIDs = requestedUri.GetUriVariableValueArray("TeamID");
				var incidentFromDb = IoC.Container.Resolve<IncidentRepository>().GetByID(requestedUri.GetLongUriVariableValue("ID"));
				if (incidentFromDb != null && incidentFromDb.IsIncidentAssignedToTeams(requestedTeamIDs) && incidentFromDb.Deleted == false)
				{
					return new ExtendedResRep(new IncidentResource(requestedUri));
				}
				return new ExtendedResRep(new IncidentResource()){Errors = new String[]{ResourceNotFoundLabels.IncidentNotFoundOrDeleted.ToString()}};

			}
			if (requestedResource.IsResourceType(typeof(IncidentIDAccountAccountIDResourceURI)))
			{
				var requestedUri = requestedResource.GetResource<IncidentIDAccountAccountIDResourceURI>();
				// Same shape as the team branch, with account assignment checked instead of team
				// assignment.
				var requestedAccountIDs = requestedUri.GetUriVariableValueArray("AccountID");
				var incidentFromDb = IoC.Container.Resolve<IncidentRepository>().GetByID(requestedUri.GetLongUriVariableValue("ID"));
				if (incidentFromDb != null && incidentFromDb.IsIncidentAssignedToAccounts(requestedAccountIDs) && incidentFromDb.Deleted == false)
				{
					return new ExtendedResRep(new IncidentResource(requestedUri));
				}
				return new ExtendedResRep(new IncidentResource()) { Errors = new String[] { ResourceNotFoundLabels.IncidentNotFoundOrDeleted.ToString() } };

			}
			// Deleted variants mirror the three branches above but require Deleted to be true and
			// report IncidentNotFoundOrUnDeleted on a miss.
			if (requestedResource.IsResourceType(typeof(IncidentByIdDeletedResourceURI)))
			{
				var incidentFromDb = IoC.Container.Resolve<IncidentRepository>().GetByID(requestedResource.
				                                                                       	GetResource<IncidentByIdDeletedResourceURI>().GetLongUriVariableValue("ID"));
				if (incidentFromDb != null && incidentFromDb.Deleted == true)
				{
					return new ExtendedResRep(new IncidentResource(requestedResource.GetResource<IncidentByIdDeletedResourceURI>()));
				}
				return new ExtendedResRep(new IncidentResource()){Errors = new String[]{ResourceNotFoundLabels.IncidentNotFoundOrUnDeleted.ToString()}};
			}
			if (requestedResource.IsResourceType(typeof(IncidentIDTeamTeamIDDeletedResourceURI)))
			{
				var requestedUri = requestedResource.GetResource<IncidentIDTeamTeamIDDeletedResourceURI>();
				var requestedTeamIDs = requestedUri.GetUriVariableValueArray("TeamID");
				var incidentFromDb = IoC.Container.Resolve<IncidentRepository>().GetByID(requestedUri.GetLongUriVariableValue("ID"));
				if (incidentFromDb != null && incidentFromDb.IsIncidentAssignedToTeams(requestedTeamIDs) && incidentFromDb.Deleted == true)
				{
					return new ExtendedResRep(new IncidentResource(requestedUri));
				}
				return new ExtendedResRep(new IncidentResource()) { Errors = new String[] { ResourceNotFoundLabels.IncidentNotFoundOrUnDeleted.ToString() } };

			}
			if (requestedResource.IsResourceType(typeof(IncidentIDAccountAccountIDDeletedResourceURI)))
			{
				var requestedUri = requestedResource.GetResource<IncidentIDAccountAccountIDDeletedResourceURI>();
				var requestedAccountIDs = requestedUri.GetUriVariableValueArray("AccountID");
				var incidentFromDb = IoC.Container.Resolve<IncidentRepository>().GetByID(requestedUri.GetLongUriVariableValue("ID"));
				if (incidentFromDb != null && incidentFromDb.IsIncidentAssignedToAccounts(requestedAccountIDs) && incidentFromDb.Deleted == true)
				{
					return new ExtendedResRep(new IncidentResource(requestedUri));
				}
				return new ExtendedResRep(new IncidentResource()) { Errors = new String[] { ResourceNotFoundLabels.IncidentNotFoundOrUnDeleted.ToString() } };
			}

			// Template URI: the ID is a template ID, not an incident ID, and the template must
			// exist and not be deleted before the resource is built from it.
			if (requestedResource.IsResourceType(typeof(IncidentFromTemplateByIdResourceURI)))
			{
				var templateFromDb = IoC.Container.Resolve<IncidentTemplateRepository>().GetByID(requestedResource.
				                                                                                 	GetResource<IncidentFromTemplateByIdResourceURI>().GetLongUriVariableValue(
				                                                                                 		"ID"));
				if (templateFromDb != null && templateFromDb.Deleted == false)
				{
					return new ExtendedResRep(new IncidentResource(requestedResource.GetResource<IncidentFromTemplateByIdResourceURI>()));
				}
				return
					new ExtendedResRep(new IncidentResource())
					{
						Errors = new string[] { ResourceNotFoundLabels.IncidentCannotBeCreatedWithInvalidTemplate.ToString() }
					};
			}

			// GET on the email URI converts the email into an incident immediately, so this read
			// has side effects on stored data.
			if (requestedResource.IsResourceType(typeof(IncidentFromTemplateByIdFromEmailResourceURI)))
			{
				var requestURI = requestedResource.GetResource<IncidentFromTemplateByIdFromEmailResourceURI>();

				var templateID = requestURI.GetLongUriVariableValue("ID");
				var emailID = requestURI.GetLongUriVariableValue("EmailID");

				var templateFromDb = IoC.Container.Resolve<IncidentTemplateRepository>().GetByID(templateID);

				var emailFromDb = IoC.Container.Resolve<EmailRepository>().GetByID(emailID);

				// Checks run in order template, email existence, then whether the email is already
				// linked; the first failure decides the single error label returned.
				if (templateFromDb == null || templateFromDb.Deleted)
				{
					return new ExtendedResRep(new IncidentResource())
					{
						Errors = new string[] { ResourceNotFoundLabels.IncidentTemplateNotFoundOrDeleted.ToString() }
					};
				}
				if (emailFromDb == null)
				{
					return new ExtendedResRep(new IncidentResource())
					{
						Errors = new string[] { ResourceNotFoundLabels.EmailNotFoundOrDeleted.ToString() }
					};
				}
				// A non-zero IncidentID marks an email that was already converted, so a second
				// conversion is refused.
				if (emailFromDb.IncidentID != 0)
				{
					return new ExtendedResRep(new IncidentResource())
					{
						Errors = new string[] { ResourceNotFoundLabels.IncidentHasAlreadyBeenCreatedFromEmail.ToString() }
					};
				}

				string validationMessage;

				// The email account passed in is taken from the template's team, read through
				// template.Data.Team.Data.EmailAccount, so a template whose team has no email
				// account fails here with a null reference rather than with a label.
				long incidentID = EmailConversionHelper.CreateOrUpdateIncidentFromEmail(emailFromDb,
				                                                      IoC.Container.Resolve<EmailAccountRepository>().GetByID(
				                                                      	templateFromDb.Data.Team.Data.EmailAccount.ID), false, 0, out validationMessage);
				// Runs after the conversion and before the response is built around the returned
				// incident ID.
				CacheHelper.Deletes();
				return
					new ExtendedResRep(
						new IncidentResource(
							new IncidentByIdResourceURI(incidentID)));
			}

			// Reached only when none of the branches above matched the requested URI type.
			throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource.ToString());
		}

		/// <summary>
		/// Supplies a blank IncidentResource, the same shape the GET branches wrap when they report
		/// an error.
		/// </summary>
		public override object GetEmptyResource()
		{
			return new IncidentResource();
		}

		/// <summary>
		/// Creates one incident, or in the email URI case converts one or more emails; licence and
		/// trial checks come first so rejected users touch no data.
		/// </summary>
		[ResourcePostHandler]
		public Object PostHandler(IncidentResource data)
		{
			Logger.Debug(this, "Application User is trying to create (POST) new Incident.");
			var authUser = IoC.Container.Resolve<IdentityContext>().AuthenticatedUser;
			if (!authUser.IsUsingNamedLicence())
			{
				return new ExtendedResRep() { Errors = new string[] { new ValidationStringifier(CommonValidationLabels.OnlyNamedUsersCanSaveIncidents.ToString()).Message } };
			}
			if (PageHelper.TrialPeriodExpired())
			{
				return new ExtendedResRep() { Errors = new string[] { new ValidationStringifier(CommonValidationLabels.YourTrialVersionHasExpired.ToString()).Message } };
			}

			var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();

			// Declared outside the using block because they are read after the transaction is
			// disposed, for logging and for choosing the returned URI.
			long incidentID, teamID;
			using (var transaction = unitOfWork.BeginTransaction())
			{
				Incident entity;
				var requestedResource = IoC.Container.Resolve<RequestedResource>();

				// Batch conversion: EmailID may hold several IDs and each is converted
				// independently through CreateIncidentFromEmail.
				if (requestedResource.IsResourceType(typeof(IncidentFromTemplateByIdFromEmailResourceURI)))
				{
					var requestURI = requestedResource.GetResource<IncidentFromTemplateByIdFromEmailResourceURI>();

					var emails = requestURI.GetUriVariableValueArray("EmailID");

					var templateId = requestURI.GetLongUriVariableValue("ID");
					// A template ID of 0 is refused before any email is touched.
					if (0 == templateId)
					{
						return new ExtendedResRep()
						{
							Errors = new string[] { new ValidationStringifier(CommonValidationLabels.NoIncidentTemplateSpecified.ToString()).Message }
						};
					}
					var problems = new List<string>();
					var failedEmails = new List<long>();
					var suceededEmails = new List<long>();
					var createdIncidentId = 0L;
					// Example: emails [5, 7] where 5 fails with errors ["X", "Y"] and 7 succeeds
					// gives problems with one entry ending in " - X Y ", failedEmails [5] and
					// succeededEmails [7].
					foreach (var email in emails)
					{
						var extendedResRep = CreateIncidentFromEmail(email, templateId);
						if (extendedResRep.Errors.Length != 0)
						{
							failedEmails.Add(email);
							var errorString = String.Empty;
							foreach (var error in extendedResRep.Errors)
							{
								// Joins the errors with a trailing space after each, so ["X", "Y"]
								// becomes "X Y ".
								errorString = errorString + error + " ";
							}
							problems.Add(String.Format(ResourceNotFoundLabels.IncidentHasntBeenCreatedFromEmail.ToString(), email) + " - " + errorString);
						}
						else
						{
							suceededEmails.Add(email);
							// Overwritten on every success, so with several emails only the last
							// created ID would remain; it is used only in the single-email case
							// below.
							createdIncidentId = ((IncidentResource)extendedResRep.Resource).ID.Value.Value;
						}
					}
					// Only a batch of exactly one email that succeeded returns the new incident;
					// any larger batch, even if every email succeeded, returns an empty
					// IncidentResource with the problems and failed email IDs.
					if (emails.Length == 1 && suceededEmails.Count == 1)
					{
						return
							new ExtendedResRep(new IncidentResource(new IncidentByIdResourceURI(createdIncidentId)))
							{
								// The failed email IDs travel back in ExtendingObject under the
								// name "FailedEmails" so the caller can tell which emails to
								// retry.
								Errors = problems.ToArray(), ExtendingObject = failedEmails.ToArray(), ExtendingObjectName = "FailedEmails"
							};
					}
					return new ExtendedResRep(new IncidentResource())
					{
						Errors = problems.ToArray(),
						ExtendingObject = failedEmails.ToArray(),
						ExtendingObjectName = "FailedEmails"
					};
				}
				if (requestedResource.IsResourceType(typeof(IncidentFromTemplateByIdResourceURI)))
				{
					var templateFromDb = IoC.Container.Resolve<IncidentTemplateRepository>().GetByID(requestedResource.
					                                                                                 	GetResource<IncidentFromTemplateByIdResourceURI>().GetLongUriVariableValue(
					                                                                                 		"ID"));

					// The template seeds the entity's fields first, then CopyTo overlays the
					// posted data, so posted values win where both set a field.
					entity = templateFromDb.ConstructEntity();
					data.CopyTo(entity);
				}
				else
				{
					entity = IoC.Container.Resolve<IEntityFactory>().CreateEntity<Incident>();
					data.CopyTo(entity);
				}

				// Validation runs before the Add; on failure the method returns inside the using
				// block, so Commit is never reached and the posted data is echoed back with the
				// messages.
				var validationResult = entity.ValidateForCheckin();

				if (validationResult.IsValid == false)
				{
					return new ExtendedResRep(data) { Errors = new String[] { new ValidationStringifier(validationResult).Message } };
				}

				IoC.Container.Resolve<IDataRepository>().Add(entity);
				transaction.Commit();
				// The ID is read after Commit, once the entity has been persisted.
				incidentID = entity.ID;
				teamID = entity.Data.Team.ID;
				// Work orders are synced in their own transaction, after the incident itself is
				// committed.
				AssociateWorkOrders(data, entity);
			}

			Logger.Debug(this, "New Incident has been created. ID: " + incidentID);
			// If the user may open the plain incident URI it is returned; otherwise the
			// team-scoped URI built from the incident's team is returned instead.
			if (AuthorisationHelper.GetAuthorizationOnUri("/incident/" + incidentID))
			{
				return new ExtendedResRep(new IncidentResource(new IncidentByIdResourceURI(incidentID)));
			}
			return new ExtendedResRep(new IncidentResource(new IncidentIDTeamTeamIDResourceURI(incidentID, teamID)));
		}

		/// <summary>
		/// Does two jobs: restoring soft-deleted incidents through the Deleted URIs, and updating
		/// one incident through the by-ID or team URI; on success it returns null.
		/// </summary>
		[ResourcePutHandler]
		public Object PutHandler(IncidentResource data)
		{
			var authUser = IoC.Container.Resolve<IdentityContext>().AuthenticatedUser;
			if (!authUser.IsUsingNamedLicence())
			{
				return new ExtendedResRep() { Errors = new String[] { new ValidationStringifier(CommonValidationLabels.OnlyNamedUsersCanSaveIncidents.ToString()).Message } };
			}
			if (PageHelper.TrialPeriodExpired())
			{
				return new ExtendedResRep() { Errors = new String[] { new ValidationStringifier(CommonValidationLabels.YourTrialVersionHasExpired.ToString()).Message } };
			}

			var requestedResource = IoC.Container.Resolve<RequestedResource>();
			var incidentRepository = IoC.Container.Resolve<IncidentRepository>();
			var dataRepository = IoC.Container.Resolve<IDataRepository>();
			if (requestedResource.IsResourceType(typeof(IncidentByIdDeletedResourceURI)))
			{
				// Each ID is restored in its own transaction, so incidents restored earlier stay
				// restored if a later one fails.
				foreach (var onAssetId in requestedResource.GetResource<IncidentByIdDeletedResourceURI>().GetUriVariableValueArray("ID"))
				{
					var incidentFromDB = incidentRepository.GetByID(onAssetId);
					IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
					using (ITransaction transaction = unitOfWork.BeginTransaction())
					{
						// Restoring is just clearing Deleted and re-adding the entity through the
						// data repository.
						incidentFromDB.Deleted = false;
						dataRepository.Add(incidentFromDB);
						transaction.Commit();
					}
				}
			}
			if (requestedResource.IsResourceType(typeof(IncidentIDTeamTeamIDDeletedResourceURI)))
			{
				var requestedTeamUri = requestedResource.GetResource<IncidentIDTeamTeamIDDeletedResourceURI>();
				var requestedTeamIDs = requestedTeamUri.GetUriVariableValueArray("TeamID");
				foreach (var onAssetId in requestedTeamUri.GetUriVariableValueArray("ID"))
				{
					var incidentFromDB = incidentRepository.GetByID(onAssetId);
					// Incidents not assigned to any requested team are skipped silently rather
					// than reported.
					if (incidentFromDB != null && !incidentFromDB.IsIncidentAssignedToTeams(requestedTeamIDs))
					{
						continue;
					}
					IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
					using (ITransaction transaction = unitOfWork.BeginTransaction())
					{
						incidentFromDB.Deleted = false;
						dataRepository.Add(incidentFromDB);
						transaction.Commit();
					}
				}
			}
			if (requestedResource.IsResourceType(typeof(IncidentIDAccountAccountIDDeletedResourceURI)))
			{
				var requestedAccountUri = requestedResource.GetResource<IncidentIDAccountAccountIDDeletedResourceURI>();
				var requestedAccountIDs = requestedAccountUri.GetUriVariableValueArray("AccountID");
				foreach (var onAssetId in requestedAccountUri.GetUriVariableValueArray("ID"))
				{
					var incidentFromDB = incidentRepository.GetByID(onAssetId);
					if (incidentFromDB != null && !incidentFromDB.IsIncidentAssignedToAccounts(requestedAccountIDs))
					{
						continue;
					}
					IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
					using (ITransaction transaction = unitOfWork.BeginTransaction())
					{
						incidentFromDB.Deleted = false;
						dataRepository.Add(incidentFromDB);
						transaction.Commit();
					}
				}
			}
			else if (requestedResource.IsResourceType(typeof(IncidentByIdResourceURI)) || requestedResource.IsResourceType(typeof(IncidentIDTeamTeamIDResourceURI)))
			{
				var incidentId = GetIdFromRequestedUri(requestedResource);
				Logger.Debug(this, "Application User is trying to change(PUT) Incident ID = [{0}]", incidentId);

				var incidentFromDB = incidentRepository.GetByID(incidentId);
				// For the team URI an incident outside the requested teams is reported as not
				// found, hiding that it exists.
				if (incidentFromDB != null && requestedResource.IsResourceType(typeof(IncidentIDTeamTeamIDResourceURI)) &&
				    !incidentFromDB.IsIncidentAssignedToTeams(requestedResource.GetResource<IncidentIDTeamTeamIDResourceURI>().GetUriVariableValueArray("TeamID")))
				{
					return new ExtendedResRep() { Errors = new String[] { ResourceNotFoundLabels.IncidentNotFoundOrDeleted.ToString() } };
				}
				IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
				using (ITransaction transaction = unitOfWork.BeginTransaction())
				{
					Logger.Debug(this, "data.CopyTo(entity);");
					// Posted values are copied onto the loaded entity before validation; on
					// failure the return leaves the using block without Commit.
					data.CopyTo(incidentFromDB);
					Logger.Debug(this, "entity.ValidateForCheckin()");
					var validationResult = incidentFromDB.ValidateForCheckin();
					if (validationResult.IsValid == false)
					{
						return new ExtendedResRep() { Errors = new String[] { new ValidationStringifier(validationResult).Message } };
					}
					dataRepository.Add(incidentFromDB);
					Logger.Debug(this, "transaction.Commit()");
					transaction.Commit();
				}
				Logger.Debug(this, "AssociateWorkOrders(data, entity)");
				// Runs after Commit, so a failure while syncing work orders does not undo the
				// incident update.
				AssociateWorkOrders(data, incidentFromDB);
				Logger.Debug(this, "Application User has changed(PUT) Incident  ID = [{0}]", incidentId);
			}
			return null;
		}

		/// <summary>
		/// Soft deletion is delegated to DefaultDeleteHandler; the scoped URIs only filter which
		/// IDs reach it.
		/// </summary>
		[ResourceDeleteHandler]
		public Object DeleteHandler()
		{
			var authUser = IoC.Container.Resolve<IdentityContext>().AuthenticatedUser;
			if (!authUser.IsUsingNamedLicence())
			{
				return new ExtendedResRep() { Errors = new String[] { new ValidationStringifier(CommonValidationLabels.OnlyNamedUsersCanSaveIncidents.ToString()).Message } };
			}
			if (PageHelper.TrialPeriodExpired())
			{
				return new ExtendedResRep() { Errors = new String[] { new ValidationStringifier(CommonValidationLabels.YourTrialVersionHasExpired.ToString()).Message } };
			}

			var requestedResource = IoC.Container.Resolve<RequestedResource>();
			if (requestedResource.IsResourceType(typeof(IncidentByIdResourceURI)))
			{
				return DefaultDeleteHandler<Incident>(requestedResource.GetResource<IncidentByIdResourceURI>().GetUriVariableValueArray("ID"));
			}
			if (requestedResource.IsResourceType(typeof(IncidentIDTeamTeamIDResourceURI)))
			{
				var incidentRequestedUri = requestedResource.GetResource<IncidentIDTeamTeamIDResourceURI>();
				var requestedTeamIDs = incidentRequestedUri.GetUriVariableValueArray("TeamID");
				var incidentRepository = IoC.Container.Resolve<IncidentRepository>();
				// Example: IDs [10, 11] with TeamID [3], where 10 belongs to team 3 and 11 to team
				// 4, passes only [10]; an ID with no incident row is kept and left to
				// DefaultDeleteHandler.
				return DefaultDeleteHandler<Incident>(incidentRequestedUri.GetUriVariableValueArray("ID").Where(id =>
				{
					var incident = incidentRepository.GetByID(id);
					return incident == null || incident.IsIncidentAssignedToTeams(requestedTeamIDs);
				}).ToArray());
			}
			if (requestedResource.IsResourceType(typeof(IncidentIDAccountAccountIDResourceURI)))
			{
				var incidentRequestedUri = requestedResource.GetResource<IncidentIDAccountAccountIDResourceURI>();
				var requestedAccountIDs = incidentRequestedUri.GetUriVariableValueArray("AccountID");
				var incidentRepository = IoC.Container.Resolve<IncidentRepository>();
				return DefaultDeleteHandler<Incident>(incidentRequestedUri.GetUriVariableValueArray("ID").Where(id =>
				{
					var incident = incidentRepository.GetByID(id);
					return incident == null || incident.IsIncidentAssignedToAccounts(requestedAccountIDs);
				}).ToArray());
			}

			// Any other URI type, including the Deleted variants, ends here.
			throw new Exception();
		}

		#endregion

		/// <summary>
		/// Returns -1 when the URI is none of the three types checked.
		/// </summary>
		private static long GetIdFromRequestedUri(RequestedResource requestedResource)
		{
			if (requestedResource.IsResourceType(typeof(IncidentByIdResourceURI)))
			{
				return (requestedResource.GetResource<IncidentByIdResourceURI>()).GetLongUriVariableValue("ID");
			}
			if (requestedResource.IsResourceType(typeof(IncidentFromTemplateByIdResourceURI)))
			{
				return (requestedResource.GetResource<IncidentFromTemplateByIdResourceURI>()).GetLongUriVariableValue("ID");
			}
			if (requestedResource.IsResourceType(typeof(IncidentIDTeamTeamIDResourceURI)))
			{
				return (requestedResource.GetResource<IncidentIDTeamTeamIDResourceURI>()).GetLongUriVariableValue("ID");
			}
			return (-1L);
		}

		/// <summary>
		/// A null WorkOrders list leaves existing links untouched, while an empty list detaches
		/// every work order from the incident.
		/// </summary>
		private void AssociateWorkOrders(IncidentResource resource, Incident incident)
		{
			var workOrderRepository = IoC.Container.Resolve<WorkOrderRepository>();
			if (resource.WorkOrders.Value != null)
			{
				var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();

				using (var transaction = unitOfWork.BeginTransaction())
				{
					var dataRepository = IoC.Container.Resolve<IDataRepository>();
					// Example: the incident holds work orders 1 and 2 and the resource lists 2 and
					// 3; 1 is detached here, 3 is attached below, and 2 is left as is.
					foreach (var workOrder in workOrderRepository.FindWorkOrdersByIncident(incident))
					{
						// SingleOrDefault throws if the posted list names the same work order ID
						// twice.
						if (resource.WorkOrders.Value.SingleOrDefault(o => o.ID.Value == workOrder.ID) == null)
						{
							workOrder.Data.AttachedToIncident = null;
							dataRepository.Add(workOrder);
						}
					}
					foreach (var woResource in resource.WorkOrders.Value)
					{
						if (woResource != null)
						{
							var workOrder = workOrderRepository.GetByID(woResource.ID.Value.Value);
							// Only work orders not already pointing at this incident are written,
							// so unchanged ones cause no update.
							if (workOrder.Data.AttachedToIncident == null || workOrder.Data.AttachedToIncident.ID != incident.ID)
							{
								workOrder.Data.AttachedToIncident = incident;
								dataRepository.Add(workOrder);
							}
						}
					}

					transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Converts one email for the batch POST path; errors come back in the result rather than
		/// as exceptions.
		/// </summary>
		private ExtendedResRep CreateIncidentFromEmail(long emailID, long templateID)
		{
			var emailFromDb = IoC.Container.Resolve<EmailRepository>().GetByID(emailID);
			if (emailFromDb == null)
			{
				return new ExtendedResRep(new IncidentResource())
				{
					Errors = new string[] { ResourceNotFoundLabels.EmailNotFoundOrDeleted.ToString() }
				};
			}
			if (emailFromDb.IncidentID != 0)
			{
				return new ExtendedResRep(new IncidentResource())
				{
					Errors = new string[] { ResourceNotFoundLabels.IncidentHasAlreadyBeenCreatedFromEmail.ToString() }
				};
			}

			string validationMessage;

			// Unlike the GET path, no email account is passed here; the template ID and the true
			// flag are handed to the conversion instead.
			var createdIncidentID = EmailConversionHelper.CreateOrUpdateIncidentFromEmail(emailFromDb, null, true, templateID,
			                                                                              out validationMessage);

			// Reported as a failure only when no incident ID came back and a message was set; a
			// zero ID with an empty message falls through to the success result.
			if (createdIncidentID == 0 && validationMessage != string.Empty)
			{
				return new ExtendedResRep(new IncidentResource())
				{
					Errors = new string[] { " Validation failed: " + validationMessage }
				};
			}
			return new ExtendedResRep(new IncidentResource(new IncidentByIdResourceURI(createdIncidentID)));
		}
	}
}
