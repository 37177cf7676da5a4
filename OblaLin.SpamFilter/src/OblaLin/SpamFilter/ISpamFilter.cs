/*
 * Contract for a trainable text classifier whose knowledge store and word parser can be swapped.
 */
using OblaLin.SpamFilter.Knowledge;
using OblaLin.SpamFilter.Parser;

namespace OblaLin.SpamFilter
{
	public interface ISpamFilter
	{
		bool IsTextSpam(string text);
		IKnowledge Knowledge { get; set; }
		IParser Parser { get; set; }
		void Learn(string text, bool spam);
	}
}
