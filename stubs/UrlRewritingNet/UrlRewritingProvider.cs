// Stand-in for UrlRewritingNet.UrlRewrite (not served): a provider of <providers>, making the rules of <rewrites>.
using System.Configuration.Provider;
using UrlRewritingNet.Web;

namespace UrlRewritingNet.Configuration.Provider
{
    public abstract class UrlRewritingProvider : ProviderBase
    {
        public abstract RewriteRule CreateRewriteRule();
    }
}
