/*
 * Equality comparer that treats two strings as equal when they differ only in letter case; the
 * word dictionary uses it as its key comparer.
 */
using System;
using System.Collections.Generic;

namespace OblaLin.SpamFilter.Knowledge.Comparators
{
	[Serializable]
	public class StringEqualsCaseIgnore : IEqualityComparer<string>
	{
		public StringEqualsCaseIgnore ()
		{
		}

		#region IEqualityComparer[System.String] implementation
		public bool Equals (string x, string y)
		{
			return string.Compare(x, y, true) == 0;
		}

		public int GetHashCode (string obj)
		{
			return obj.ToLowerInvariant().GetHashCode();
		}
		#endregion
	}
}
