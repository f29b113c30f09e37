/*
 * Describes which kinds of reporting period a form has. It stores flag enums for periods, period
 * modifiers and form modifiers, plus optional lists of month and quarter numbers. The Is*
 * properties test whether a single flag is fully set, and the static helpers turn the flags and
 * month numbers into strings.
 */
using System;
using System.Collections.Generic;

namespace Kontur.FormsClassification.FormatsProperties
{
    public struct TitleDescription
    {
        public PeriodsEnum Period;
        public PeriodModifiersEnum PeriodModifiers;
        public FormModifiersEnum FormModifiers;
        public List<int> MonthsRestrictions;
        public List<int> QuarterRestrictions;

        public bool IsYearly => (Period & PeriodsEnum.Year) == PeriodsEnum.Year;
        public bool IsQuarterly => (Period & PeriodsEnum.Quarter) == PeriodsEnum.Quarter;
        public bool IsMonthly => (Period & PeriodsEnum.Month) == PeriodsEnum.Month;
        public bool IsHalfyear => (Period & PeriodsEnum.Halfyear) == PeriodsEnum.Halfyear;
        public bool IsDecadly => (Period & PeriodsEnum.Decade) == PeriodsEnum.Decade;
        public bool IsWeekly => (Period & PeriodsEnum.Week) == PeriodsEnum.Week;
        public bool IsCumulative => (PeriodModifiers & PeriodModifiersEnum.Cumulative) == PeriodModifiersEnum.Cumulative;
        public bool IsOnDate => (Period & PeriodsEnum.Date) == PeriodsEnum.Date;

        public string ToPeriodString()
        {
            return ToPeriodString(Period, PeriodModifiers);
        }

        public static string ToPeriodString(PeriodsEnum period, PeriodModifiersEnum periodModifiers)
        {
            // Both parts are written in binary, modifiers first, and a zero part becomes empty: no
            // modifiers and a period of int value 4 give "-100".
            return IntToBitsString((int)periodModifiers) + "-" + IntToBitsString((int)period);
        }

        public static string ToMonthString(int i)
        {
            // Numbers outside 1–12 give an empty string instead of indexing
            // Dictionaries.MonthsNames.
            if (i <= 0 || i > 12)
            {
                return "";
            }
            return Dictionaries.MonthsNames[i];
        }
        
        private static string IntToBitsString(int number)
        {
            if (number == 0)
            {
                return "";
            }

            return Convert.ToString(number, 2);
        }
    }
}
