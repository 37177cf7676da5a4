using System;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.Infrastructure.Localization
{
    /// <summary>
    /// A label known by its GUID: it shows the current language's translation of that GUID, else
    /// its English default text.
    /// </summary>
    public class UniqueLabel : ILabel
    {
        /// <summary>
        /// Gives the current language's text for a label GUID, or null; set where languages are
        /// loaded. Without it every label shows its default text.
        /// </summary>
        public static Func<Guid, string> Translation { get; set; }

        private readonly string _defaultValue;
        private Guid _guid;

        public UniqueLabel(string defaultValue)
        {
            _defaultValue = defaultValue;
        }

        public UniqueLabel WithGuid(string guid)
        {
            _guid = new Guid(guid);
            return this;
        }

        public Guid Guid
        {
            get { return _guid; }
        }

        public string DefaultValue
        {
            get { return _defaultValue; }
        }

        public override string ToString()
        {
            Func<Guid, string> translation = Translation;
            string text = translation == null || _guid == Guid.Empty ? null : translation(_guid);
            return text ?? _defaultValue;
        }
    }
}
