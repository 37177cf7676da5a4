/*
 * Holds the learned counts: message totals per class, which give prior probabilities and their
 * ratio, plus per-word statistics read and stored by word.
 */
using System;

namespace OblaLin.SpamFilter.Knowledge
{
    public interface IKnowledge
    {
        double ProbabilityOfSpam
        {
            get;
        }

        double ProbabilityOfHam
        {
            get;
        }

        double ProbabilityRatio
        {
            get;
        }

        void IncreaseSpamCount();
        void IncreaseHamCount();
        WordInfo GetWordInfo(String word);
        void SetWordInfo(String word, WordInfo wordInfo);
    }
}
