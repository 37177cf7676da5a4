/*
 * Checks that each increment moves WordInfo's probabilities and ratio in the expected direction,
 * starting from the 1/1 counts a new WordInfo holds.
 */
using NUnit.Framework;
using OblaLin.SpamFilter.Knowledge;

namespace SpamFilter.Tests
{
	[TestFixture]
	public class WordInfoTests
	{
		[Test]
		public void TestHamIncreaseProbability() {
			WordInfo wordInfo = new WordInfo();
			// Starts at 1 / (1 + 1) = 0.5; one ham occurrence raises it to 2/3.
			double probabilityRatioOld = wordInfo.ProbabilityOfHamWord;

			wordInfo.IncreaseWordCountHam();
			double probabilityRatioNew = wordInfo.ProbabilityOfHamWord;

			Assert.Greater(probabilityRatioNew, probabilityRatioOld);
		}

		[Test]
		public void TestSpamIncreaseProbability() {
			WordInfo wordInfo = new WordInfo();
			// Same for spam: 0.5 rises to 2/3.
			double probabilityRatioOld = wordInfo.ProbabilityOfSpamWord;

			wordInfo.IncreaseWordCountSpam();
			double probabilityRatioNew = wordInfo.ProbabilityOfSpamWord;

			Assert.Greater(probabilityRatioNew, probabilityRatioOld);
		}
	

        [Test]
        public void TestProbabilityRatioIncrease()
        {
            WordInfo wordInfo = new WordInfo();
            // Ratio goes 1/1 = 1, then 2/1, then 3/1, so each spam increment must raise it.
            double probabilityRatioOld = wordInfo.ProbabilityRatio;

            wordInfo.IncreaseWordCountSpam();
            double probabilityRatioNew = wordInfo.ProbabilityRatio;

            Assert.Greater(probabilityRatioNew, probabilityRatioOld);
            // The second step checks that the rise continues past the first increment from the 1/1
            // start.
            probabilityRatioOld = probabilityRatioNew;
            wordInfo.IncreaseWordCountSpam();
            probabilityRatioNew = wordInfo.ProbabilityRatio;

            Assert.Greater(probabilityRatioNew, probabilityRatioOld);
        }

        [Test]
        public void TestProbabilityRatioDecrease()
        {
            WordInfo wordInfo = new WordInfo();
            // Ratio falls from 1 to 1/2, then to 1/3, as ham occurrences grow.
            double probabilityRatioOld = wordInfo.ProbabilityRatio;

            wordInfo.IncreaseWordCountHam();
            double probabilityRatioNew = wordInfo.ProbabilityRatio;

            Assert.Less(probabilityRatioNew, probabilityRatioOld);
            probabilityRatioOld = probabilityRatioNew;
            wordInfo.IncreaseWordCountHam();
            probabilityRatioNew = wordInfo.ProbabilityRatio;

            Assert.Less(probabilityRatioNew, probabilityRatioOld);
        }
	}
}
