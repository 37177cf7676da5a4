// Stand-in for UrlRewritingNet.UrlRewrite (not served): the module that rewrites a request by the first
// rule of the <urlrewritingnet> section that matches its application-relative url.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.Configuration;
using UrlRewritingNet.Configuration;
using UrlRewritingNet.Configuration.Provider;

namespace UrlRewritingNet.Web
{
    public class UrlRewriteModule : IHttpModule
    {
        private const string OriginalPathKey = "UrlRewritingNet.OriginalPath";
        private const string OriginalQueryKey = "UrlRewritingNet.OriginalQuery";

        private static readonly object _locker = new object();
        private static List<RewriteRule> _rules;
        private static bool _rewriteOnlyVirtualUrls;

        public void Init(HttpApplication application)
        {
            LoadRules();
            // After BeginRequest, so that Global's unit of work for pages still finds the instance by its path.
            application.PostAuthorizeRequest += OnPostAuthorizeRequest;
            application.PostMapRequestHandler += OnPostMapRequestHandler;
        }

        public void Dispose()
        {
        }

        private static void LoadRules()
        {
            lock (_locker)
            {
                if (_rules != null)
                    return;

                var section = (UrlRewriteSection)WebConfigurationManager.GetSection("urlrewritingnet");
                var providers = new Dictionary<string, UrlRewritingProvider>();
                foreach (ProviderSettings settings in section.Providers)
                {
                    var provider = (UrlRewritingProvider)Activator.CreateInstance(Type.GetType(settings.Type, true));
                    provider.Initialize(settings.Name, settings.Parameters);
                    providers[settings.Name] = provider;
                }

                var rules = new List<RewriteRule>();
                foreach (RewriteSettings settings in section.Rewrites)
                {
                    string name = settings.Provider.Length != 0 ? settings.Provider : section.DefaultProvider;
                    RewriteRule rule = providers[name].CreateRewriteRule();
                    rule.Initialize(settings);
                    rules.Add(rule);
                }

                _rewriteOnlyVirtualUrls = section.RewriteOnlyVirtualUrls;
                _rules = rules;
            }
        }

        private static void OnPostAuthorizeRequest(object sender, EventArgs e)
        {
            HttpContext context = ((HttpApplication)sender).Context;
            HttpRequest request = context.Request;
            if (_rewriteOnlyVirtualUrls && (File.Exists(request.PhysicalPath) || Directory.Exists(request.PhysicalPath)))
                return;

            string url = VirtualPathUtility.ToAppRelative(request.Path) + request.Url.Query;
            foreach (RewriteRule rule in _rules)
            {
                if (rule.IsRewrite(url))
                {
                    context.Items[OriginalPathKey] = request.Path;
                    context.Items[OriginalQueryKey] = request.Url.Query.TrimStart('?');
                    context.RewritePath(rule.RewriteUrl(url));
                    return;
                }
            }
        }

        /// <summary>
        /// The handler has been chosen by the rewritten url; the request gets its own url back, so the
        /// handler still sees the address it was called with (with its instance path). A static file
        /// (DefaultHttpHandler) keeps the rewritten url, by which it is found on disk.
        /// </summary>
        private static void OnPostMapRequestHandler(object sender, EventArgs e)
        {
            HttpContext context = ((HttpApplication)sender).Context;
            var path = context.Items[OriginalPathKey] as string;
            if (path != null && !(context.Handler is DefaultHttpHandler))
                context.RewritePath(path, string.Empty, (string)context.Items[OriginalQueryKey], false);
        }
    }
}
