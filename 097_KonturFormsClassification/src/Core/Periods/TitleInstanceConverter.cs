/*
 * Converts between TitleInstance period data and SimplePeriod. Unsupported period kinds and
 * out-of-range numbers give null instead of an exception.
 */
using System;
using Kontur.FormsClassification.FormatsProperties;

namespace Kontur.FormsClassification.Core.Periods
{
    public static class TitleInstanceConverter
    {
        public static SimplePeriod TryConvertToSimplePeriod(TitleInstance titleInstance)
        {
            return TryConvertToSimplePeriod(titleInstance.Period, titleInstance.PeriodNumber, titleInstance.Year);
        }

        public static TitleInstance ConvertToTitleInstance(SimplePeriod simplePeriod)
        {
            // Yearly periods are written with number 0, even though SimplePeriod stores 1 for
            // them; modifiers are left empty and the remaining fields get zero or default values.
            var periodNumber = simplePeriod.PeriodUnit == PeriodUnit.Year ? 0 : simplePeriod.PeriodNumber;
            return new TitleInstance(
                simplePeriod.PeriodUnit.ToPeriodsEnum(),
                PeriodModifiersEnum.NullPeriodModifier,
                FormModifiersEnum.NullFormModifier,
                periodNumber,
                simplePeriod.Year,
                0,
                default(DateTime));
        }

        internal static SimplePeriod TryConvertToSimplePeriod(PeriodsEnum period, int periodNumber, int year)
        {
            try
            {
                switch (period)
                {
                    case PeriodsEnum.Month:
                        return new SimplePeriod(PeriodUnit.Month, periodNumber, year);
                    case PeriodsEnum.Quarter:
                        return new SimplePeriod(PeriodUnit.Quarter, periodNumber, year);
                    case PeriodsEnum.Halfyear:
                        return new SimplePeriod(PeriodUnit.HalfYear, periodNumber, year);
                    case PeriodsEnum.Year:
                        // The number is ignored for yearly periods, so 0 from
                        // ConvertToTitleInstance, or any other value, maps to number 1.
                        return new SimplePeriod(PeriodUnit.Year, 1, year);
                    default:
                        return null;
                }
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}
