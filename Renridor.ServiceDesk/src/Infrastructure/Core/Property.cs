using System.Reflection;

namespace Renridor.ServiceDesk.Infrastructure.Core
{
    /// <summary>
    /// A field of a resource representation that knows its own field name.
    /// </summary>
    public abstract class NamedProperty
    {
        public string Name { get; internal set; }

        /// <summary>
        /// Gives each Property field of the object the name of its field.
        /// </summary>
        public static void GiveNamesToPropertyFields(object target)
        {
            foreach (FieldInfo field in PropertyFields(target))
            {
                NamedProperty property = (NamedProperty)field.GetValue(target);
                if (property != null) property.Name = field.Name;
            }
        }

        /// <summary>
        /// Puts a named empty Property into each Property field that holds none (an object built
        /// without its constructor).
        /// </summary>
        public static void InitializePropertyFieldsToDummies(object target)
        {
            foreach (FieldInfo field in PropertyFields(target))
            {
                if (field.GetValue(target) == null)
                {
                    NamedProperty property = (NamedProperty)System.Activator.CreateInstance(field.FieldType);
                    property.Name = field.Name;
                    field.SetValue(target, property);
                }
            }
        }

        private static System.Collections.Generic.IEnumerable<FieldInfo> PropertyFields(object target)
        {
            foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (typeof(NamedProperty).IsAssignableFrom(field.FieldType)) yield return field;
            }
        }
    }

    /// <summary>
    /// One value of a resource representation; JSON writes it as the bare value.
    /// </summary>
    public class Property<T> : NamedProperty
    {
        public Property()
        {
        }

        public Property(T value)
        {
            Value = value;
        }

        public T Value { get; set; }

        public override string ToString()
        {
            return Value == null ? null : Value.ToString();
        }
    }
}
