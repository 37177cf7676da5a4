/*
 * Gives the machine's current time, local and universal, behind two interfaces, so code that reads
 * the clock through them can be given FakeDateTimeProvider in tests.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.Infrastructure.Environment
{
    public interface IDateTimeProvider
    {
        DateTime CurrentTime { get; }
    }

    public interface IUniversalDateTimeProvider
    {
        DateTime CurrentUtcTime { get; }
    }

    /// <summary>
    /// The clock of the machine.
    /// </summary>
    [Component(Scope = ObjectScope.Singleton)]
    public class DateTimeProvider : IDateTimeProvider, IUniversalDateTimeProvider
    {
        public DateTime CurrentTime
        {
            // DateTime.Now gives local time with Kind Local; CurrentUtcTime below gives
            // DateTime.UtcNow with Kind Utc.
            get { return DateTime.Now; }
        }

        public DateTime CurrentUtcTime
        {
            get { return DateTime.UtcNow; }
        }
    }
}
