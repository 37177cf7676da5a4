// Stand-in for UrlRewritingNet.UrlRewrite (not served): the rule a provider creates for each <add> of <rewrites>.
using UrlRewritingNet.Configuration;

namespace UrlRewritingNet.Web
{
    public abstract class RewriteRule
    {
        public abstract void Initialize(RewriteSettings rewriteSettings);

        /// <summary>
        /// True when the application-relative url ("~/path?query") is one this rule rewrites.
        /// </summary>
        public abstract bool IsRewrite(string requestUrl);

        public abstract string RewriteUrl(string url);
    }
}
