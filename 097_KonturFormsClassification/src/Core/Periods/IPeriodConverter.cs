/*
 * Contract for translating between a form's period codes and SimplePeriod values. It covers
 * finding the codes and descriptors that match a period, turning a period into a date range, and
 * listing the codes of the current or previous period, with interdoc versions that filter by
 * period modifiers.
 */
using System.Collections.Generic;

namespace Kontur.FormsClassification.Core.Periods
{
    public interface IPeriodConverter
    {
        IEnumerable<CodeWithDescriptor> GetCodesWithDescriptor(int gfv, SimplePeriod simplePeriod);
        DatePeriod GetDatePeriod(int gfv, SimplePeriod simplePeriod);
        SimplePeriod TryConvertToSimplePeriod(int gfv, int year, string periodCode);
        IEnumerable<ClassificationGfvYearCode> GetPreviousCodes(int gfv, SimplePeriod simplePeriod);
        /// <summary>
        /// GetCodes and GetCodesForInterdoc take gf and cover all its variants; the other methods
        /// take gfv.
        /// </summary>
        IEnumerable<ClassificationGfvYearCode> GetCodes(int gf, SimplePeriod simplePeriod);
        IEnumerable<ClassificationGfvYearCode> GetCodesForInterdoc(int gf, SimplePeriod simplePeriod);
        IEnumerable<ClassificationGfvYearCode> GetPreviousCodes(int gfv, int year, string periodCode);
        IEnumerable<ClassificationGfvYearCode> GetPreviousCodesForInterdoc(int gfv, int year, string periodCode);
        IEnumerable<ClassificationGfvYearCode> GetPreviousCodesForInterdoc(int gfv, SimplePeriod simplePeriod);
    }
}
