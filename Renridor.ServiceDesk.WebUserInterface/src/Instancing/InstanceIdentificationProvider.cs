using System;
using System.Web;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Web;

namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    /// <summary>
    /// The help-desk instance a request is addressed to, found from its URL. Server is the scheme and
    /// authority without a trailing slash, ShadowPath the application path plus the instance's
    /// shadow with a slash at both ends, and FullUrl is Server + ShadowPath.
    /// </summary>
    [Component(Scope = ObjectScope.Request)]
    public class InstanceIdentificationProvider : IApplicationUrlProvider
    {
        private readonly string _server;
        private readonly string _applicationPath;
        private readonly HelpdeskInstanceInfo _instance;

        public InstanceIdentificationProvider(HelpDeskInstanceManager helpDeskInstanceManager)
        {
            HttpRequest request = HttpContext.Current.Request;
            _server = request.Url.GetLeftPart(UriPartial.Authority);
            _applicationPath = request.ApplicationPath.TrimEnd('/') + "/";

            // Find answers its only instance for any URL; a request outside that instance's shadow
            // (the sign-up at the application's root) belongs to no instance.
            HelpdeskInstanceInfo instance = helpDeskInstanceManager.Find(request.Url.GetLeftPart(UriPartial.Path));
            if (instance != null && request.Url.AbsolutePath.StartsWith(_applicationPath + instance.Shadow, StringComparison.OrdinalIgnoreCase))
                _instance = instance;
        }

        public bool IsIdentified
        {
            get { return _instance != null; }
        }

        public string Server
        {
            get { return _server; }
        }

        public string ShadowPath
        {
            get { return _applicationPath + (_instance != null ? _instance.Shadow : String.Empty); }
        }

        /// <summary>
        /// The URL of the main installation the instance belongs to.
        /// </summary>
        public string Url
        {
            get { return _instance != null ? _instance.Url : DetectUrl(); }
        }

        public string FullUrl
        {
            get { return _instance != null ? _instance.FullUrl : DetectUrl(); }
        }

        /// <summary>
        /// The application's URL as this request reached it.
        /// </summary>
        public string DetectUrl()
        {
            return _server + _applicationPath;
        }

        /// <summary>
        /// The path and query of an absolute URL, relative to the instance (with a leading slash);
        /// null when the text is not an absolute URL.
        /// </summary>
        public string ExtractPathAndQuery(string url)
        {
            Uri uri;
            // Mono takes a path such as "/incidents?x" for an absolute file URI.
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.IsFile)
                return null;

            string pathAndQuery = uri.PathAndQuery;
            if (pathAndQuery.StartsWith(ShadowPath, StringComparison.OrdinalIgnoreCase))
                return pathAndQuery.Substring(ShadowPath.Length - 1);
            return pathAndQuery;
        }
    }
}
