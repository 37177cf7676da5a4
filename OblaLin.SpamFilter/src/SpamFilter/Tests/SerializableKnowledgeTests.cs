/*
 * Round-trips a store through a file named testFile in the working directory and compares word
 * probabilities before and after.
 */
using NUnit.Framework;
using OblaLin.SpamFilter.Knowledge;

namespace SpamFilter.Tests
{
	[TestFixture]
	public class SerializableKnowledgeTests
	{
		[Test]
		public void DeserializeSerialized()
		{
			var knowledge = new SerializableKnowledge();
			knowledge.SetWordInfo("rijec", new WordInfo());
			knowledge.SetWordInfo("rijec2", new WordInfo());
			
			// GetWordInfo returns the stored object, so these increments change the store: ratio
			// 2/1 = 2, and ham probability 2/3.
			knowledge.GetWordInfo("rijec").IncreaseWordCountSpam();
			knowledge.GetWordInfo("rijec2").IncreaseWordCountHam();
			knowledge.StoreKnowledge("testFile");
			var deserializedKnowledge = SerializableKnowledge.LoadKnowledge("testFile");
			Assert.AreEqual(knowledge.GetWordInfo("rijec").ProbabilityRatio, deserializedKnowledge.GetWordInfo("rijec").ProbabilityRatio);
			Assert.AreEqual(knowledge.GetWordInfo("rijec2").ProbabilityOfHamWord, deserializedKnowledge.GetWordInfo("rijec2").ProbabilityOfHamWord);
		}
	}
}
