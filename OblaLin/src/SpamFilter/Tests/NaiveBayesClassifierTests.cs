/*
 * Checks the classifier's decisions on tiny training sets; SetUp gives each test a fresh,
 * untrained classifier.
 */
using NUnit.Framework;

namespace SpamFilter.Tests
{
	[TestFixture]
	public class NaiveBayesClassifierTests {
		
		private OblaLin.SpamFilter.ISpamFilter spamFilter;

		[SetUp]
		public void InitSpamFilter()
		{
			spamFilter = new OblaLin.SpamFilter.NaiveBayesClassifier();
		}

		[Test]
		public void NoPriorKnowledgeTest() {
			Assert.IsFalse(spamFilter.IsTextSpam("This could be or not be spam!"));
		}

		[Test]
		public void SpamPrejudiceTest() {
			spamFilter.Learn("Buy some viagra, it will aid your sex life!", true);
			Assert.IsTrue(spamFilter.IsTextSpam("Viagra spam mail!"));
			// Passes because one spam makes the prior 2/1, log 2 > 0, and every word here is
			// unseen.
			Assert.IsTrue(spamFilter.IsTextSpam("legitimate mail"));
		}

		[Test]
		public void FilterTest() {
			spamFilter.Learn(
			    "Buy some viagra, it will aid your sex life! It will cure your penis problems.",
			    true);
			spamFilter.Learn(
				"Buy Renridor AntiSpam, it will cure you of spam email!",
				false);

			// Totals are 2 and 2, so the prior is neutral; viagra 2/1, it 3/2, you 1/2 and your
			// 3/1 multiply to 4.5 > 1.
			Assert.IsTrue(spamFilter.IsTextSpam("Buy viagra! It helps you and your partner."));
			Assert.IsFalse(spamFilter.IsTextSpam("Buy Renridor AntiSpam, buy Renridor Spellchecker, not viagra."));
		}
	}
}
