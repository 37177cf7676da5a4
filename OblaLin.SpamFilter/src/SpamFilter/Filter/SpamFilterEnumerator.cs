/*
 * Holds one shared classifier instance, so all callers of these methods train and query the same
 * knowledge.
 */
using OblaLin.SpamFilter;

namespace SpamFilter.Filter
{
	public class SpamFilterEnumerator
	{
		static readonly ISpamFilter[] spamFilters = {
			new NaiveBayesClassifier()
		};
		
		public static ISpamFilter GetBestSpamFilter()
		{
			return spamFilters[0];
		}

		public static ISpamFilter[] GetAllSpamFilters()
		{
			return spamFilters;
		}
	}
}
