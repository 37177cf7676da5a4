/*
 * Reads a resource embedded in an assembly as text, throwing FileNotFoundException when no
 * resource has that name.
 */
using System.IO;
using System.Reflection;

namespace Renridor.ServiceDesk.Infrastructure.Resources
{
    public static class EmbeddedResourceLoader
    {
        /// <summary>
        /// Returns the text of a resource embedded in the given assembly.
        /// </summary>
        public static string LoadFile(string resourceName, Assembly assembly)
        {
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    throw new FileNotFoundException("Embedded resource not found.", resourceName);
                }

                // StreamReader decodes as UTF-8 unless a byte order mark names another encoding.
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
