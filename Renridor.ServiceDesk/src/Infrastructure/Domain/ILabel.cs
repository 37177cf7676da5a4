namespace Renridor.ServiceDesk.Infrastructure.Domain
{
    /// <summary>
    /// A text shown to the user; ToString gives it in the current language.
    /// </summary>
    public interface ILabel
    {
    }

    /// <summary>
    /// A label whose text is shown as it is, never translated.
    /// </summary>
    public class LiteralLabel : ILabel
    {
        private readonly string _text;

        public LiteralLabel(string text)
        {
            _text = text;
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
