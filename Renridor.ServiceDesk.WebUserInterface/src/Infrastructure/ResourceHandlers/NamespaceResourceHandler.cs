namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
	using System;
	using System.Collections.Generic;
	using System.Net;
	using System.Web;

	using Renridor.ServiceDesk.HelpDesk;
	using Renridor.ServiceDesk.HelpDesk.Documents;
	using Renridor.ServiceDesk.Infrastructure.Domain;
	using Renridor.ServiceDesk.Infrastructure.DataAccess;
	using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
	using Renridor.ServiceDesk.Infrastructure.Localization;
	using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

	/// <summary>
	/// Handles the folder collection URI, a single folder URI and a single deleted folder URI, and
	/// tells them apart at run time by checking the requested resource type.
	/// </summary>
	[Component()]
	[ResourceHandler(typeof(NamespaceResourceURI), typeof(NamespaceNamespaceNameResourceURI), typeof(NamespaceNamespaceNameDeletedResourceURI))]
	public class NamespaceResourceHandler : ResourceHandlerBase
	{
		/// <summary>
		/// Empty resource is retrieved via ’blank’ resource URI.
		/// </summary>
		/// <returns></returns>
		public override object GetEmptyResource()
		{
			return new NamespaceResource();
		}

		/// <summary>
		/// Return data of a Namespace resource.
		/// </summary>
		[ResourceGetHandler]
		public object GetHandler()
		{
			return GetResourceBase();
		}

		/// <summary>
		/// User create a new Namespace.
		/// </summary>
		/// <param name="data">The Namespace resource</param>
		/// <returns></returns>
		[ResourcePostHandler]
		public object PostHandler(NamespaceResource data)
		{
			// The resolved value is thrown away, so a failed resolve is the only effect this call
			// can have.
			IoC.Container.Resolve<RequestedResource>();
			Document docAdd;

			IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
			// The entity is built and validated inside the transaction. Returning early on a
			// validation error leaves the transaction uncommitted.
			using (ITransaction transaction = unitOfWork.BeginTransaction())
			{
				IEntityFactory factory = IoC.Container.Resolve<IEntityFactory>();

				docAdd = factory.CreateEntity<Document>();
				data.CopyTo(docAdd);

				ValidationResult result = docAdd.ValidateForCheckin();

				if (!result.IsValid)
				{
					return new ExtendedResRep(data)
						{ Errors = new string[] { new ValidationStringifier(result).Message }, };
				}

				var repository = IoC.Container.Resolve<IDataRepository>();
				repository.Add(docAdd);
				transaction.Commit();
			}

			// Status 201 is set only after the commit succeeds. The body then carries the URI
			// built from the ID of the newly added document.
			SetStatusCode(HttpStatusCode.Created);

			//modify response message in ASP.NET Rest return document base URI
			return new ExtendedResRep(
				new NamespaceResource(new NamespaceNamespaceNameResourceURI(docAdd.ID)));
		}

		/// <summary>
		/// Update or undelete an existing Document folder or restore a Deleted folder.
		/// </summary>
		/// <param name="data">The resource with document data</param>
		/// <returns></returns>
		[ResourcePutHandler]
		public object PutHandler(NamespaceResource data)
		{
			RequestedResource res = IoC.Container.Resolve<RequestedResource>();

			IDataRepository repository = IoC.Container.Resolve<IDataRepository>();
			DocumentRepository docRepository = IoC.Container.Resolve<DocumentRepository>();

			//if User clicks on ‘Undelete’, Server would process PUT /Namespaces/DocSpaces/Deleted/{NamespaceID}
			if (res.IsResourceType(typeof(NamespaceNamespaceNameDeletedResourceURI)))
			{
				// In this branch the ID must come from the Deleted URI type, because the plain
				// folder URI type does not match here.
				long namespaceId = res.GetResource<NamespaceNamespaceNameDeletedResourceURI>().GetLongUriVariableValue("NamespaceID");

				Document document = docRepository.FindDeletedNamespaceByID(namespaceId);

				if (document != null)
				{
					IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
					using (ITransaction transaction = unitOfWork.BeginTransaction())
					{
						document.Deleted = false;
						// Add is used to persist the cleared Deleted flag on the existing entity.
						repository.Add(document);

						transaction.Commit();
					}
				}
				else
				{
					return new ExtendedResRep()
					{
						Errors = new string[] { new ValidationStringifier("Deleted namespace " + namespaceId + " not found.").Message },
					};
				}
			}
			//update the document folder, rename the document folder
			else if (res.IsResourceType(typeof(NamespaceNamespaceNameResourceURI)))
			{
				IUnitOfWork unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
				using (ITransaction transaction = unitOfWork.BeginTransaction())
				{
					long id = res.GetResource<NamespaceNamespaceNameResourceURI>().GetLongUriVariableValue("NamespaceID");
					// An unknown ID is reported through Errors before CopyTo runs.
					Document doc = docRepository.FindNamespaceByID(id);
					if (doc == null)
					{
						return new ExtendedResRep(new NamespaceResource())
						{
							Errors = new string[] { ResourceNotFoundLabels.NamespaceNotFoundOrDeleted.ToString() },
						};
					}
					data.CopyTo(doc);

					ValidationResult result = doc.ValidateForCheckin();

					if (!result.IsValid)
					{
						return new ExtendedResRep()
						{
							Errors = new string[] { new ValidationStringifier(result).Message },
						};
					}

					// The folder is added first so that its URL can be built from the stored ID. A
					// URL longer than 259 characters then undoes the change by rolling back
					// instead of committing.
					repository.Add(doc);

					NamespaceResource nr = new NamespaceResource(new NamespaceNamespaceNameResourceURI(doc.ID));

					if (nr.URL.Value.Length > 259)
					{
						transaction.Rollback();

						return new ExtendedResRep(data)
						{
							Errors = new string[] { 
								ResourceNotFoundLabels.UrlIsMoreThen259CharactersLong.ToString(),
							},
						};
					}

					transaction.Commit();
				}
			}

			// A PUT that succeeds returns null. A request that matches neither URI type also
			// returns null, so it changes nothing.
			return null;
		}

		/// <summary>
		/// Move the specified folder to the trash or remove the item
		/// </summary>
		/// <returns></returns>
		[ResourceDeleteHandler]
		public object DeleteHandler()
		{
			RequestedResource res = IoC.Container.Resolve<RequestedResource>();

			long namespaceId = res.GetResource<NamespaceNamespaceNameResourceURI>().GetLongUriVariableValue("NamespaceID");

			DocumentRepository repository = IoC.Container.Resolve<DocumentRepository>();
			Document folder = repository.FindNamespaceByID(namespaceId);

			if (folder == null)
			{
				return new ExtendedResRep(new NamespaceResource())
				{
					Errors = new string[] { ResourceNotFoundLabels.NamespaceNotFoundOrDeleted.ToString() },
				};
			}

			// Only an empty folder is deleted. A folder that still has children gets a null
			// response, and no error text is returned.
			IQueryResult documents = repository.FindByParent(folder.ID);

			//if the folder is not empty, don't delete it
			if (documents != null && documents.Count > 0)
			{
				return null;
			}

			return DefaultDeleteHandler<Document>(folder.ID);
		}

		/// <summary>
		/// This is the default action run regardless of whether the HTTP action is
		/// GET, PUT, POST
		/// </summary>
		/// <returns> a Namespace </returns>
		private static ExtendedResRep GetResourceBase()
		{
			DocumentRepository repository = IoC.Container.Resolve<DocumentRepository>();
			RequestedResource res = IoC.Container.Resolve<RequestedResource>();
			NamespaceResource namespacesResource = new NamespaceResource();

			//if it is retriving /Namespaces/DocSpaces/{ID}, return the document namespace object with the primary key {ID}
			if (res.IsResourceType(typeof(NamespaceNamespaceNameResourceURI)))
			{
				NamespaceNamespaceNameResourceURI resource = res.GetResource<NamespaceNamespaceNameResourceURI>();
				long id = resource.GetLongUriVariableValue("NamespaceID");
				Document doc = repository.FindNamespaceByID(id);

				if (doc != null)
				{
					// The redirect happens only when the stored ID differs from the requested one
					// and the folder name passes IsLocalUrl. Execution then continues to the
					// checks below.
					if (id != doc.ID && IsLocalUrl(doc.Name))
					{
						HttpContext.Current.Response.Redirect(doc.Name);
					}
				}

				// A folder that is missing or marked deleted is reported through Errors rather
				// than as an HTTP error status.
				if (doc == null || doc.Deleted)
				{
					return new ExtendedResRep(namespacesResource)
					{
						Errors = new string[] { ResourceNotFoundLabels.NamespaceNotFoundOrDeleted.ToString() },
					};
				}

				return new ExtendedResRep(new NamespaceResource(res.GetResource<NamespaceNamespaceNameResourceURI>()));
			}
			//if it is retrieving /Namespaces/DocSpaces/Deleted/{ID}, return the one delted document namespace object with the primary key {ID}
			else if (res.IsResourceType(typeof(NamespaceNamespaceNameDeletedResourceURI)))
			{
				NamespaceNamespaceNameDeletedResourceURI resource = res.GetResource<NamespaceNamespaceNameDeletedResourceURI>();
				long id = resource.GetLongUriVariableValue("NamespaceID");

				Document doc = repository.FindDeletedNamespaceByID(id);

				// On this route the folder must exist and be marked deleted. A live folder gets
				// the NotFoundOrUnDeleted error.
				if (doc == null || doc.Deleted == false)
				{
					return new ExtendedResRep(namespacesResource)
					{
						Errors = new string[] { ResourceNotFoundLabels.NamespaceNotFoundOrUnDeleted.ToString() },
					};
				}

				return new ExtendedResRep(
					new NamespaceResource(res.GetResource<NamespaceNamespaceNameDeletedResourceURI>()));
			}
			//if it is retriving /Namespaces/DocSpaces, return the folder representation
			else if (res.IsResourceType(typeof(NamespaceResourceURI)))
			{
				return new ExtendedResRep(new NamespaceResource());
			}
			else
			{
				throw new ApplicationException("Cannot find proper initializer for resource: " + res.Resource.ToString());
			}
		} // GetResourceBase()

		/// <summary>
		/// Accepts only relative URLs. It rejects empty input, a leading "//", "/\" or "\" (which
		/// browsers can treat as a host), and any control or whitespace character, before the
		/// relative Uri parse runs.
		/// </summary>
		private static bool IsLocalUrl(string url)
		{
			if (string.IsNullOrEmpty(url) || url.StartsWith("//") || url.StartsWith("/\\") || url.StartsWith("\\"))
			{
				return false;
			}

			foreach (char c in url)
			{
				if (char.IsControl(c) || char.IsWhiteSpace(c))
				{
					return false;
				}
			}

			Uri uri;
			return Uri.TryCreate(url, UriKind.Relative, out uri);
		}
	} // NamespaceResourceHandler
}
