/*
 * Round-trips a knowledge store through a file and checks that the word counts survive loading.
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
			SerializableKnowledge serKnowledge = new SerializableKnowledge();
			serKnowledge.SetWordInfo("rijec", new WordInfo());
			serKnowledge.SetWordInfo("rijec2", new WordInfo());

			serKnowledge.GetWordInfo("rijec").IncreaseWordCountSpam();
			serKnowledge.GetWordInfo("rijec2").IncreaseWordCountHam();
			
			// Writes testFile in the current working directory, replacing any existing file.
			serKnowledge.StoreKnowledge("testFile");

			SerializableKnowledge testingKnowledge = SerializableKnowledge.LoadKnowledge("testFile");

			// rijec is 2 spam to 1 ham, so its ratio is 2; rijec2 has ham probability 2/3.
			Assert.AreEqual(serKnowledge.GetWordInfo("rijec").ProbabilityRatio,
			                testingKnowledge.GetWordInfo("rijec").ProbabilityRatio);
			
			Assert.AreEqual(serKnowledge.GetWordInfo("rijec2").ProbabilityOfHamWord,
			                testingKnowledge.GetWordInfo("rijec2").ProbabilityOfHamWord);
		}

	}
}
