/*
 * Plugs RegExRewriteRule2 into UrlRewritingNet, returning a new rule from each CreateRewriteRule
 * call while a static lock is held.
 */
using UrlRewritingNet.Configuration.Provider;
using UrlRewritingNet.Web;


namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    public class RegExUrlRewritingProvider2 : UrlRewritingProvider
    {
        static object _locker = new object();

        public override RewriteRule CreateRewriteRule()
        {
            lock (_locker)
            {
                return new RegExRewriteRule2();
            }
        }
    }
}
