/*
 * Maps a request URL to a resource URI object by trying each type marked with
 * ResourceDefinitionAttribute in turn. For each type, TryCreateResourceFrom strips "api/" from the
 * URL and asks IsUriMatchToUriTemplate3 whether the type's template matches under the instance's
 * base address, either bare or with "/api" appended. The first type that matches is instantiated
 * and given the request path, trimmed by the shadow path, and its template. If no type matches,
 * NoMatchingResourceFoundForSuppliedUrl is thrown.
 */
using System;
using System.Reflection;
using System.ServiceModel.Web;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.WebUserInterface.Instancing;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.HelpDesk.Authorization;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
  [Component(Scope = ObjectScope.Thread)]
  public class ResourceFactory
  {
    /// <summary>
    /// Static, so shared by every ResourceFactory; the order it yields types decides which template
    /// wins when several would match one URL.
    /// </summary>
    private static EnumeratorOfTypesWithSpecificAttribute<ResourceDefinitionAttribute> _resourceDefinitions = new EnumeratorOfTypesWithSpecificAttribute<ResourceDefinitionAttribute>();

    public IResourceUri GetRequestedResourceForUrl(string url)
    {
      var instanceIdentificationProvider = IoC.Container.Resolve<InstanceIdentificationProvider>();
      foreach (var resourceType in _resourceDefinitions)
      {
        var resorceDefinitionAttribute = GetAttribute<ResourceDefinitionAttribute>(resourceType);
        var resourceUri = TryCreateResourceFrom(resourceType, resorceDefinitionAttribute.Template, url, instanceIdentificationProvider);
        if (resourceUri != null)
        {
          return resourceUri;
        }
      }

      throw new NoMatchingResourceFoundForSuppliedUrl(url);
    }

    private static ResourceUriBase TryCreateResourceFrom(Type resourceType, string pathTemplate, string url, InstanceIdentificationProvider instanceIdentificationProvider)
    {
      // Replace removes every "api/" anywhere in the string, not only a leading segment, before
      // both matching and storing the path.
      url = url.Replace("api/", string.Empty);
      UriTemplateMatch match = IsUriMatchToUriTemplate3(
        url,
        pathTemplate,
        instanceIdentificationProvider);

      if (match != null)
      {
        var instance = (ResourceUriBase)Activator.CreateInstance(resourceType);
        var urlUri = new Uri(url);
        var fullPath = urlUri.PathAndQuery;
        if (instanceIdentificationProvider.ShadowPath.Length != 0)
        {
          // Starts one character before the end of the shadow path, so its last character is kept:
          // with a shadow path of length 5 and fullPath "/abcd/tickets/7", Substring(4) gives
          // "/tickets/7".
          instance.Uri = fullPath.Substring(instanceIdentificationProvider.ShadowPath.Length - 1);
        }
        else
        {
          instance.Uri = fullPath;
        }
        instance.UriTemplate = pathTemplate;
        return instance;
      }

      return null;
    }

    private static UriTemplateMatch IsUriMatchToUriTemplate3(string url, string pathTemplate, InstanceIdentificationProvider instanceIdentificationProvider)
    {
      var uriTemplate = new UriTemplate(pathTemplate);
      var fullUri = new Uri(instanceIdentificationProvider.FullUrl);
      var urlUri = new Uri(url);

      var match = uriTemplate.Match(fullUri, urlUri);

      if (match != null)
      {
        return match;
      }

      // Second attempt treats the base address plus "/api" as the root, so templates also match
      // URLs that still sit under that segment.
      var fullUri2 = new Uri(fullUri.ToString() + "/api");

      match = uriTemplate.Match(fullUri2, urlUri);
      if (match != null)
      {
        return match;
      }

      return null;
    }
    /// <summary>
    /// Returns the first attribute of type T declared on the type itself (inherited ones are not
    /// searched), or default(T) when there is none.
    /// </summary>
    private T GetAttribute<T>(ICustomAttributeProvider type)
    {
      var customAttributes = type.GetCustomAttributes(typeof(T), false);
      if (customAttributes.Length > 0)
      {
        return (T)(customAttributes[0]);
      }
      return default(T);
    }
  }

  public class NoMatchingResourceFoundForSuppliedUrl : ApplicationException
  {
    public NoMatchingResourceFoundForSuppliedUrl(string url)
      : base(string.Format("No matching resource for for url {0}", url))
    {

    }
  }
}
