using System;
using Renridor.ServiceDesk.Infrastructure.Environment;

namespace Renridor.ServiceDesk.Infrastructure.Testing
{
    /// <summary>
    /// A clock the test sets; local and universal time are the same.
    /// </summary>
    public class FakeDateTimeProvider : IDateTimeProvider, IUniversalDateTimeProvider
    {
        public FakeDateTimeProvider()
            : this(DateTime.Now)
        {
        }

        public FakeDateTimeProvider(DateTime currentTime)
        {
            CurrentTime = currentTime;
        }

        public DateTime CurrentTime { get; set; }

        public DateTime CurrentUtcTime
        {
            get { return CurrentTime; }
        }
    }
}
