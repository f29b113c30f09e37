/*
 * Two times count as equal when they are less than a second apart, e.g. 10:00:00.9 and 10:00:01.1.
 */
using System;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class DateTimeExtensions
    {
        public static bool EqualsBySecond(this DateTime dateTime, DateTime secondDate)
        {
            return Math.Abs((dateTime - secondDate).TotalMilliseconds) < 1000;
        }
    }
}
