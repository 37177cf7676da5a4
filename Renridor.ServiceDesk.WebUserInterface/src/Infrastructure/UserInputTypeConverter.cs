/*
 * Converts form text to an IConvertible type; null or empty gives the type's default, and
 * unparsable text throws from Convert.ChangeType.
 */
using System;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    public class UserInputTypeConverter
    {
        public static TType ToValue<TType>(string value) where TType : IConvertible
        {
            if (String.IsNullOrEmpty(value))
                return default(TType);
            else
                return (TType)Convert.ChangeType(value, typeof(TType));
        }
    }
}
