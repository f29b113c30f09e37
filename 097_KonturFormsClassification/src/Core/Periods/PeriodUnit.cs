namespace Kontur.FormsClassification.Core.Periods
{
    /// <summary>
    /// Ordered from shortest to longest span, with implicit values 0 to 3.
    /// </summary>
    public enum PeriodUnit
    {
        Month,
        Quarter,
        HalfYear,
        Year
    }
}
