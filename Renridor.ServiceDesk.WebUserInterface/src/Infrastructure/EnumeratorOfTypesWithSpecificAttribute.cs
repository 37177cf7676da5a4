/*
 * Enumerates the types in the executing assembly that carry attribute T. The scan runs once per
 * closed generic type, in the static constructor, and its result is cached in a static list. Every
 * instance and every enumeration walks that same list, so types from other assemblies never
 * appear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Renridor.ServiceDesk.Infrastructure.Core;
using System.Reflection;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    public class EnumeratorOfTypesWithSpecificAttribute<T>:IEnumerable<Type> where T : Attribute
    {
        private static List<Type> _typesWithAttribute;

        static EnumeratorOfTypesWithSpecificAttribute()
        {
            _typesWithAttribute = new List<Type>();
            Assembly assembly = Assembly.GetExecutingAssembly();

            foreach (Type type in assembly.GetTypes())
            {
                // A null result means the type lacks T, and only types with a non-null result are
                // kept.
                T attribute = type.GetAttributeOrNull<T>();
                if (attribute != null)
                    _typesWithAttribute.Add(type);
            }
        }

        #region IEnumerable<Type> Members

        public IEnumerator<Type> GetEnumerator()
        {
            return _typesWithAttribute.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _typesWithAttribute.GetEnumerator();
        }

        #endregion
    }
}
