/*
 * Contract for splitting text into the words the classifier counts.
 */
namespace OblaLin.SpamFilter.Parser
{
	public interface IParser
	{
		string[] ExtractWords(string text);
	}
}
