// Stand-in for Vostok.Commons.Time (not served by any registry): number-to-TimeSpan helpers (30.Seconds(), 1.Minutes()).
// Part 064 compiles its own internal copy of this class and so does not reference this project (the two would clash).
using System;

namespace Vostok.Commons.Time
{
    public static class TimeSpanConversions
    {
        public static TimeSpan Milliseconds(this int value) => TimeSpan.FromMilliseconds(value);
        public static TimeSpan Milliseconds(this long value) => TimeSpan.FromMilliseconds(value);
        public static TimeSpan Milliseconds(this double value) => TimeSpan.FromMilliseconds(value);

        public static TimeSpan Seconds(this int value) => TimeSpan.FromSeconds(value);
        public static TimeSpan Seconds(this long value) => TimeSpan.FromSeconds(value);
        public static TimeSpan Seconds(this double value) => TimeSpan.FromSeconds(value);

        public static TimeSpan Minutes(this int value) => TimeSpan.FromMinutes(value);
        public static TimeSpan Minutes(this long value) => TimeSpan.FromMinutes(value);
        public static TimeSpan Minutes(this double value) => TimeSpan.FromMinutes(value);

        public static TimeSpan Hours(this int value) => TimeSpan.FromHours(value);
        public static TimeSpan Hours(this long value) => TimeSpan.FromHours(value);
        public static TimeSpan Hours(this double value) => TimeSpan.FromHours(value);

        public static TimeSpan Days(this int value) => TimeSpan.FromDays(value);
        public static TimeSpan Days(this long value) => TimeSpan.FromDays(value);
        public static TimeSpan Days(this double value) => TimeSpan.FromDays(value);
    }
}
