using System;
using System.Diagnostics;
using System.Threading;

namespace TordeVel
{
    /// <summary>
    /// Clock of high resolution: the system time at start plus the time a Stopwatch measured since.
    /// With Disabled set, it gives the system time.
    /// </summary>
    public static class HighResClock
    {
        private static readonly long s_StartUtcTicks = DateTime.UtcNow.Ticks;
        private static readonly Stopwatch s_Watch = Stopwatch.StartNew();

        public static bool Disabled { get; set; }

        /// <summary>True when the Stopwatch runs on a high-resolution counter.</summary>
        public static bool HighResolutionTime { get { return Stopwatch.IsHighResolution; } }

        /// <summary>How far the high-resolution clock is ahead of the system time.</summary>
        public static TimeSpan HighResolutionDiffTimespan
        {
            get { return new TimeSpan(HighResUtcTicks - DateTime.UtcNow.Ticks); }
        }

        private static long HighResUtcTicks
        {
            get { return s_StartUtcTicks + (long)(s_Watch.ElapsedTicks * ((double)TimeSpan.TicksPerSecond / Stopwatch.Frequency)); }
        }

        public static long UtcNowTicks { get { return Disabled ? DateTime.UtcNow.Ticks : HighResUtcTicks; } }

        public static DateTime UtcNow { get { return new DateTime(UtcNowTicks, DateTimeKind.Utc); } }

        public static DateTime Now { get { return UtcNow.ToLocalTime(); } }

        public static long NowTicks { get { return Now.Ticks; } }

        public static TimeSpan CalcTimeSpan(DateTime start, DateTime end) { return end - start; }

        public static TimeSpan CalcTimeSpan(long startTicks, long endTicks) { return new TimeSpan(endTicks - startTicks); }

        public static TimeSpan CalcTimeSpan(DateTime start) { return Now - start; }
        public static TimeSpan CalcTimeSpan(long startTicks) { return new TimeSpan(NowTicks - startTicks); }

        public static TimeSpan CalcUtcTimeSpan(DateTime startUtc) { return UtcNow - startUtc; }

        public static TimeSpan CalcUtcTimeSpan(long startUtcTicks) { return new TimeSpan(UtcNowTicks - startUtcTicks); }

        public static long MsToTicks(double ms) { return (long)(ms * TimeSpan.TicksPerMillisecond); }

        public static double TicksToMs(long ticks) { return (double)ticks / TimeSpan.TicksPerMillisecond; }

        /// <summary>Sleeps and gives the milliseconds that went by.</summary>
        public static double Sleep(int ms)
        {
            long start = UtcNowTicks;
            Thread.Sleep(ms);
            return TicksToMs(UtcNowTicks - start);
        }
    }
}
