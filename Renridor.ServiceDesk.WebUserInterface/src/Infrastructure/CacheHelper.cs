using System.Collections.Generic;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{ 
    /// <summary>
    /// This class contains lists of URL's which are acting as an exception. 
    /// These URL's WILL NOT be deleted from cache when url is making an delete,put or update operation.
    /// </summary>    
    public  class UriIndependencyList
    {           
        /// <summary>
        /// Matched by exact type equality against the resource URI, so a subclass of a listed type
        /// does not count as listed.
        /// </summary>
        public static List<System.Type> ResourceURIList;        

        static UriIndependencyList()
        {            
            ResourceURIList = new List<System.Type>();
            ResourceURIList.Add(typeof(PersonpreferenceResourceURI));
            ResourceURIList.Add(typeof(PersonpreferenceIDResourceURI));
            ResourceURIList.Add(typeof(PersonpreferenceIDIPersonMyIDResourceURI));
            ResourceURIList.Add(typeof(PersonpreferenceIPersonMyIDResourceURI));            
        }
    }

    /// <summary>
    /// This class contains list of URL's which are acting as an exception. 
    /// Those url's WILL NOT be retrieved from cache, but all his dependent url's WILL BE DELETED from cache.
    /// </summary>
    public class UriExcludeList
    {
        public static List<System.Type> ResourceURIList;

        static UriExcludeList()
        {
            // These types are never read from or written to the cache. A non-GET request to one of
            // them still clears the whole cache.
            ResourceURIList = new List<System.Type>();
            ResourceURIList.Add(typeof(AttachmentResourceURI));
            ResourceURIList.Add(typeof(AttachmentGUIDResourceURI));            
        }
        
    }    
}
