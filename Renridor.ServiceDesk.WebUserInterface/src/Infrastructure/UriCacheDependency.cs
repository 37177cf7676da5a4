/*
 * Keeps ResourceHandlerResult objects in CacheHelper, keyed by the full original request URL.
 * GetResourceHandlerResultCache serves GET requests from that cache; for any other verb it
 * invalidates entries and returns null. PutResourceHandlerResult stores only GET results. Resource
 * URI types in UriExcludeList are never read from or written to the cache.
 */
using System;
using System.Web;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.Infrastructure.Web;
using Renridor.ServiceDesk.WebUserInterface;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    public class UriCacheDependency
    {
        public static ResourceHandlerResult GetResourceHandlerResultCache(HttpContext context, IResourceUri resourceUri)
        {
            // Non-GET requests always return null. Types in UriIndependencyList drop only their
            // own URL entry, plus the authenticated-person extras for POST and DELETE but not PUT.
            // Any other type flushes all cached URLs, both extra resource sets, navigation
            // permissions and label items.
            if (context.Request.HttpMethod != "GET")
            {
                //If URL is contained in Independence list then ONLY his url will be deleted from cache other url dependend of him will remain in cache.
                foreach (System.Type cacheResource in  UriIndependencyList.ResourceURIList)
                {
                    // Type matching is exact, so a subclass of a listed URI type is not treated as
                    // listed.
                    if (cacheResource == resourceUri.GetType())
                    {
                        CacheHelper.Delete(context.Request.Url.OriginalString,CacheHelper.KeyType.UrlValue);

                        if (context.Request.HttpMethod == "POST" || context.Request.HttpMethod == "DELETE")
                        {
                            PageExtraResources.DeleteExtraResources(PageExtraResources.ExtraResourcesType.AuthenticatedPerson);
                        }

                        return null;
                    }
                }

                CacheHelper.Deletes();                
                PageExtraResources.DeleteExtraResources(PageExtraResources.ExtraResourcesType.AuthenticatedPerson);
                PageExtraResources.DeleteExtraResources(PageExtraResources.ExtraResourcesType.PersonPermissions);
                NavigationPermissionsCacher.ClearAllCachedNavigation();
                LanguageLabelsContainer.SSLabelsItems.Clear();
                
                return null;
            }

            foreach (System.Type cacheResource in UriExcludeList.ResourceURIList)
            {
                if (cacheResource == resourceUri.GetType())
                {
                    return null;                    
                }
            }

            // The key is Url.OriginalString, so URLs that differ only in their query string are
            // separate entries.
            object resourceHandlerResult = CacheHelper.Get(context.Request.Url.OriginalString, CacheHelper.KeyType.UrlValue);

            if (resourceHandlerResult != null)
            {
                return (ResourceHandlerResult)resourceHandlerResult;
            }

            return null;
        } 

        public static void PutResourceHandlerResult(HttpContext context, ResourceHandlerResult resourceHandlerResult, IResourceUri resourceUri)
        {            
            // Non-GET results are never stored, matching the invalidation those verbs trigger on
            // lookup.
            if(context.Request.HttpMethod == "GET")
            {
                foreach (System.Type cacheResource in UriExcludeList.ResourceURIList)
                {
                    if (cacheResource == resourceUri.GetType())
                    {
                        return;
                    }
                }

                CacheHelper.Add(context.Request.Url.OriginalString, CacheHelper.KeyType.UrlValue, resourceHandlerResult);
            }
        }
    }
}
