using System;

namespace Kontur.FormsClassification.FormatsProperties
{
    public interface IDescriptionPeriodHelper
    {
        string GetPeriodDescription(int gfv, int year, string period);
        string GetPeriodDescription(int gfv, DateTime date);
        string GetPeriodDescription(int gfv, string period);
        string GetPeriodDescription(int gfv, string periodBegin, string periodEnd);
        /// <summary>
        /// The only overload without a gfv; year and period are passed as strings.
        /// </summary>
        string GetPeriodDescriptionByStimeCode(string year, string period, bool isCumulative = false);
    }
}
