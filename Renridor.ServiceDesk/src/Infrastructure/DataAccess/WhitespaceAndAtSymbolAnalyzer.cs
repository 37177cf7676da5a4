using System.IO;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Util;
using Lucene.Net.Util;

namespace Renridor.ServiceDesk.Infrastructure.DataAccess
{
    /// <summary>
    /// Splits text into words at white space and at the '@' symbol, so the parts of an e-mail
    /// address are found as words.
    /// </summary>
    public class WhitespaceAndAtSymbolAnalyzer : Analyzer
    {
        protected override TokenStreamComponents CreateComponents(string fieldName, TextReader reader)
        {
            return new TokenStreamComponents(new WhitespaceAndAtSymbolTokenizer(reader));
        }

        sealed class WhitespaceAndAtSymbolTokenizer : CharTokenizer
        {
            public WhitespaceAndAtSymbolTokenizer(TextReader reader)
                : base(LuceneVersion.LUCENE_48, reader)
            {
            }

            protected override bool IsTokenChar(int c)
            {
                return !char.IsWhiteSpace((char)c) && c != '@';
            }
        }
    }
}
