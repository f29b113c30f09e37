/*
 * Immutable triple of a gfv, a year and a period code, which PeriodConverter produces when it
 * lists the codes for a period.
 */
namespace Kontur.FormsClassification.Core.Periods
{
    public class ClassificationGfvYearCode
    {
        public ClassificationGfvYearCode(int gfv, int year, string periodCode)
        {
            Gfv = gfv;
            Year = year;
            PeriodCode = periodCode;
        }

        public int Gfv { get; }
        public int Year { get; }
        public string PeriodCode { get; }
    }
}
