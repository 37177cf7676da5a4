/*
 * Naive Bayes spam classifier: the parser splits text into words, and the log of the prior odds
 * plus the log of each known word's spam-to-ham ratio decides the class. Learning updates the same
 * knowledge that classification reads.
 */
using System;
using OblaLin.SpamFilter.Knowledge;
using OblaLin.SpamFilter.Parser;

namespace OblaLin.SpamFilter
{
	public class NaiveBayesClassifier : ISpamFilter
	{
		IParser parser;
		IKnowledge knowledge;
		
		public NaiveBayesClassifier()
		{
			knowledge = new SerializableKnowledge();
			parser = new NormalWordsParser();
		}
		
		public bool IsTextSpam(string text)
		{
			var words = parser.ExtractWords(text);
			var natlogratio = LnProbabilityRatio(words);
			// A sum of exactly 0, as with an empty store, counts as ham.
			return (natlogratio > 0) ? true : false;
		}
		
		protected double LnProbabilityRatio(string[] words)
		{
			var natlogratio = Math.Log(knowledge.ProbabilityRatio);
			foreach(string word in words)
			{
				var wordInfo = knowledge.GetWordInfo(word);
				if(wordInfo != null)
				{
					natlogratio += Math.Log(wordInfo.ProbabilityRatio);
				}
			}
			return natlogratio;
		}
		
		public IKnowledge Knowledge {
			get { return knowledge; }
			set { knowledge = value; }
		}

		public IParser Parser {
			get { return parser; }
			set { parser = value; }
		}

		public void Learn(string text, bool spam)
		{
			var words = parser.ExtractWords(text);
			if(spam) knowledge.IncreaseSpamCount(); else knowledge.IncreaseHamCount();
			// Training repeats over the same words until the text is classified as labeled; with
			// no words, the body runs once and the loop stops.
			do {
				foreach(string word in words)
				{
					var wordInfo = knowledge.GetWordInfo(word);
					if(wordInfo == null) {
						wordInfo = new WordInfo();
					}
					if(spam) {
						wordInfo.IncreaseWordCountSpam();
					} else {
						wordInfo.IncreaseWordCountHam();
					}
					knowledge.SetWordInfo(word, wordInfo);
				}
			} while(words.Length > 0 && (spam ? LnProbabilityRatio(words) <= 0 : LnProbabilityRatio(words) > 0));
		}
	}
}
