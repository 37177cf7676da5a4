// Stand-in for NVelocity (not served): Commons.Collections.ExtendedProperties, the engine settings.
using System.Collections;

namespace Commons.Collections
{
    public class ExtendedProperties
    {
        private readonly Hashtable _properties = new Hashtable();

        public void AddProperty(string key, object value)
        {
            _properties[key] = value;
        }

        internal object GetProperty(string key)
        {
            return _properties[key];
        }
    }
}
