/*
 * Rewrites a request URL when it matches the rule's regular expression. Initialize builds the
 * expression once from the settings, IsRewrite tests a URL against it, and RewriteUrl replaces the
 * match with the destination pattern.
 */
using System.Text.RegularExpressions;
using UrlRewritingNet.Configuration;
using UrlRewritingNet.Web;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    /// <summary>
    /// Rewrites an application-relative url ("~/path?query") that matches the rule's virtualUrl pattern
    /// into its destinationUrl, where $1.. are the pattern's groups.
    /// </summary>
    public class RegExRewriteRule2 : RewriteRule
    {
        private Regex _virtualUrl;
        private string _destinationUrl;

        public override void Initialize(RewriteSettings rewriteSettings)
        {
            // Compiled trades a slower Initialize for faster matching on every request.
            RegexOptions options = RegexOptions.Compiled;
            if (rewriteSettings.IgnoreCase)
                options |= RegexOptions.IgnoreCase;

            // Initialize must run before IsRewrite or RewriteUrl, since both use this field.
            _virtualUrl = new Regex(rewriteSettings.VirtualUrl, options);
            _destinationUrl = rewriteSettings.DestinationUrl;
        }

        public override bool IsRewrite(string requestUrl)
        {
            return _virtualUrl.IsMatch(requestUrl);
        }

        public override string RewriteUrl(string url)
        {
            // Only the first match is replaced and the rest of the URL is kept. For example,
            // pattern ^~/doc/(\d+) with destination ~/Doc.aspx?id=$1 turns ~/doc/12?x=1 into
            // ~/Doc.aspx?id=12?x=1.
            return _virtualUrl.Replace(url, _destinationUrl, 1);
        }
    }
}
