// Stand-in for NVelocity (not served): the values a template reads by name.
using System.Collections;

namespace NVelocity
{
    public class VelocityContext
    {
        private readonly Hashtable _values;

        public VelocityContext(Hashtable values)
        {
            _values = values ?? new Hashtable();
        }

        internal Hashtable Values
        {
            get { return _values; }
        }
    }
}
