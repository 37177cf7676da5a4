/*
 * Turns text into words by splitting on a set of separator characters, either the default
 * punctuation set or one the caller passes in.
 */
using System;

namespace OblaLin.SpamFilter.Parser
{
    public class NormalWordsParser : IParser
    {
        private Char[] interpunction;

        public NormalWordsParser()
        {
            interpunction = new Char[] { ' ', ',', '.', ':', ';', '!', '?', '(', ')', '[', ']', '<', '>' };
        }

        public NormalWordsParser(Char[] interpunction)
        {
            this.interpunction = interpunction;
        }



        #region IParser Members

        public string[] ExtractWords(string text)
        {
            // RemoveEmptyEntries drops the empty pieces left between adjacent separators such as
            // ", ", so only words remain.
            return text.Split(interpunction, StringSplitOptions.RemoveEmptyEntries);
        }

        #endregion
    }
}
