/*
 * True when the two spans differ by less than one second either way; for example, 10.2 s and 10.9
 * s compare equal.
 */
using System;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class TimeSpanExtensions
    {
        public static bool EqualsBySecond(this TimeSpan dateTime, TimeSpan secondDate)
        {
            return Math.Abs((dateTime - secondDate).TotalMilliseconds) < 1_000F;
        }
    }
}
