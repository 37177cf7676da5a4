/*
 * Per-word counts of how often a word appeared in spam and in ham training text, with
 * probabilities and a spam-to-ham ratio derived from them.
 */
using System;
using System.Runtime.Serialization;

namespace OblaLin.SpamFilter.Knowledge
{
	[Serializable]
	public class WordInfo : ISerializable
	{
		private long occurencesSpam;
		private long occurencesHam;
		
		/// <summary>
		/// Both counts start at 1, so a fresh word has ratio 1 and no ratio or probability divides
		/// by zero.
		/// </summary>
		public WordInfo()
		{
			occurencesHam = 1L;
			occurencesSpam = 1L;
		}
		
		public WordInfo(SerializationInfo info, StreamingContext context)
		{
			occurencesHam = info.GetInt64("OccurencesHam");
			occurencesSpam = info.GetInt64("OccurencesSpam");
		}

		public double ProbabilityOfSpamWord {
			get { return (double) occurencesSpam / (double)(occurencesSpam + occurencesHam); }
		}
		
		public double ProbabilityOfHamWord {
			get { return (double) occurencesHam / (double)(occurencesSpam + occurencesHam); }
		}
		
		/// <summary>
		/// After one spam increment the ratio is 2/1 = 2, and after one ham increment it is 1/2 =
		/// 0.5; the classifier adds its logarithm.
		/// </summary>
		public double ProbabilityRatio {
			get { return (double) occurencesSpam / (double) occurencesHam; }
		}

		public long OccurencesHam {
			get {
				return occurencesHam;
			}
			set {
				occurencesHam = value;
			}
		}
		
		public long OccurencesSpam {
			get {
				return occurencesSpam;
			}
			set {
				occurencesSpam = value;
			}
		}
		
		public void IncreaseWordCountSpam()
		{
			++occurencesSpam;
		}
		
		public void IncreaseWordCountHam()
		{
			++occurencesHam;
		}
		
		#region ISerializable implementation
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			info.AddValue("OccurencesSpam", occurencesSpam);
			info.AddValue("OccurencesHam", occurencesHam);
		}
		#endregion
	}
}
