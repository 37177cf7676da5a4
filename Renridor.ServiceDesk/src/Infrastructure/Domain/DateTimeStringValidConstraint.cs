using System;

namespace Renridor.ServiceDesk.Infrastructure.Domain
{
    /// <summary>
    /// A date given as text must be empty or parse as a date and time.
    /// </summary>
    public class DateTimeStringValidConstraint
    {
        private readonly Func<string> _value;
        private readonly ConstraintViolation _violation;

        public DateTimeStringValidConstraint(Func<string> value, ConstraintViolation violation)
        {
            _value = value;
            _violation = violation;
        }

        public ConstraintViolation GetViolation()
        {
            string text = _value();
            DateTime parsed;
            return string.IsNullOrEmpty(text) || DateTime.TryParse(text, out parsed) ? ConstraintViolation.NotViolated : _violation;
        }
    }

    /// <summary>
    /// The signed-in user's details, as the web application gives them.
    /// </summary>
    public interface IAuthenticatedUserInfo
    {
    }

    /// <summary>
    /// The help desk's settings, as the web application gives them.
    /// </summary>
    public interface IOptionsInfo
    {
    }
}
