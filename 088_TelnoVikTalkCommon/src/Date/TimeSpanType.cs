/*
 * Units of time that are paired with a count to build a TimeSpan.
 */
namespace TelnoVik.Talk.Common.Date
{
    public enum TimeSpanType
    {
        Minute,
        Hour,
        Day,
    }
}
