/*
 * Checks that each increment moves a word's probabilities and ratio in the expected direction,
 * starting from counts of 1 and 1.
 */
using NUnit.Framework;
using OblaLin.SpamFilter.Knowledge;

namespace SpamFilter.Tests
{
	[TestFixture]
	public class WordInfoTests
	{
		[Test]
		public void TestHamIncreaseProbability()
		{
			var wi = new WordInfo();
			var spamProbBefore = wi.ProbabilityOfHamWord;
			// Ham probability goes from 1/2 to 2/3.
			wi.IncreaseWordCountHam();
			var spamProbAfter = wi.ProbabilityOfHamWord;
			Assert.Greater(spamProbAfter, spamProbBefore);
		}
		
		[Test]
		public void TestSpamIncreaseProbability()
		{
			var wi = new WordInfo();
			var spamProbBefore = wi.ProbabilityOfSpamWord;
			// Spam probability goes from 1/2 to 2/3.
			wi.IncreaseWordCountSpam();
			var spamProbAfter = wi.ProbabilityOfSpamWord;
			Assert.Greater(spamProbAfter, spamProbBefore);
		}
		
		[Test]
		public void TestProbabilityRatioIncrease()
		{
			var wi = new WordInfo();
			var ratioBefore = wi.ProbabilityRatio;
			// The ratio goes 1, then 2, then 3 as the spam count rises.
			wi.IncreaseWordCountSpam();
			var ratioMid = wi.ProbabilityRatio;
			Assert.Greater(ratioMid, ratioBefore);
			ratioBefore = ratioMid;
			wi.IncreaseWordCountSpam();
			var ratioAfter = wi.ProbabilityRatio;
			Assert.Greater(ratioAfter, ratioBefore);
		}
		
		[Test]
		public void TestProbabilityRatioDecrease()
		{
			var wi = new WordInfo();
			var ratioBefore = wi.ProbabilityRatio;
			// The ratio goes 1, then 0.5, then about 0.33 as the ham count rises.
			wi.IncreaseWordCountHam();
			var ratioMid = wi.ProbabilityRatio;
			Assert.Less(ratioMid, ratioBefore);
			ratioBefore = ratioMid;
			wi.IncreaseWordCountHam();
			var ratioAfter = wi.ProbabilityRatio;
			Assert.Less(ratioAfter, ratioBefore);
		}
	}
}
