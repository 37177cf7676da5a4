/*
 * Attribute carrying a list of resource types plus local-only and authentication flags; the
 * params-only constructor leaves authentication required and local-only false.
 */
using System;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
	public class ResourceHandlerAttribute : Attribute
	{
		private readonly Type [] _resourceTypes;
		/// <summary>
		/// Initialised to true so the first constructor, which never assigns it, still requires
		/// authentication.
		/// </summary>
		private bool _requireAuthentication = true;

		public ResourceHandlerAttribute(params Type [] resourceTypes)
		{
			_resourceTypes = resourceTypes;
		}

		public ResourceHandlerAttribute(Boolean localOnly, Boolean requireAuthentication, params Type[] resourceTypes)
		{
			LocalOnly = localOnly;
			_requireAuthentication = requireAuthentication;
			_resourceTypes = resourceTypes;
		}

	    public Boolean RequireAuthentication
	    {
	        get { return _requireAuthentication; }
	    }

		public Type[] ResourceTypes
		{
			get { return _resourceTypes; }
		}

		public Boolean LocalOnly { get; protected set; }
	}
}
