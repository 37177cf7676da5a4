/*
 * Extracts values from request URIs using the templates declared by ResourceDefinitionAttribute,
 * lists the incident-template resource URIs the current user may GET, and reads or rewrites query
 * strings. Templates are matched against a base built from the instance's server and shadow path,
 * and matching is retried under an /api prefix. A string counts as a template when it holds both
 * braces, and that test gates most methods: templates are refused where concrete URIs are needed
 * and skipped when scanning permissions. Failures to resolve a resource raise
 * NoMatchingResourceFoundForSuppliedUrl carrying the current request's raw URL, so these methods
 * need an HTTP context.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Authorization;
using Renridor.ServiceDesk.WebUserInterface.Instancing;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;

namespace Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions
{
    public static class UriHelper
    {
        
        public static List<ResourceUriBase> GetPermissionsForTemplate(HttpMethod method, ResourceUriBase uri)
        {
            return null;
        }

        

        /// <summary>
        /// Given a UriTemplate in the form ".../abra/cadabra/{ID}" get the value of {ID}.
        /// </summary>
        public static long GetLongUriVariableValueFromUriOverUriTemplate(string uri, string uriTemplateVariable, Type typeUriTemplate)
        {
            // Example: uri incidents/42 over the template incidents/{ID} yields the string 42,
            // which converts to 42L.
            string strUriVarialbleValue = GetUriVariableValueFromUriOverUriTemplate(uri, uriTemplateVariable, typeUriTemplate);
            try
            {
                // Text that is not numeric or is out of range throws here and is logged, then
                // rethrown as a no-matching-resource error.
                return Convert.ToInt64(strUriVarialbleValue);
            }
            catch (Exception exc)
            {
                Logger.Error(typeof(UriHelper), exc, "Cannot parse IDs from URI Template: [{0}]", uri);
                throw new NoMatchingResourceFoundForSuppliedUrl(HttpContext.Current.Request.RawUrl.ToString());
            }
        }

        /// <summary>
        /// Returns the value bound to uriTemplateVariable, with the name compared regardless of
        /// case, after matching uri to the template declared on typeUriTemplate's
        /// ResourceDefinitionAttribute.
        /// </summary>
        public static string GetUriVariableValueFromUriOverUriTemplate(string uri, string uriTemplateVariable, Type typeUriTemplate)
        {
            Type classResourceDefinition = typeof(ResourceDefinitionAttribute);
            ResourceDefinitionAttribute uriTemplateObject = (ResourceDefinitionAttribute)Attribute.GetCustomAttribute(typeUriTemplate, classResourceDefinition);
            // The type must carry the attribute, and its template must contain braces; otherwise
            // there is no variable to bind.
            if (uriTemplateObject == null)
            {
                throw new NoMatchingResourceFoundForSuppliedUrl(HttpContext.Current.Request.RawUrl.ToString());
            }
            if (IsUriTypeUriTemplate(uriTemplateObject.Template) == false)
            {
           
                throw new NoMatchingResourceFoundForSuppliedUrl(HttpContext.Current.Request.RawUrl.ToString());
            }
                
            InstanceIdentificationProvider idProvider = IoC.Container.Resolve<InstanceIdentificationProvider>();
            // Base for the first match attempt; UriTemplate matches only URIs that lie under this
            // base.
            Uri basedUri = new Uri(idProvider.Server + idProvider.ShadowPath);

            Uri absoluteTemplateUri = null;
            if (string.IsNullOrEmpty(idProvider.ShadowPath))
            {
                string serverPath = idProvider.Server.TrimEnd('/');
                absoluteTemplateUri = new Uri(serverPath + "/" + uri.TrimStart('/'));
            }
            else
            {
                absoluteTemplateUri = new Uri(idProvider.Server.TrimEnd('/') + "/" + idProvider.ShadowPath.TrimStart('/').TrimEnd('/') + "/" + uri.TrimStart('/'));
            }

            UriTemplate uriTemplate = new UriTemplate(uriTemplateObject.Template);
                
            // Match returns null when the URI is outside the base or does not fit the template.
            UriTemplateMatch match = uriTemplate.Match(basedUri, absoluteTemplateUri);
            if (match != null)
            {
                foreach (string boundVariable in match.BoundVariables.Keys)
                {
                    //must ignore case here
                    if (String.Compare(boundVariable, uriTemplateVariable, true) == 0)
                    {
                        return match.BoundVariables[boundVariable];                            
                    }
                }
            }
            else
            {
                // Second attempt treats base plus /api as the root, so a uri of api/incidents/42
                // also binds ID to 42 under the template incidents/{ID}.
                Uri basePlusApi = new Uri(basedUri.ToString().TrimEnd('/') + "/api");
                match = uriTemplate.Match(basePlusApi, absoluteTemplateUri);
                if (match != null)
                {
                    foreach (string boundVariable in match.BoundVariables.Keys)
                    {
                        if (String.Compare(boundVariable, uriTemplateVariable, true) == 0)
                        {
                            return match.BoundVariables[boundVariable];
                        }
                    }
                }
            }
                
            // Reached when neither attempt matched or the matched template has no variable with
            // the requested name.
            throw new NoMatchingResourceFoundForSuppliedUrl(HttpContext.Current.Request.RawUrl.ToString());               
        }
        /// <summary>
        /// This method does three things:
        /// 1) Checks whether GET is permitted on the template of the supplied typeUriTemplate;
        /// if so, returns instances for all incident templates.
        /// 2) Otherwise gets all the ids from the granted permissions which match the 
        /// typeUriTemplate.Template and permit GET.
        /// 3) Creates instances of typeUriTemplate with the id as variable and adds them
        /// to the returned list.
        /// By using this method you are certain that each instance represents a resource you can GET.
        /// </summary>
        public static List<IResourceUri> GetAllResourceUriFromUriTemplate(Type typeUriTemplate)
        {
            HttpMethod method = HttpMethod.GET;
            AuthorizationService authorizationService = IoC.Container.Resolve<AuthorizationService>();
            InstanceIdentificationProvider idProvider = IoC.Container.Resolve<InstanceIdentificationProvider>();
            
            Type classResourceDefinition = typeof(ResourceDefinitionAttribute);
            ResourceDefinitionAttribute uriTemplateObject = (ResourceDefinitionAttribute)Attribute.GetCustomAttribute(typeUriTemplate, classResourceDefinition);
            //Check if the parent template represents a UriTemplate. 
            //If it does then the permission on the template must be in the 
            //format ../incidentsfromincidenttemplates/{id}/GET where the {id} exists
            //in the template as well. 
            if (IsUriTypeUriTemplate(uriTemplateObject.Template) == false)
            {
                throw new NoMatchingResourceFoundForSuppliedUrl(HttpContext.Current.Request.RawUrl);
            }
            //GET permission on the base resource, return all the instances types and Ids
            if (authorizationService.IsAuthorized(uriTemplateObject.Template, idProvider.FullUrl, method))
            {
                // Only these two resource types are supported; both are built from the ID of every
                // incident template in the repository, because GET on the template itself covers
                // all instances.
                if (typeUriTemplate == typeof(IncidentFromTemplateByIdResourceURI))
                {
                    IncidentTemplateRepository repo = IoC.Container.Resolve<IncidentTemplateRepository>();
                    System.Collections.IList incidentTemplates = repo.GetAll();

                    List<IResourceUri> listResourceURI = new List<IResourceUri>();
                    foreach (IncidentTemplate template in incidentTemplates)
                    {
                        listResourceURI.Add(new IncidentFromTemplateByIdResourceURI(template.ID));
                    }
                    return listResourceURI;
                }
                else if (typeUriTemplate == typeof(IncidentContactTemplateIDResourceURI))
                {
                    IncidentTemplateRepository repo = IoC.Container.Resolve<IncidentTemplateRepository>();
                    System.Collections.IList incidentTemplates = repo.GetAll();

                    List<IResourceUri> listResourceURI = new List<IResourceUri>();
                    foreach (IncidentTemplate template in incidentTemplates)
                    {
                        listResourceURI.Add(new IncidentContactTemplateIDResourceURI(template.ID));
                    }
                    return listResourceURI;
                }
                else
                {
                    throw new ApplicationException("Wrong typeof, must be or: IncidentFromTemplateByIdResourceURI or IncidentContactTemplateIDResourceURI");
                }
            }
            //There exists some instances that has been granted GET permission 
            //match these instance to the UriTemplate and add only those instances to the list
            List<string> listOfGrantedPermission = new List<string>();
            List<IResourceUri> listOfIResourceUri = new List<IResourceUri>();
            // Without GET on the template, each concrete permission key that fits the template and
            // grants GET contributes the ID parsed from it.
            foreach (KeyValuePair<string, Permission> permission in authorizationService.CurrentPermissions)
            {
                //skip the UriTemplates in the iteration since we only want to match
                //actual instances. 
                if (IsUriTypeUriTemplate(permission.Key))
                    continue;
                // Keys that are templates were skipped above, so only concrete instance URIs are
                // tested against the resource's template relative to the instance's full URL.
                if (AuthorizationService.IsUriMatchToUriTemplate(permission.Key, idProvider.FullUrl, uriTemplateObject.Template))
                {
                    if (authorizationService.IsAuthorized(permission.Key, idProvider.FullUrl, method))
                    {
                        //get the ID of the permission
                        listOfGrantedPermission.Add(idProvider.FullUrl + permission.Key);
                        if (typeUriTemplate == typeof(IncidentFromTemplateByIdResourceURI))
                        {
                            // The ID is parsed by matching the key against the template again; a
                            // key whose ID is not numeric ends the whole call with
                            // NoMatchingResourceFoundForSuppliedUrl.
                            long id = GetLongUriVariableValueFromUriOverUriTemplate(permission.Key, "ID", typeUriTemplate);
                            IncidentFromTemplateByIdResourceURI incTemplate = new IncidentFromTemplateByIdResourceURI(id);
                            listOfIResourceUri.Add(incTemplate);
                        }
                        else if (typeUriTemplate == typeof(IncidentContactTemplateIDResourceURI))
                        {
                            long id = GetLongUriVariableValueFromUriOverUriTemplate(permission.Key, "ID", typeUriTemplate);
                            IncidentContactTemplateIDResourceURI incTemplate = new IncidentContactTemplateIDResourceURI(id);
                            listOfIResourceUri.Add(incTemplate);
                        }
                        else
                        {
                            // This branch is reached only after a matching, permitted key, so an
                            // unsupported type with no such key returns an empty list instead of
                            // throwing.
                            throw new ApplicationException("Wrong typeof, must be or: IncidentFromTemplateByIdResourceURI or IncidentContactTemplateIDResourceURI");
                        }
                    }                    
                }
            }
            return listOfIResourceUri;            
        }

        /// <summary>
        /// Parses the query part of a concrete URI; a URI with no '?' gives an empty collection.
        /// Example: incidents?Status=1&amp;Page=2 gives Status=1 and Page=2.
        /// </summary>
        public static NameValueCollection GetQueryValueVariables(string uri)
        {
            if (IsUriTypeUriTemplate(uri))
            {
                throw new ApplicationException("//do not call this on URI Template");
            }
            string query = null;
            int startOfQuery = uri.IndexOf('?');

            //Does not have any query 
            if (startOfQuery == -1)
            {
                return HttpUtility.ParseQueryString(string.Empty);
            }
            // an empty query if the uri ends with a '?'
            if (startOfQuery >= 0)
            {
                // Example: in incidents? the '?' is at the last index, so the query is the empty
                // string.
                query = startOfQuery < uri.Length - 1
                            ? uri.Substring(startOfQuery + 1) : String.Empty;
            }
            return HttpUtility.ParseQueryString(query);
        }

        public static string GetQueryValueVariable(string uri, string queryVariable)
        {
            NameValueCollection keyValuePairs = GetQueryValueVariables(uri); 
            // Returns null when the variable is absent; repeated keys come back joined with commas
            // by NameValueCollection.Get.
            return keyValuePairs.Get(queryVariable); ;
        }

        /// <summary>
        /// Merges the query already in uri with the non-null entries of queryValueVariables, the
        /// new values replacing old ones under the same key, then rebuilds the query from a
        /// template that names every value of enumType.
        /// </summary>
        public static string SetQueryValueVariablesToUri(NameValueCollection queryValueVariables, string uri, Type enumType)
        {
            NameValueCollection leftNameValueCollection = GetQueryValueVariables(uri);
            foreach (string queryKey in queryValueVariables.AllKeys)
            {
                if (queryValueVariables[queryKey] != null)
                {
                    leftNameValueCollection.Set(queryKey, queryValueVariables[queryKey]);
                }
            }

            // Example: enum values Status and Page give the template ?Status={Status}&Page={Page};
            // only IncidentsQueryVariables produces names, so any other type gives a bare '?'.
            UriTemplate uriTemplate = new UriTemplate("?" + GetQueryTemplatePairs(enumType));
            Uri localHost = new Uri("http://localhost");
            Uri boundUri = uriTemplate.BindByName(localHost, leftNameValueCollection);
            Uri requestUri = new Uri("http://localhost");
            Uri baseUri = new Uri(requestUri, uri);

            // The localhost base only lets relative paths be resolved; the bound path and query
            // /?Page=2 lose their leading slash and follow the path of uri, so /incidents gives
            // /incidents?Page=2.
            uri = baseUri.AbsolutePath+boundUri.PathAndQuery.TrimStart('/');
            return uri;
        }

        /// <summary>
        /// True when the string contains both '{' and '}' anywhere, in any order; the template
        /// itself is not parsed.
        /// </summary>
        public static bool IsUriTypeUriTemplate(string uri)
        {
            bool containsStart = uri.Contains("{");
            if (containsStart)
            {
                bool containsEnd = uri.Contains("}");
                return containsEnd;
            }
            return false;
        }

        /// <summary>
        /// Needs an absolute URI; the result keeps its leading '?' and is empty when there is no
        /// query.
        /// </summary>
        public static string GetQuery(string uri)
        {
            return new Uri(uri).Query;
        }

        /// <summary>
        /// Builds name={name} pairs joined by '&amp;' from each value of IncidentsQueryVariables
        /// and trims the trailing '&amp;'; any other enum type gives an empty string.
        /// </summary>
        private static string GetQueryTemplatePairs(Type enumType)
        {
            
            string pairs = string.Empty;
            if (enumType.Equals(typeof(IncidentsQueryVariables)))
            {

                foreach (IncidentsQueryVariables variables in Enum.GetValues(typeof(IncidentsQueryVariables)))
                {
                    pairs += variables.ToString() + "={" + variables.ToString() + "}&";
                }

            }
           
            pairs = pairs.TrimEnd('&');
            return pairs;

        }

    }
}
