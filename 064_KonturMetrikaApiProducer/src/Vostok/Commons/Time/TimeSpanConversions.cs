/*
 * Extension methods that read a number as a TimeSpan in a chosen unit, e.g. 5.Seconds() or
 * 250.Milliseconds(). Ticks and Microseconds build the span from raw ticks, and the other units
 * call the matching TimeSpan.From method. Overloads for ushort, int, long and double let callers
 * skip casts.
 */
using System;

namespace Vostok.Commons.Time
{
    internal static class TimeSpanConversions
    {
        /// <summary>
        /// A tick is 100 nanoseconds, so ten ticks make one microsecond; 3 microseconds give 30
        /// ticks.
        /// </summary>
        private const long TicksPerMicrosecond = 10;

        public static TimeSpan Ticks(this int value) => TimeSpan.FromTicks(value);

        public static TimeSpan Ticks(this long value) => TimeSpan.FromTicks(value);

        public static TimeSpan Microseconds(this ushort value) => TimeSpan.FromTicks(value * TicksPerMicrosecond);

        /// <summary>
        /// The long constant promotes the int to long, so 300000000 microseconds give 3000000000
        /// ticks without int overflow.
        /// </summary>
        public static TimeSpan Microseconds(this int value) => TimeSpan.FromTicks(value * TicksPerMicrosecond);

        public static TimeSpan Microseconds(this long value) => TimeSpan.FromTicks(value * TicksPerMicrosecond);

        /// <summary>
        /// The integer overloads convert implicitly to the double that TimeSpan.FromMilliseconds
        /// takes.
        /// </summary>
        public static TimeSpan Milliseconds(this ushort value) => TimeSpan.FromMilliseconds(value);

        public static TimeSpan Milliseconds(this int value) => TimeSpan.FromMilliseconds(value);

        public static TimeSpan Milliseconds(this long value) => TimeSpan.FromMilliseconds(value);

        /// <summary>
        /// Fractions are accepted, e.g. 1.5 gives one and a half milliseconds.
        /// </summary>
        public static TimeSpan Milliseconds(this double value) => TimeSpan.FromMilliseconds(value);

        public static TimeSpan Seconds(this ushort value) => TimeSpan.FromSeconds(value);

        public static TimeSpan Seconds(this int value) => TimeSpan.FromSeconds(value);

        public static TimeSpan Seconds(this long value) => TimeSpan.FromSeconds(value);

        public static TimeSpan Seconds(this double value) => TimeSpan.FromSeconds(value);

        public static TimeSpan Minutes(this ushort value) => TimeSpan.FromMinutes(value);

        public static TimeSpan Minutes(this int value) => TimeSpan.FromMinutes(value);

        public static TimeSpan Minutes(this long value) => TimeSpan.FromMinutes(value);

        public static TimeSpan Minutes(this double value) => TimeSpan.FromMinutes(value);

        public static TimeSpan Hours(this ushort value) => TimeSpan.FromHours(value);

        public static TimeSpan Hours(this int value) => TimeSpan.FromHours(value);

        public static TimeSpan Hours(this long value) => TimeSpan.FromHours(value);

        public static TimeSpan Hours(this double value) => TimeSpan.FromHours(value);

        public static TimeSpan Days(this ushort value) => TimeSpan.FromDays(value);

        public static TimeSpan Days(this int value) => TimeSpan.FromDays(value);

        public static TimeSpan Days(this long value) => TimeSpan.FromDays(value);

        public static TimeSpan Days(this double value) => TimeSpan.FromDays(value);
    }
}
