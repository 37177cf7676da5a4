/*
 * Compares dictionary keys without regard to letter case, so differently cased spellings of a word
 * share one count.
 */
using System;
using System.Collections.Generic;

namespace OblaLin.SpamFilter.Knowledge.Comparators
{
    /// <summary>
    /// Must be serializable because BinaryFormatter stores a dictionary together with its comparer.
    /// </summary>
    [Serializable]
    class StringEqualsCaseIgnore : IEqualityComparer<string>
    {

        #region IEqualityComparer<string> Members

        public bool Equals(string x, string y)
        {
            return String.Compare(x, y, true) == 0;
        }

        public int GetHashCode(string obj)
        {
            return obj.ToLowerInvariant().GetHashCode();
        }

        #endregion
    }
}
