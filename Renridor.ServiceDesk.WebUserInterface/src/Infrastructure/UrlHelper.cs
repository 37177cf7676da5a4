using System.Text;
using Renridor.ServiceDesk.WebUserInterface.Instancing;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    public class UrlHelper
    {
        /// <summary>
        /// Appends the query string.
        /// </summary>
        /// <param name="url">The url.</param>
        /// <param name="queryParam">The query param.</param>
        /// <param name="value">The value.</param>
        /// <returns>The query appended string</returns>
        public static string AppendQueryString(string url, string queryParam, string value)
        {
            // Any '?' already in the url selects '&': "a?b=1" with ("c","2") gives "a?b=1&c=2",
            // and "a" gives "a?c=2". Name and value are appended as given, without encoding.
            if (!url.Contains("?"))           
                url += "?";
            else            
                url += "&";
            
            return url + queryParam + "=" + value;
        }

        /// <summary>
        /// Appends the query string.
        /// </summary>
        /// <param name="url">The url.</param>
        /// <param name="queryParam">The query param.</param>
        /// <param name="value">The value.</param>
        public static void AppendQueryString(StringBuilder url, string queryParam, string value)
        {
            // Same separator rule as the string overload; ToString copies the builder on every
            // call.
            if (!url.ToString().Contains("?"))
                url.Append("?");
            else
                url.Append("&");

            url.Append(queryParam);
            url.Append("=");
            url.Append(value);
        }

        /// <summary>
        /// Gets the URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        public static string GetUrl(string url)
        {            
            InstanceIdentificationProvider instanceIdentification = IoC.Container.Resolve<InstanceIdentificationProvider>();

            var baseUrl = instanceIdentification.FullUrl.TrimEnd('/');
            return baseUrl + "/" + url.TrimStart('/');
        }
    }
}
