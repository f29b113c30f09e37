namespace TelnoVik.LIT.DOM
{
    /// <summary>
    /// Gives the typed value of a statistics activity; isSameRow tells a further value of the row last read.
    /// </summary>
    public interface StatisticsActivityTypeResolver
    {
        string GetTypedValue(ActivityStatistics activityStatistics, bool isSameRow);
    }
}
