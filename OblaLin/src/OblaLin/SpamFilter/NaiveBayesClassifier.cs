/*
 * Classifies text with naive Bayes in log space: the log of the prior spam/ham odds plus the log
 * of each parsed word's spam/ham ratio; a positive sum means spam. Learn raises the class total
 * and, for each word occurrence, the matching word count. Both methods work through the parser and
 * knowledge fields, which the properties can replace.
 */
using System;
using OblaLin.SpamFilter.Parser;
using OblaLin.SpamFilter.Knowledge;

namespace OblaLin.SpamFilter
{
    public class NaiveBayesClassifier : ISpamFilter
    {
        /// <summary>
        /// Reference to the parser
        /// </summary>
        private IParser parser;
        /// <summary>
        /// Knowledge which is formed with text learning.
        /// </summary>
        private IKnowledge knowledge;

        public NaiveBayesClassifier()
        {
            knowledge = new SerializableKnowledge();
            parser = new NormalWordsParser();
        }

        #region ISpamFilter Members

        public bool IsTextSpam(string text)
        {
            String[] words = parser.ExtractWords(text);

            // Untrained odds are 1 and log 1 = 0, so only the words decide.
            double spamProbability = Math.Log(knowledge.ProbabilityRatio);
            for (int i = 0; i < words.Length; i++) {
                // Repeated words count once per occurrence.
                // Words never learned carry no evidence and are skipped.
                if (knowledge.GetWordInfo(words[i]) != null) {
                    // Unseen words come back from SerializableKnowledge with ratio 1 and add log 1
                    // = 0; summing logs is the same as comparing the product of ratios with 1.
                    spamProbability += Math.Log(knowledge.GetWordInfo(words[i]).ProbabilityRatio);
                }
            }

            // A sum of exactly 0, as for any text before training, counts as ham.
            return spamProbability > 0 ? true : false;
        }

        public IKnowledge Knowledge
        {
            get
            {
                return knowledge;
            }
            set
            {
                knowledge = value;
            }
        }

        public IParser Parser
        {
            get
            {
                return parser;
            }
            set
            {
                parser = value;
            }
        }

        public void Learn(string text, bool spam)
        {
            string[] words = parser.ExtractWords(text);

            if (spam) {
                knowledge.IncreaseSpamCount();
            }
            else {
                knowledge.IncreaseHamCount();
            }
            // A word repeated within one text is counted once for each repeat.
            for (int i = 0; i < words.Length; i++) {
                if (spam) {
                    knowledge.GetWordInfo(words[i]).IncreaseWordCountSpam();
                }
                else {
                    knowledge.GetWordInfo(words[i]).IncreaseWordCountHam();
                }
            }
        }
        #endregion
    }
}
