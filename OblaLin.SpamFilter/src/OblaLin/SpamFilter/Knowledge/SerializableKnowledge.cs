/*
 * Knowledge store that holds document totals and a per-word count table, and saves them to or
 * loads them from a binary file. Totals are guarded by locking the instance, and the word table by
 * locking the dictionary. Custom serialization writes the two totals and the dictionary under
 * fixed names, which the deserialization constructor reads back. Loading passes every type in the
 * stream through a binder that admits only a narrow set of types.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using OblaLin.SpamFilter.Knowledge.Comparators;

namespace OblaLin.SpamFilter.Knowledge
{
	[Serializable]
	public class SerializableKnowledge : IKnowledge, ISerializable
	{
		long totalSpam;
		long totalHam;
		Dictionary<string, WordInfo> wordsInfo;
		
		public SerializableKnowledge()
		{
			// Document counts start at 1 rather than 0, so the prior ratio is always defined; a
			// fresh store gives ratio 1, whose logarithm 0 favors neither class.
			totalSpam = 1L;
			totalHam = 1L;
			wordsInfo = new Dictionary<string, WordInfo>(new StringEqualsCaseIgnore());
		}
		
		public SerializableKnowledge(IEqualityComparer<string> comparer)
		{
			totalSpam = 1L;
			totalHam = 1L;
			wordsInfo = new Dictionary<string, WordInfo>(comparer);
		}
		
		/// <summary>
		/// Rebuilds the store from the names written by GetObjectData; the dictionary comes back
		/// with the comparer it was serialized with.
		/// </summary>
		public SerializableKnowledge(SerializationInfo info, StreamingContext context)
		{
			totalSpam = info.GetInt64("TotalSpam");
			totalHam = info.GetInt64("TotalHam");
			wordsInfo = (Dictionary<string, WordInfo>) info.GetValue("WordsInfo", typeof(Dictionary<string, WordInfo>));
		}
		
		public double ProbabilityOfSpam {
			get { 
				double val;
				lock(this) {
					val = (double) totalSpam / (double)(totalSpam + totalHam);
				}
				return val;
			}
		}

		public double ProbabilityOfHam {
			get { 
				double val;
				lock(this) {
					val = (double) totalHam / (double)(totalSpam + totalHam);
				}
				return val;
			}
		}

		public double ProbabilityRatio {
			get { 
				double val;
				lock(this) {
					// Prior odds of spam to ham; with totals 2 and 1 this is 2, and its logarithm
					// starts the classifier's sum.
					val = (double) totalSpam / (double) totalHam;
				}
				return val;
			}
		}

		public long OccurencesHam {
			get {
				lock(this)
				{
					return totalHam;
				}
			}
			set {
				lock(this) {
					totalHam = value;
				}
			}
		}

		public long OccurencesSpam {
			get {
				lock(this)
				{
					return totalSpam;
				}
			}
			set {
				lock(this) {
					totalSpam = value;
				}
			}
		}

		public void IncreaseSpamCount()
		{
			lock(this)
			{
				++totalSpam;
			}
		}

		public void IncreaseHamCount()
		{
			lock(this)
			{
				++totalHam;
			}
		}

		/// <summary>
		/// Returns null for an unknown word, and also for a null word, whose lookup throws and is
		/// caught. The returned object is the stored one, so changing it changes the store.
		/// </summary>
		public WordInfo GetWordInfo(string word)
		{
			lock(wordsInfo)
			{
				try {
					WordInfo wordInfo;
					wordsInfo.TryGetValue(word, out wordInfo);
					return wordInfo;
				} catch(Exception)  {
					return null;
				}
			}
		}

		public void SetWordInfo(string word, WordInfo wordInfo)
		{
			lock(wordsInfo)
			{
				// Removing first turns Add into a replace, so storing a word that already exists
				// does not throw.
				if(wordsInfo.ContainsKey(word)) {
					wordsInfo.Remove(word);
				}
				wordsInfo.Add(word, wordInfo);
			}
		}
		
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			lock(this) {
				info.AddValue("TotalSpam", totalSpam);
				info.AddValue("TotalHam", totalHam);
				info.AddValue("WordsInfo", wordsInfo, typeof(Dictionary<string, WordInfo>));
			}
		}
		
		public void StoreKnowledge(string filePath)
		{
			// FileMode.Create truncates an existing file, so storing replaces the file's earlier
			// contents.
			System.IO.Stream stream = System.IO.File.Open(filePath, System.IO.FileMode.Create);
			BinaryFormatter serializer = new BinaryFormatter();
			lock(this) {
				serializer.Serialize(stream, this);
			}
			stream.Close();
		}
		
		public static SerializableKnowledge LoadKnowledge(string filePath)
		{
			System.IO.Stream stream = System.IO.File.Open(filePath, System.IO.FileMode.Open);
			BinaryFormatter serializer = new BinaryFormatter();
			serializer.Binder = new KnowledgeBinder();
			var result = (SerializableKnowledge) serializer.Deserialize(stream);
			stream.Close();
			return result;
		}
		
		sealed class KnowledgeBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				var type = Type.GetType(typeName + ", " + assemblyName, false);
				if(type == null || !IsAllowed(type)) {
					throw new SerializationException("Type is not allowed in knowledge file: " + typeName);
				}
				return type;
			}
			
			/// <summary>
			/// Checks recursively: arrays by their element type, and generics only as Dictionary or
			/// KeyValuePair whose every type argument passes. Anything else outside primitives,
			/// string and this assembly's types is refused.
			/// </summary>
			static bool IsAllowed(Type type)
			{
				if(type.IsArray) return IsAllowed(type.GetElementType());
				if(type.IsPrimitive || type == typeof(string)) return true;
				if(type.Assembly == typeof(SerializableKnowledge).Assembly) return true;
				if(type.IsGenericType) {
					var definition = type.GetGenericTypeDefinition();
					if(definition != typeof(Dictionary<,>) && definition != typeof(KeyValuePair<,>)) return false;
					foreach(var argument in type.GetGenericArguments()) {
						if(!IsAllowed(argument)) return false;
					}
					return true;
				}
				return false;
			}
		}
	}
}
