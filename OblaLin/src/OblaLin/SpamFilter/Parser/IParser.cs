/*
 * Splits raw text into the words that classifiers count.
 */
using System;

namespace OblaLin.SpamFilter.Parser
{
    public interface IParser
    {
        string[] ExtractWords(String text);
    }
}
