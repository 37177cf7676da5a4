/*
 * Provides base classes for API resource representations, using the self-referencing generic
 * parameter T so that each concrete type gets its own static Meta instance. Each constructor asks
 * NamedProperty to name its Property fields. The representation level adds ID, URI and URL
 * properties, filled from a resource URI definition.
 */
using System;
using System.Web;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using System.Runtime.Serialization;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    public class ResourceRepresentationFragment<T> where T : ResourceRepresentationFragment<T>
	{
		public ResourceRepresentationFragment()
		{
			// Runs for every constructed fragment, so each Property field gets its name before the
			// derived constructor body sets values.
			NamedProperty.GiveNamesToPropertyFields(this);
		}

		public static readonly T Meta = CreateMetaRepresentation();

		private static T CreateMetaRepresentation()
		{
			// GetUninitializedObject runs no constructor and no field initializers, so the Meta
			// instance's Property fields start null and NamedProperty then fills them with
			// dummies.
			var result = (T)FormatterServices.GetUninitializedObject(typeof(T));
			NamedProperty.InitializePropertyFieldsToDummies(result);
			return result;
		}
	}

    public class ResourceNavigation<T> : ResourceRepresentationFragment<T> where T : ResourceNavigation<T>
	{
	}

    public class ResourceRepresentation<T> : ResourceNavigation<T> where T : ResourceRepresentation<T>
	{
        private ResourceUriBase _resourceURI;

		public Property<long?> ID = new Property<long?>();
		public Property<string> URI = new Property<string>();
        public Property<string> URL = new Property<string>();

        public string URIBase = string.Empty;

		public ResourceRepresentation()
		{
		}

        protected ResourceUriBase ResourceURI
        {
            get { return _resourceURI; }
            set { _resourceURI = value; }
        }

        public ResourceRepresentation(ResourceUriBase resourceDefinition)
		{
		    ResourceURI = resourceDefinition;
			// URI gets the "/api" prefix and URL does not. For a definition Uri of "/users/5" they
			// become the URLs for "/api/users/5" and "/users/5".
			URI.Value = UrlHelper.GetUrl("/api" + resourceDefinition.Uri);
            URL.Value = UrlHelper.GetUrl(resourceDefinition.Uri);
		}

	}
}
