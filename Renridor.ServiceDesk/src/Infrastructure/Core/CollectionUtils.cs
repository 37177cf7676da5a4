using System;
using System.Collections.Generic;

namespace Renridor.ServiceDesk.Infrastructure.Core
{
    public static class CollectionUtils
    {
        /// <summary>
        /// The item with the smallest key, the first of several equal ones; default when there is none.
        /// </summary>
        public static T ExtractMin<T>(IEnumerable<T> items, Func<T, int> key)
        {
            T min = default(T);
            int minKey = 0;
            bool found = false;
            foreach (T item in items)
            {
                int itemKey = key(item);
                if (!found || itemKey < minKey)
                {
                    min = item;
                    minKey = itemKey;
                    found = true;
                }
            }
            return min;
        }
    }

    /// <summary>
    /// One random generator for the whole application.
    /// </summary>
    public static class RandGen
    {
        private static readonly Random _random = new Random();

        public static int Next(int minValue, int maxValue)
        {
            lock (_random)
            {
                return _random.Next(minValue, maxValue);
            }
        }
    }

    public static class ExecutionPolicy
    {
        /// <summary>
        /// Refuses code meant only for tests when it runs in the web application.
        /// </summary>
        public static void AssertNotRunningInProductionEnvironment()
        {
            if (System.Web.Hosting.HostingEnvironment.IsHosted)
                throw new InvalidOperationException("This code must not run in the production environment.");
        }
    }
}
