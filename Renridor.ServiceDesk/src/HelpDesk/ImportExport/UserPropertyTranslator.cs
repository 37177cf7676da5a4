using System;
using System.Collections.Generic;
using System.Reflection;

namespace Renridor.ServiceDesk.HelpDesk.ImportExport
{
    /// <summary>
    /// Sets a user's fields from the fields of an imported record. The translation holds one
    /// "HelpDeskField=SourceField" pair a line (or separated by ';'); the help-desk fields are
    /// Username, Password and the text fields of the user's details (FirstName, Email...).
    /// </summary>
    public class UserPropertyTranslator
    {
        private readonly List<KeyValuePair<string, string>> _pairs = new List<KeyValuePair<string, string>>();

        public UserPropertyTranslator(string translation)
        {
            foreach (string line in (translation ?? string.Empty).Split(new[] { '\r', '\n', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = line.IndexOf('=');
                if (equals > 0)
                    _pairs.Add(new KeyValuePair<string, string>(line.Substring(0, equals).Trim(), line.Substring(equals + 1).Trim()));
            }
        }

        /// <summary>
        /// Gives the user the value of each source field the record has (sourceValue gives null
        /// for a field it lacks).
        /// </summary>
        public void Translate(User user, Func<string, string> sourceValue)
        {
            foreach (KeyValuePair<string, string> pair in _pairs)
            {
                string value = sourceValue(pair.Value);
                if (value == null) continue;
                if (string.Equals(pair.Key, "Username", StringComparison.OrdinalIgnoreCase))
                {
                    user.Username = value;
                }
                else if (string.Equals(pair.Key, "Password", StringComparison.OrdinalIgnoreCase))
                {
                    user.Password = new Password(value);
                }
                else
                {
                    PropertyInfo property = typeof(UserData).GetProperty(pair.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (property == null || property.PropertyType != typeof(string))
                        throw new ArgumentException("Unknown user field in the translation: " + pair.Key);
                    property.SetValue(user.Data, value, null);
                }
            }
        }
    }
}
