/*
 * Stores what the classifier has learned: message totals per class and a word-to-WordInfo
 * dictionary, and writes or reads all of it as one BinaryFormatter file. New counters start at 1
 * and only grow, so the probability and ratio properties never divide by zero, and an untrained
 * store has prior odds of 1. GetObjectData and the deserialization constructor share three key
 * names. LoadKnowledge installs a binder that rejects types outside a fixed set as they are read
 * from the stream.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using OblaLin.SpamFilter.Knowledge.Comparators;

namespace OblaLin.SpamFilter.Knowledge
{
    [Serializable]
    public class SerializableKnowledge : IKnowledge, ISerializable
    {

        private long totalSpam;
        private long totalHam;

        private Dictionary<string, WordInfo> wordsInfo;

        #region IKnowledge Members

        public SerializableKnowledge()
        {
            totalSpam = 1;


            totalHam = 1;

            // Keys ignore case, so Buy and buy share one WordInfo.
            wordsInfo = new Dictionary<string,WordInfo>(new StringEqualsCaseIgnore());

        }

        /// <summary>
        /// Lets the caller choose how words match; counters still start at 1.
        /// </summary>
        public SerializableKnowledge(IEqualityComparer<string> comparer)
        {
            totalSpam = 1;
            totalHam = 1;
            wordsInfo = new Dictionary<string, WordInfo>(comparer);
        }

        /// <summary>
        /// Used by BinaryFormatter on load; key names must match GetObjectData, and the dictionary
        /// comes back with the comparer it was saved with.
        /// </summary>
        public SerializableKnowledge(SerializationInfo info, StreamingContext context)
        {
            totalSpam = info.GetInt64("TotalSpam");
            
            totalHam = info.GetInt64("TotalHam");
            wordsInfo = (Dictionary<string,WordInfo>)info.GetValue("WordsInfo",typeof(Dictionary<string,WordInfo>));
        }

        public double ProbabilityOfSpam
        {
            get {
                // Example: one spam and no ham learned gives 2 / (2 + 1) = 0.667.
                return ((double)totalSpam) / (totalSpam + totalHam);
            }
        }

        public double ProbabilityOfHam
        {
            get {
                return ((double)totalHam) / (totalSpam + totalHam);
            }
        }

        public double ProbabilityRatio
        {
            get {
                // Prior odds for the classifier: 1 untrained, 2 after one spam message.
                return ((double)totalSpam) / (totalHam);
            }
        }

        public void IncreaseSpamCount()
        {
            totalSpam++;
        }

        public void IncreaseHamCount()
        {
            totalHam++;
        }

        public WordInfo GetWordInfo(string word)
        {
            // Unseen words are inserted with both counts at 1 (ratio 1), so the result is never
            // null and increments made on it stay in the store.
            if (!wordsInfo.ContainsKey(word)) {
                wordsInfo.Add(word, new WordInfo());
            }

            WordInfo wordInfo;
            wordsInfo.TryGetValue(word, out wordInfo);
            return wordInfo;
        }

        public void SetWordInfo(string word, WordInfo wordInfo)
        {
            // Dictionary.Add throws ArgumentException if the word is already present, including
            // entries that GetWordInfo created.
            wordsInfo.Add(word, wordInfo);
        }

        #endregion

        #region ISerializable Members

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("TotalSpam", totalSpam);
            info.AddValue("TotalHam", totalHam);
            info.AddValue("WordsInfo", wordsInfo, typeof(Dictionary<string, WordInfo>));
        }

        #endregion

        #region ISerializable Methods

        public void StoreKnowledge(string filePath)
        {
            // FileMode.Create replaces any existing file.
            Stream stream = File.Open(filePath, FileMode.Create);

            BinaryFormatter bf = new BinaryFormatter();

            bf.Serialize(stream, this);

            stream.Close();
        }

        public static SerializableKnowledge LoadKnowledge(string filePath)
        {
            Stream stream = File.Open(filePath, FileMode.Open);

            BinaryFormatter bf = new BinaryFormatter();
            // Every type named in the stream passes through the binder, so an unlisted one stops
            // loading with SerializationException.
            bf.Binder = new KnowledgeBinder();

            SerializableKnowledge sf = (SerializableKnowledge)bf.Deserialize(stream);

            stream.Close();
            return sf;
        }
        #endregion

        /// <summary>
        /// Restricts deserialization to the types that make up stored knowledge.
        /// </summary>
        private sealed class KnowledgeBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // A name that can't be resolved yields null and is rejected the same way.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsAllowed(type)) {
                    throw new SerializationException("Type is not allowed in stored knowledge: " + typeName);
                }
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                return type == typeof(SerializableKnowledge)
                    || type == typeof(WordInfo)
                    || type == typeof(Dictionary<string, WordInfo>)
                    || type == typeof(KeyValuePair<string, WordInfo>)
                    || type == typeof(KeyValuePair<string, WordInfo>[])
                    || type == typeof(StringEqualsCaseIgnore)
                    || typeof(IEqualityComparer<string>).IsAssignableFrom(type);
            }
        }
    }
}
