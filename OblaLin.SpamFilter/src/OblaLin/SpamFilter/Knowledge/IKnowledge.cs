/*
 * Store of document counts and per-word spam/ham counts, with prior probabilities derived from
 * those counts and per-word lookup and replacement.
 */
namespace OblaLin.SpamFilter.Knowledge
{
	public interface IKnowledge
	{
		double ProbabilityOfSpam { get; }
		double ProbabilityOfHam { get; }
		double ProbabilityRatio { get; }
		long OccurencesHam { get; }
		long OccurencesSpam { get; }
		void IncreaseSpamCount();
		void IncreaseHamCount();
		WordInfo GetWordInfo(string word);
		void SetWordInfo(string word, WordInfo wordInfo);
	}
}
