/*
 * Checks that the default parser removes the punctuation separators and keeps the words in order
 * and in their original case.
 */
using System;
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
			String test = "Hello, this. is: a; parser test!";
			String[] words = { "Hello", "this", "is", "a", "parser", "test" };

			IParser normalParser = new NormalWordsParser();

			String[] extractedWords = normalParser.ExtractWords(test);

			// Length is checked first because the loop only walks the extracted array and would
			// miss words that are absent.
			Assert.AreEqual(words.Length, extractedWords.Length, "Duljine nizova nisu jednake!");

			for (int i=0; i<extractedWords.Length; i++) {
				Assert.AreEqual(words[i],extractedWords[i], "Elementi na mjestu "+i+" nisu jednaki!");
			}

		}
	}
}
