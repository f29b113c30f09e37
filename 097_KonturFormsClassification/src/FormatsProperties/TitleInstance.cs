/*
 * Describes one concrete reporting period of a form: the same period and modifier flags as
 * TitleDescription, plus the period number, year, correction number and date. It builds display
 * and key strings from these fields, reusing TitleDescription's period string and month names. It
 * can also step back to the previous period of the same kind.
 */
using System;

namespace Kontur.FormsClassification.FormatsProperties
{
    public struct TitleInstance
    {
        public PeriodsEnum Period;
        public PeriodModifiersEnum PeriodModifiers;
        public FormModifiersEnum FormModifiers;
        public int PeriodNumber;
        public int Year;
        public int CorrectionNumber;
        public DateTime Date;

        public bool IsYearly => (Period & PeriodsEnum.Year) == PeriodsEnum.Year;
        public bool IsQuarterly => (Period & PeriodsEnum.Quarter) == PeriodsEnum.Quarter;
        public bool IsMonthly => (Period & PeriodsEnum.Month) == PeriodsEnum.Month;
        public bool IsHalfyear => (Period & PeriodsEnum.Halfyear) == PeriodsEnum.Halfyear;
        public bool IsDecadly => (Period & PeriodsEnum.Decade) == PeriodsEnum.Decade;
        public bool IsWeekly => (Period & PeriodsEnum.Week) == PeriodsEnum.Week;
        public bool IsOtherPeriod => (Period & PeriodsEnum.OtherPeriods) == PeriodsEnum.OtherPeriods;
        public bool IsCumulative => (PeriodModifiers & PeriodModifiersEnum.Cumulative) == PeriodModifiersEnum.Cumulative;
        public bool IsOnDate => (Period & PeriodsEnum.Date) == PeriodsEnum.Date;
        
        public TitleInstance(PeriodsEnum period, PeriodModifiersEnum periodModifiers, FormModifiersEnum formModifiers,
            int periodNumber, int year, int correctionNumber, DateTime date)
        {
            Period = period;
            PeriodModifiers = periodModifiers;
            FormModifiers = formModifiers;
            PeriodNumber = periodNumber;
            Year = year;
            CorrectionNumber = correctionNumber;
            Date = date;
        }

        public string ToPeriodString()
        {
            return ToPeriodString(Period, PeriodModifiers, PeriodNumber);
        }

        /// <summary>
        /// Appends the period number after TitleDescription's flag string. Yearly periods and
        /// NullPeriod leave the number part empty, so their string still ends in a trailing dash.
        /// </summary>
        public static string ToPeriodString(PeriodsEnum period, PeriodModifiersEnum periodModifiers, int number)
        {
            return TitleDescription.ToPeriodString(period, periodModifiers) + "-" + GetPeriodNumberString(period, number);
        }

        private static string GetPeriodNumberString(PeriodsEnum period, int number)
        {
            if ((period & PeriodsEnum.Year) == PeriodsEnum.Year || period == PeriodsEnum.NullPeriod)
            {
                return "";
            }

            return number.ToString();
        }

        public string ToQueryString()
        {
            return "title=" + Serialize();
        }

        public string ToMonthString()
        {
            return TitleDescription.ToMonthString(PeriodNumber);
        }

        public string Serialize()
        {
            return Serialize(Period, PeriodModifiers, FormModifiers, PeriodNumber, Year,
                CorrectionNumber);
        }
        
        public static string Serialize(PeriodsEnum period, PeriodModifiersEnum periodModifiers, 
            FormModifiersEnum formModifiers, int periodNumber, int year, int correctionNumber)
        {
            // Fields are written as integers joined by underscores, in this order, and Date is not
            // part of the result: period 4, no modifiers, number 3, year 5 and correction 0 give
            // "4_0_0_3_5_0".
            return string.Format("{0}_{1}_{2}_{3}_{4}_{5}",
                (int) period, (int) periodModifiers, (int) formModifiers, periodNumber, year, correctionNumber);
        }

        public string ToCumulativeMonthString()
        {
            // Unlike ToMonthString, there is no bounds check here: PeriodNumber is used directly
            // as the index.
            return Dictionaries.CumulativeMonthsNames[PeriodNumber];
        }

        public string ToForCumulativeMonthString()
        {
            // Adds a noun ending that depends on the number: 1 keeps the base word, 2 to 4 add
            // "а", and anything above 4 adds "ев". Zero and negative numbers also keep the base
            // word.
            var res = "месяц";
            switch (PeriodNumber)
            {
                case 1:
                    break;
                case 2:
                case 3:
                case 4:
                    res += "а";
                    break;
                default:
                    if (PeriodNumber > 4)
                    {
                        res += "ев";
                    }
                    break;
            }
            return string.Format("{0} {1}", PeriodNumber, res);
        }

        internal bool TryGetPrevious(out TitleInstance prevTitleInstance)
        {
            prevTitleInstance = new TitleInstance();
            int modulo;
            // The first matching flag in this order sets the cycle length, so a title with several
            // period flags is stepped by the longest of them. Other periods, such as weeks or
            // decades, return false with a default instance.
            if (IsYearly)
            {
                modulo = 1;
            }
            else if (IsHalfyear)
            {
                modulo = 2;
            }
            else if (IsQuarterly)
            {
                modulo = 4;
            }
            else if (IsMonthly)
            {
                modulo = 12;
            }
            else
            {
                return false;
            }

            // Wraps to the last period of the cycle: monthly number 1 gives ((1 + 12 - 2) % 12) +
            // 1 = 12, and number 5 gives 4. For yearly titles, modulo 1 always yields 1.
            var prevPeriodNumber = ((PeriodNumber + modulo - 2) % modulo) + 1;
            // The year drops by one whenever the current number is 1 or less; all other fields,
            // including CorrectionNumber and Date, are copied unchanged.
            var prevPeriodYear = PeriodNumber - 1 <= 0 ? Year - 1 : Year;
            prevTitleInstance = new TitleInstance(Period, PeriodModifiers, FormModifiers, prevPeriodNumber,
                prevPeriodYear, CorrectionNumber, Date);
            return true;
        }
    }
}
