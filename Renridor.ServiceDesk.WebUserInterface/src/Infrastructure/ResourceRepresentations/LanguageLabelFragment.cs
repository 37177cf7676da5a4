/*
 * Holds a language label's name, its unique label GUID as text and its translated text, either
 * given directly or looked up from a language.
 */
using System;

using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.HelpDesk;


namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class LanguageLabelFragment : ResourceRepresentationFragment<LanguageLabelFragment>
    {
        #region properties
        public readonly Property<string> LabelName = new Property<string>();
        public readonly Property<string> Guid = new Property<string>();
        public readonly Property<string> Text = new Property<string>();
        #endregion properties
        #region constructors
        public LanguageLabelFragment() {}

        public LanguageLabelFragment(string name, string guid, string text)
        {
            LabelName.Value = name;
            Guid.Value = guid;
            Text.Value = text;
        }

        /// <summary>
        /// The text is looked up by the label's GUID string only for a language whose ID is not 0.
        /// When there is no lookup, or the lookup returns null, Text becomes an empty string, so
        /// Text.Value is never null after this constructor.
        /// </summary>
        public LanguageLabelFragment(LanguageLabelInfo languageLabelInfo, Language language)
        {
            LabelName.Value = languageLabelInfo.Name;
            
            Guid.Value = languageLabelInfo.UniqueLabel.Guid.ToString();
            if (language.ID != 0)
            {
                Text.Value = language.Load(languageLabelInfo.UniqueLabel.Guid.ToString());
            }
            if (Text.Value == null)
            {
                Text.Value = string.Empty;
            }
        }
        #endregion constructors
    }
}
