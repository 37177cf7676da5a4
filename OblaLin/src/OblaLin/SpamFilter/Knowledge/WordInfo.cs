using System;
using System.Runtime.Serialization;

namespace OblaLin.SpamFilter.Knowledge
{
    /// <summary>
    /// Per-word occurrence counts, each starting at one so ratios stay finite and nonzero.
    /// </summary>
    [Serializable]
    public class WordInfo : ISerializable
    {
        private long occurencesSpam;
        private long occurencesHam;

        public WordInfo()
        {
            occurencesHam = 1;
            occurencesSpam = 1;
        }

        public WordInfo(SerializationInfo info, StreamingContext context)
        {
            occurencesHam = info.GetInt64("OccurencesHam");
            occurencesSpam = info.GetInt64("OccurencesSpam");
        }

        /// <summary>
        /// With the starting 1/1 counts this is 0.5; after two spam counts it is 3/4.
        /// </summary>
        public double ProbabilityOfSpamWord
        {
            get {
                return ((double)occurencesSpam) / (occurencesSpam + occurencesHam);
            }
        }

        public double ProbabilityOfHamWord
        {
            get {
                return ((double)occurencesHam) / (occurencesSpam + occurencesHam);
            }
        }

        /// <summary>
        /// p(w|S)/p(w|H) Measures the strength of this particular words effect on the overall probability.
        /// If the probability ratio is 1, the word is neutral; as the ratio gets higher or lower, its influence increases.
        /// </summary>
        public double ProbabilityRatio
        {
            get {
                // Ham count is at least one, so this never divides by zero; 3 spam and 1 ham gives
                // 3.
                return ((double)occurencesSpam) / (occurencesHam);
            }
        }

        public void IncreaseWordCountSpam()
        {
            occurencesSpam++;
        }

        public void IncreaseWordCountHam()
        {
            occurencesHam++;
        }

        #region ISerializable Members

        /// <summary>
        /// Key names must match those read by the deserialization constructor.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("OccurencesSpam", occurencesSpam);
            info.AddValue("OccurencesHam", occurencesHam);
        }

        #endregion
    }
}
