/*
 * Splits text on a fixed set of punctuation, space and line-break characters, dropping the empty
 * pieces that adjacent separators produce.
 */
using System;

namespace OblaLin.SpamFilter.Parser
{
	public class NormalWordsParser : IParser
	{
		char[] interpunction;
		
		public NormalWordsParser()
		{
			interpunction = new char[] {' ', ',', '.', ':', ';', '!', '?', '(', ')', '[', ']', '<', '>', '\n', '\r'};
		}
		
		public NormalWordsParser(char[] interpunction)
		{
			this.interpunction = interpunction;
		}
		
		public string[] ExtractWords(string text)
		{
			return text.Split(interpunction, StringSplitOptions.RemoveEmptyEntries);
		}
	}
}
