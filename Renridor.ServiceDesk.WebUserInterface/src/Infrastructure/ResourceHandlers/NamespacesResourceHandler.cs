namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
	using System;

	using Renridor.ServiceDesk.HelpDesk;
	using Renridor.ServiceDesk.Infrastructure.Localization;
	using Renridor.ServiceDesk.Infrastructure.Domain;
	using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
	using Renridor.ServiceDesk.Infrastructure.DataAccess;
	using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

	/// <summary>
	/// NamespacesResource HTTP method hander
	/// </summary>
	[Component()]
	[ResourceHandler(typeof(NamespacesResourceURI), typeof(NamespacesDeletedResourceURI))]
	public class NamespacesResourceHandler : ResourceHandlerBase
	{
		/// <summary>
		/// Return a collection of folder.
		/// </summary>
		[ResourceGetHandler]
		public object GetHandler()
		{
			// Both routes build the same resource type. The URI type passed in decides whether
			// live or deleted folders are listed.
			RequestedResource res = IoC.Container.Resolve<RequestedResource>();

			//if it is retriving /Namespaces/DocSpaces, return a list of document folders
			if (res.IsResourceType(typeof(NamespacesResourceURI)))
			{
				return new ExtendedResRep(new NamespacesResource(res.GetResource<NamespacesResourceURI>()));
			}
			//if it is retriving /Namespaces/DocSpaces/Deleted, return the document deleted folders
			else if (res.IsResourceType(typeof(NamespacesDeletedResourceURI)))
			{
				return new ExtendedResRep(new NamespacesResource(res.GetResource<NamespacesDeletedResourceURI>()));
			}
			else
			{
				// Reached only if the handler is registered for a URI type that is not handled
				// above.
				throw new ApplicationException("Cannot finder proper resource initializer for type: " + res.Resource.ToString());
			}
		}

		/// <summary>
		/// Empty resource is retrieved via ’blank’ resource URI.
		/// </summary>
		/// <returns></returns>
		public override object GetEmptyResource()
		{
			return new NamespacesResource() { };
		}
	}
}
