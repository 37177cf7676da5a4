/*
 * Serves email notification documents over three URI shapes: the collection, a single ID, and the
 * ID of a deleted document. GET checks that the document exists and that its Deleted flag matches
 * the URI shape; POST creates and validates a new document; PUT either updates one document or
 * clears Deleted on a list of IDs; DELETE passes the IDs to DefaultDeleteHandler. Each handler
 * resolves RequestedResource and its repositories from IoC. Writes happen inside unit-of-work
 * transactions, and in POST and the single-ID PUT the commit comes only after ValidateForCheckin
 * passes.
 */
using System;
using System.Net;
using System.Collections.Generic;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
	/// <summary>
	/// Only these three URI types route here; GetResourceBase and PutHandler branch on which one
	/// the request carries.
	/// </summary>
	[Component]
	[ResourceHandler(typeof(EmailNotificationResourceURI), typeof(EmailNotificationIDResourceURI), typeof(EmailNotificationIDDeletedResourceURI))]
	public class EmailNotificationResourceHandler : ResourceHandlerBase
	{
		public override object GetEmptyResource()
		{
			return new EmailNotificationResource();
		}

		#region GET
		/// <summary>
		/// GETs a specific document.
		/// </summary>
		[ResourceGetHandler]
		public object GetHandler()
		{
			return GetResourceBase();
		}
		#endregion

		#region POST / PUT

		[ResourcePostHandler]
		public object PostHandler(EmailNotificationResource data)
		{
			var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
			var documentId = 0L;
			using (ITransaction trans = unitOfWork.BeginTransaction())
			{
				IEntityFactory entityFactory = IoC.Container.Resolve<IEntityFactory>();
				var document = entityFactory.CreateEntity<EmailNotification>();
				data.CopyTo(document);
				ValidationResult vr = document.ValidateForCheckin();
				if (!vr.IsValid)
				{
					// Returns the submitted data with the validation message before Add and
					// Commit, so the new entity is never added to the repository.
					return new ExtendedResRep(data)
					{
						Errors = new[] { new ValidationStringifier(vr).Message }
					};
				}
				var repo = IoC.Container.Resolve<IDataRepository>();
				repo.Add(document);
				trans.Commit();
				// The ID is copied into a variable declared outside the using block so it can
				// build the returned URI after the transaction ends.
				documentId = document.ID;
			}

			// SetStatusCode is called only on this success path; the validation-failure return
			// exits before it.
			SetStatusCode(HttpStatusCode.Created);
			return new ExtendedResRep(new EmailNotificationResource(new EmailNotificationIDResourceURI(documentId)));
		}

		[ResourcePutHandler]
		public object PutHandler(EmailNotificationResource data)
		{
			var resource = IoC.Container.Resolve<RequestedResource>();
			var repo = IoC.Container.Resolve<EmailNotificationRepository>();
			var datarepo = IoC.Container.Resolve<IDataRepository>();
			var uow = IoC.Container.Resolve<IUnitOfWork>();

			if (resource.IsResourceType(typeof(EmailNotificationIDDeletedResourceURI)))
			{
				var documents = resource.GetResource<EmailNotificationIDDeletedResourceURI>();

				// Every ID is checked before any is changed: with IDs 3 and 7 where 7 is missing,
				// the error is returned and document 3 keeps its Deleted flag.
				var ids = documents.GetUriVariableValueArray("ID");
				foreach (var id in ids)
				{
					// This pass checks existence only, not the Deleted flag, so an ID whose
					// document is not deleted also passes and is saved again with Deleted set to
					// false.
					if (repo.GetByID(id) == null)
					{
						return new ExtendedResRep(new EmailNotificationResource())
						{
							Errors = new[] { ResourceNotFoundLabels.EmailNotificationNotFoundOrUnDeleted.ToString() }
						};
					}
				}
				foreach (var id in ids)
				{
					EmailNotification document = repo.GetByID(id);
					// Each ID gets its own transaction, so an exception partway through leaves the
					// earlier IDs already committed.
					using (ITransaction trans = uow.BeginTransaction())
					{
						document.Deleted = false;
						datarepo.Add(document);
						trans.Commit();
					}
				}
			}
			else if (resource.IsResourceType(typeof(EmailNotificationIDResourceURI)))
			{
				// Loading, copying, validating and saving share one transaction; either early
				// return leaves it without a Commit.
				using (ITransaction trans = uow.BeginTransaction())
				{
					var documentId = resource.GetResource<EmailNotificationIDResourceURI>().GetLongUriVariableValue("ID");
					var document = repo.GetByID(documentId);
					if (document == null)
					{
						return new ExtendedResRep(new EmailNotificationResource())
						{
							Errors = new[] { ResourceNotFoundLabels.EmailNotificationNotFoundOrDeleted.ToString() }
						};
					}
					data.CopyTo(document);
					ValidationResult vr = document.ValidateForCheckin();
					if (!vr.IsValid)
					{
						// Unlike POST, this error representation carries no copy of the submitted
						// data.
						return new ExtendedResRep()
						{
							Errors = new[] { new ValidationStringifier(vr).Message }
						};
					}
					datarepo.Add(document);
					trans.Commit();
				}
			}
			// Reached after success in either branch and for the collection URI, which PUT does
			// not change.
			return null;
		}

		#endregion

		#region DELETE

		/// <summary>
		/// Handler for deleting documents.
		/// </summary>
		[ResourceDeleteHandler]
		public object DeleteHandler()
		{
			var resource = IoC.Container.Resolve<RequestedResource>();
			// GetResource requires an EmailNotificationIDResourceURI and throws
			// RequestedResourceDoesNotMatchHTTPRequestResource for any other URI type; all values
			// of the ID variable go to DefaultDeleteHandler as one array.
			var documents = resource.GetResource<EmailNotificationIDResourceURI>().GetUriVariableValueArray("ID");
			return DefaultDeleteHandler<EmailNotification>(documents);
		}

		#endregion

		private static ExtendedResRep GetResourceBase()
		{
			var repo = IoC.Container.Resolve<EmailNotificationRepository>();

			var resource = IoC.Container.Resolve<RequestedResource>();
			// Branches on the exact URI type: the ID branch rejects documents that are missing or
			// flagged Deleted, and the deleted branch rejects documents that are missing or not
			// flagged, each with its own not-found label.
			if (resource.IsResourceType(typeof(EmailNotificationIDResourceURI)))
			{
				var id = resource.GetResource<EmailNotificationIDResourceURI>().GetLongUriVariableValue("ID");
				EmailNotification template = repo.GetByID(id);
				if (template == null || template.Deleted)
				{
					var rep = new EmailNotificationResource();
					return new ExtendedResRep(rep)
					{
						Errors = new[] { ResourceNotFoundLabels.EmailNotificationNotFoundOrDeleted.ToString() }
					};
				}
				return new ExtendedResRep(new EmailNotificationResource(new EmailNotificationIDResourceURI(id)));
			}
			if (resource.IsResourceType(typeof(EmailNotificationIDDeletedResourceURI)))
			{
				var id = resource.GetResource<EmailNotificationIDDeletedResourceURI>().GetLongUriVariableValue("ID");
				EmailNotification template = repo.GetByID(id);

				if (template == null || !template.Deleted)
				{
					var rep = new EmailNotificationResource();
					return new ExtendedResRep(rep)
					{
						Errors = new[] { ResourceNotFoundLabels.EmailNotificationNotFoundOrUnDeleted.ToString() }
					};
				}
				// Reuses the requested deleted-ID URI itself, whereas the ID branch builds a new
				// URI from the parsed id.
				return new ExtendedResRep(new EmailNotificationResource(resource.GetResource<EmailNotificationIDDeletedResourceURI>()));

			}
			if (resource.IsResourceType(typeof(EmailNotificationResourceURI)))
			{
				// the resource is the collection of all EmailNotifications
				return new ExtendedResRep(new EmailNotificationResource());
			}
			// Any other URI type reaching this point is an error, and the URI is included in the
			// message.
			throw new ApplicationException("Cannot find proper initializer for resource: " + resource.Resource);
		}
	}
}
