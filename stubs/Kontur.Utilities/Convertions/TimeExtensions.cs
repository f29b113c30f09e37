// Stand-in for Kontur.Utilities (not served by any registry): number-to-TimeSpan conversions (10.Hours(), 1.Minutes()).
using System;

namespace Kontur.Utilities.Convertions.Time
{
    public static class TimeExtensions
    {
        public static TimeSpan Seconds(this int value) => TimeSpan.FromSeconds(value);
        public static TimeSpan Minutes(this int value) => TimeSpan.FromMinutes(value);
        public static TimeSpan Hours(this int value) => TimeSpan.FromHours(value);
    }
}
