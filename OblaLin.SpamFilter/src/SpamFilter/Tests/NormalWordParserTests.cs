/*
 * Checks that the default parser splits a punctuated sentence into its six words in order,
 * comparing the count first and then each position.
 */
using NUnit.Framework;
using OblaLin.SpamFilter.Parser;

namespace SpamFilter.Tests
{
	[TestFixture]
	public class NormalWordParserTests
	{
		[Test]
		public void ExtractWords()
		{
			var text = "Hello, this. is: a; parser test!";
			
			string[] words = {
				"Hello",
				"this",
				"is",
				"a",
				"parser",
				"test"
			};
			
			IParser parser = new NormalWordsParser();
			var extractedWords = parser.ExtractWords(text);
			Assert.AreEqual(words.Length, extractedWords.Length, "Duljine nizova nisu jednake!");
			for(int i=0; i<extractedWords.Length; i++) {
				Assert.AreEqual(words[i], extractedWords[i], "Elementi na mjestu " + i + " nisu jednaki!");
			}
		}
	}
}
