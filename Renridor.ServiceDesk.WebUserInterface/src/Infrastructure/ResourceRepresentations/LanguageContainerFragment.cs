/*
 * Resource fragment that carries one named language container and its labels. It is built either
 * from ready-made label fragments or from a LanguageContainerInfo rendered for a given language.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    using System.Linq;
    using HelpDesk;
    using Renridor.ServiceDesk.Infrastructure.Core;
    using ResourceDefinitions;

	public class LanguageContainerFragment : ResourceRepresentationFragment<LanguageContainerFragment>
	{
		public LanguageContainerFragment()
		{
		}

		public LanguageContainerFragment(string name, LanguageLabelFragment[] languageLabelFragments)
		{
			this.ContainerName.Value = name;
			this.Labels.Value = languageLabelFragments;
		}

		public LanguageContainerFragment(
            LanguageContainerInfo languageContainerInfo,
			Language language)
		{
			this.ContainerName.Value = languageContainerInfo.Name;
			// Each label info becomes a LanguageLabelFragment for the same language, in the order
			// LabelInfos yields them.
			this.Labels.Value = languageContainerInfo.LabelInfos.Select(
				labelInfo => new LanguageLabelFragment(labelInfo, language)).ToArray(); 
		}

#pragma warning disable 0649
		public readonly Property<string> ContainerName = new Property<string>();
		public readonly Property<LanguageLabelFragment[]> Labels = new Property<LanguageLabelFragment[]>();
#pragma warning restore 0649
	}

}
