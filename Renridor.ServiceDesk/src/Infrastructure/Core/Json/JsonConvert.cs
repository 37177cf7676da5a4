/*
 * Wraps Newtonsoft.Json with one shared settings object. PropertyConverter writes each Property<T>
 * as its Value. On reading, it fills the Property that the target field already holds, which the
 * Reuse creation handling passes in as the existing value.
 */
using System;
using Newtonsoft.Json;

namespace Renridor.ServiceDesk.Infrastructure.Core.Json
{
    /// <summary>
    /// JSON of the resource representations: a Property is written as its bare value and read
    /// back into the Property the (readonly) field already holds.
    /// </summary>
    public static class JsonConvert
    {
        /// <summary>
        /// Reuse makes the serializer hand a member's current object to ReadJson instead of null,
        /// so a Property keeps its Name through deserialising.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            Converters = { new PropertyConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Reuse
        };

        public static string SerializeObject(object value)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(value, Settings);
        }

        public static object DeserializeObject(string value, Type type)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject(value, type, Settings);
        }

        private class PropertyConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                // Only closed types of Property<> match; a non-generic subclass of a Property type
                // is not converted.
                return objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(Property<>);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // A Property<int> holding 5 is written as 5, not as an object with Name and Value.
                serializer.Serialize(writer, value.GetType().GetProperty("Value").GetValue(value, null));
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // When the member held no Property, a new one is made, and its Name stays unset.
                object property = existingValue ?? Activator.CreateInstance(objectType);
                System.Reflection.PropertyInfo valueProperty = objectType.GetProperty("Value");
                valueProperty.SetValue(property, serializer.Deserialize(reader, valueProperty.PropertyType), null);
                return property;
            }
        }
    }
}
