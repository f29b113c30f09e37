/*
 * Turns a unit and a count into a TimeSpan. For example, Hour with 3 gives three hours.
 */
using TelnoVik.Talk.Common.Date;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class TymeSpanTypeExtensions
    {
        public static TimeSpan ToTimeSpan(this TimeSpanType tymeSpanType, int value)
        {
            // Values outside the three members, such as an integer cast to the enum, throw
            // ArgumentOutOfRangeException.
            return tymeSpanType switch
                {
                    TimeSpanType.Minute => TimeSpan.FromMinutes(value),
                    TimeSpanType.Hour => TimeSpan.FromHours(value),
                    TimeSpanType.Day => TimeSpan.FromDays(value),
                    _ => throw new ArgumentOutOfRangeException(nameof(tymeSpanType), tymeSpanType, null),
                };
        }
    }
}
