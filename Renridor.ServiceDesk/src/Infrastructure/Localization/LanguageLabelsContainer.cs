using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.Infrastructure.Localization
{
    /// <summary>
    /// Base of the classes that hold labels as public static fields.
    /// </summary>
    public class LanguageLabelsContainer
    {
        /// <summary>
        /// The JSON text of each container, by help-desk instance and container type name, until the
        /// labels change.
        /// </summary>
        public static readonly ConcurrentDictionary<string, string> SSLabelsItems = new ConcurrentDictionary<string, string>();

        protected static UniqueLabel Label(string defaultValue)
        {
            return new UniqueLabel(defaultValue);
        }

        /// <summary>
        /// The container's labels as a JSON object of field name and current text.
        /// </summary>
        public static string GetJsonText(Type container)
        {
            return SSLabelsItems.GetOrAdd(AttributeIoCContainer.InstanceKey() + "|" + container.FullName, key =>
            {
                Dictionary<string, string> labels = new Dictionary<string, string>();
                foreach (FieldInfo field in container.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    object label = field.GetValue(null);
                    if (label != null) labels[field.Name] = label.ToString();
                }
                return JsonConvert.SerializeObject(labels);
            });
        }
    }
}
