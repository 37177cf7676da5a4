// Stand-in for NVelocity (not served): the engine loads templates from the embedded resources of the
// assembly named by "assembly.resource.loader.assembly".
using System.IO;
using System.Reflection;
using Commons.Collections;
using NVelocity.Runtime;

namespace NVelocity.App
{
    public class VelocityEngine
    {
        private ExtendedProperties _properties = new ExtendedProperties();

        public void Init(ExtendedProperties properties)
        {
            _properties = properties;
        }

        public Template GetTemplate(string name)
        {
            // Only this key is read; other loader settings such as resource.loader are ignored, so
            // every template comes from this one assembly.
            string assemblyName = (string)_properties.GetProperty("assembly.resource.loader.assembly");
            if (assemblyName == null)
                throw new RuntimeException("No assembly is set to load template '" + name + "' from.");

            using (Stream stream = Assembly.Load(assemblyName).GetManifestResourceStream(name))
            {
                if (stream == null)
                    throw new RuntimeException("Unable to find resource '" + name + "' in assembly " + assemblyName + ".");
                using (StreamReader reader = new StreamReader(stream))
                {
                    return new Template(reader.ReadToEnd());
                }
            }
        }
    }
}
