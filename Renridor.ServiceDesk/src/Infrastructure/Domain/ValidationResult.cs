using System.Collections.Generic;

namespace Renridor.ServiceDesk.Infrastructure.Domain
{
    /// <summary>
    /// The constraint violations found by a validation; valid when there are none.
    /// </summary>
    public class ValidationResult
    {
        private readonly List<ConstraintViolation> _errors = new List<ConstraintViolation>();

        public IList<ConstraintViolation> Errors
        {
            get { return _errors; }
        }

        public bool IsValid
        {
            get { return _errors.Count == 0; }
        }
    }

    /// <summary>
    /// One broken rule, told by a label whose text may hold {0}, {1}... for the arguments.
    /// </summary>
    public class ConstraintViolation
    {
        public static readonly ConstraintViolation NotViolated = new ConstraintViolation(null);

        private readonly ILabel _label;
        private readonly object[] _arguments;

        public ConstraintViolation(ILabel label, params object[] arguments)
        {
            _label = label;
            _arguments = arguments;
        }

        public string ReadableRepresentation
        {
            get { return _label == null ? "" : _arguments.Length == 0 ? _label.ToString() : string.Format(_label.ToString(), _arguments); }
        }
    }
}
