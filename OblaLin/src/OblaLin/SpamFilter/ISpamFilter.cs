/*
 * Contract for a trainable spam classifier: Learn takes labelled text, IsTextSpam judges new text,
 * both through a replaceable parser and knowledge store.
 */
using System;
using OblaLin.SpamFilter.Knowledge;
using OblaLin.SpamFilter.Parser;

namespace OblaLin.SpamFilter
{
    public interface ISpamFilter
    {
        bool IsTextSpam(String text);
        void Learn(String text, bool spam);

        IKnowledge Knowledge
        {
            get;
            set;
        }

        IParser Parser
        {
            get;
            set;
        }
    }
}
