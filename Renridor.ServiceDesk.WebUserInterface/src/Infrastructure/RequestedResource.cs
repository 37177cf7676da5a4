/*
 * Resolves the URL of the current HTTP request into an IResourceUri once, through the injected
 * ResourceFactory, and lets handlers read it, cast it to a specific URI type, or test its exact
 * type.
 */
using System;
using System.Web;
using Renridor.ServiceDesk.Infrastructure;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    /// <summary>
    /// Built once per request, the URL is resolved in the constructor from the current HttpContext.
    /// </summary>
    [Component(Scope = ObjectScope.Request)]
	public class RequestedResource
	{
        private IResourceUri _requestedResource;

		public RequestedResource(ResourceFactory resourceFactory)
		{
            // Reads HttpContext.Current, so this object can only be built while a request is being
            // processed.
            this._requestedResource = resourceFactory.GetRequestedResourceForUrl(HttpContext.Current.Request.Url.ToString());
		}

		public IResourceUri Resource
		{
			get { return _requestedResource; }
		}

		/// <summary>
		/// Uses "is", so a URI whose type derives from or implements T also passes; any other type
		/// throws RequestedResourceDoesNotMatchHTTPRequestResource naming the actual type.
		/// </summary>
		public T GetResource<T>() where T : IResourceUri
		{
			if (_requestedResource is T)
			{
				return (T)_requestedResource;
			}
			throw new RequestedResourceDoesNotMatchHTTPRequestResource(_requestedResource.GetType().ToString());
		}

		/// <summary>
		/// Compares exact runtime types, unlike GetResource: an instance of a subclass of the given
		/// type returns false.
		/// </summary>
		public bool IsResourceType(Type type)
		{
			if (_requestedResource.GetType() == type)
			{
				return true;
			}
			return false;
		}
	}

	public class RequestedResourceDoesNotMatchHTTPRequestResource : ApplicationException
	{
		public RequestedResourceDoesNotMatchHTTPRequestResource(string request)
			: base(string.Format("Requested resource: --> {0} <-- does not match 'T' request resource.", request))
		{
		}
	}
}
