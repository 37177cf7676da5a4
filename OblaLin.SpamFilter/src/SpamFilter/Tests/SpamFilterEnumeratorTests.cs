using NUnit.Framework;
using SpamFilter.Filter;

namespace SpamFilter.Tests
{
	[TestFixture]
	public class SpamFilterEnumeratorTests
	{
		[Test]
		public void BestFilterIsSharedAndListedTest()
		{
			// What one caller teaches the best filter, the next caller's filter knows.
			SpamFilterEnumerator.GetBestSpamFilter().Learn("Cheap pills, buy pills now!", true);
			Assert.IsTrue(SpamFilterEnumerator.GetBestSpamFilter().IsTextSpam("pills"));
			Assert.Contains(SpamFilterEnumerator.GetBestSpamFilter(), SpamFilterEnumerator.GetAllSpamFilters());
		}
	}
}
