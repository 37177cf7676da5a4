using System.Reflection;
using System.Web;

namespace Renridor.ServiceDesk.Infrastructure.Core
{
    /// <summary>
    /// Encodes user text for HTML; null stays null.
    /// </summary>
    public static class HtmlTagConverter
    {
        public static string HtmlEncode(string text)
        {
            return HttpUtility.HtmlEncode(text);
        }
    }

    public static class CoreExtensions
    {
        public static string HtmlEncode(this string text)
        {
            return HtmlTagConverter.HtmlEncode(text);
        }

        /// <summary>
        /// The first attribute of the given type, or null.
        /// </summary>
        public static T GetAttributeOrNull<T>(this ICustomAttributeProvider provider) where T : class
        {
            object[] attributes = provider.GetCustomAttributes(typeof(T), true);
            return attributes.Length == 0 ? null : (T)attributes[0];
        }
    }
}
