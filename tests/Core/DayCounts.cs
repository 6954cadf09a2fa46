using System;
using System.Threading;

namespace Tests.Core
{
    // The stand-in servers keep a role's counts of the day (runs, prayers, the free draw's wait)
    // for this machine's day and a guild's war sign-up for its week (from Monday), by the wall
    // clock, and start them again at midnight. A test that makes such counts and reads them back
    // must not run into a midnight: near one, it starts once the new day has begun.
    public static class DayCounts
    {
        // Longer than a test over one session runs.
        private static readonly TimeSpan s_TestLength = TimeSpan.FromMinutes(2);

        public static void StartClearOfMidnight()
        {
            DateTime now = DateTime.Now;
            TimeSpan left = now.Date.AddDays(1) - now;
            if (left < s_TestLength)
            {
                Thread.Sleep(left + TimeSpan.FromSeconds(1));
            }
        }
    }
}
