/*
 * Checks the classifier's decisions on an empty store and after small training sets, using a new
 * instance for each test.
 */
using NUnit.Framework;
using OblaLin.SpamFilter;

namespace SpamFilter.Tests
{
	[TestFixture]
	public class NaiveBayesClassifierTests
	{
		ISpamFilter spamFilter;
		
		[SetUp]
		public void InitSpamFilter()
		{
			spamFilter = new NaiveBayesClassifier();
		}
		
		[Test]
		public void NoPriorKnowledgeTest()
		{
			Assert.IsFalse(spamFilter.IsTextSpam("This could be or not be spam!"));
		}
		
		[Test]
		public void SpamPrejudiceTest()
		{
			spamFilter.Learn("Buy some viagra, it will aid your sex life!", true);
			Assert.IsTrue(spamFilter.IsTextSpam("Viagra spam mail!"));
			// After one spam document the prior odds are 2/1, so text with no learned words still
			// comes out as spam.
			Assert.IsTrue(spamFilter.IsTextSpam("legitimate mail"));
		}
		
		[Test]
		public void FilterTest()
		{
			spamFilter.Learn("Buy some viagra, it will aid your sex life! It will cure your penis problems.", true);
			spamFilter.Learn("Buy Renridor AntiSpam, it will cure you of spam email!", false);
			// Word matching ignores case, so capitalized words in later texts match words learned
			// in lowercase.
			Assert.IsTrue(spamFilter.IsTextSpam("Buy viagra! It helps you and your partner."));
			Assert.IsFalse(spamFilter.IsTextSpam("Buy Renridor AntiSpam, buy Renridor Spellchecker, not viagra."));
		}
	}
}
