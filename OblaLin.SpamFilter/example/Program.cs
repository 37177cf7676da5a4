using System;
using System.IO;
using OblaLin.SpamFilter;
using OblaLin.SpamFilter.Knowledge;
using SpamFilter.Filter;

namespace OblaLin.SpamFilterExample
{
    /// <summary>
    /// Teaches the best spam filter the spam and the legitimate texts of two files (one text a line),
    /// judges the texts given after the knowledge file's path, saves the knowledge there, loads it back
    /// into a new filter that judges them again, and lists the filters.
    /// Arguments: spam file, legitimate file, knowledge file, texts to judge.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            ISpamFilter filter = SpamFilterEnumerator.GetBestSpamFilter();
            foreach (string text in File.ReadAllLines(args[0])) filter.Learn(text, true);
            foreach (string text in File.ReadAllLines(args[1])) filter.Learn(text, false);

            ((SerializableKnowledge)filter.Knowledge).StoreKnowledge(args[2]);
            ISpamFilter loaded = new NaiveBayesClassifier { Knowledge = SerializableKnowledge.LoadKnowledge(args[2]) };
            for (int i = 3; i < args.Length; i++)
                Console.WriteLine("\"{0}\": spam {1}, after loading {2}: spam {3}", args[i], filter.IsTextSpam(args[i]), args[2], loaded.IsTextSpam(args[i]));

            foreach (ISpamFilter each in SpamFilterEnumerator.GetAllSpamFilters())
                Console.WriteLine("filter: {0}", each.GetType().FullName);
        }
    }
}
