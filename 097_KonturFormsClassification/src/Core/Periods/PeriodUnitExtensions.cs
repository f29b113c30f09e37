/*
 * Converts a PeriodUnit into its number of periods per year, its matching PeriodsEnum value and
 * its length in months. Any other unit value throws ArgumentOutOfRangeException.
 */
using System;
using Kontur.FormsClassification.FormatsProperties;

namespace Kontur.FormsClassification.Core.Periods
{
    internal static class PeriodUnitExtensions
    {
        /// <summary>
        /// This count also caps valid period numbers in SimplePeriod and gives the last number when
        /// GetPrevious wraps to the previous year.
        /// </summary>
        public static int QuantityPerYear(this PeriodUnit unit)
        {
            switch (unit)
            {
                case PeriodUnit.Month:
                    return 12;
                case PeriodUnit.Quarter:
                    return 4;
                case PeriodUnit.HalfYear:
                    return 2;
                case PeriodUnit.Year:
                    return 1;
                default:
                    throw new ArgumentOutOfRangeException(nameof(unit), unit, null);
            }
        }

        public static PeriodsEnum ToPeriodsEnum(this PeriodUnit unit)
        {
            switch (unit)
            {
                case PeriodUnit.Month:
                    return PeriodsEnum.Month;
                case PeriodUnit.Quarter:
                    return PeriodsEnum.Quarter;
                case PeriodUnit.HalfYear:
                    return PeriodsEnum.Halfyear;
                case PeriodUnit.Year:
                    return PeriodsEnum.Year;
                default:
                    throw new ArgumentOutOfRangeException(nameof(unit), unit, null);
            }
        }

        /// <summary>
        /// Derived from the count per year: Month gives 12 / 12 = 1, Quarter 12 / 4 = 3, HalfYear 6
        /// and Year 12.
        /// </summary>
        public static int DurationInMonths(this PeriodUnit unit)
        {
            return 12 / unit.QuantityPerYear();
        }
    }
}
