using System;

namespace TelnoVik.LIT.DOM.Documents.PFR
{
    /// <summary>
    /// Reporting period of a PFR report: a period code and a year, and the dates they stand for.
    /// Period codes: 0 year, 1 nine months, 2 first half-year, 4 second half-year, 5..8 quarters 1..4.
    /// </summary>
    [Serializable]
    public class ReportingPeriod
    {
        private ReportingPeriod(int code, int year, DateTime begin, DateTime end)
        {
            Code = code;
            Year = year;
            Begin = begin;
            End = end;
        }

        public int Code { get; }
        public int Year { get; }
        public DateTime Begin { get; }
        public DateTime End { get; }

        /// <summary>
        /// With isPeriodCode the number is a period code (see the class); without it, a quarter number 1..4
        /// (anything else is the year).
        /// </summary>
        public static ReportingPeriod Create(int number, int year, bool isPeriodCode = false)
        {
            if (year < 1 || year > 9999)
                return null;
            if (!isPeriodCode)
                return number >= 1 && number <= 4 ? Months(number + 4, year, (number - 1) * 3 + 1, number * 3) : Months(0, year, 1, 12);
            switch (number)
            {
                case 1:
                    return Months(number, year, 1, 9);
                case 2:
                    return Months(number, year, 1, 6);
                case 4:
                    return Months(number, year, 7, 12);
                case 5:
                case 6:
                case 7:
                case 8:
                    return Months(number, year, (number - 5) * 3 + 1, (number - 4) * 3);
                default:
                    return Months(0, year, 1, 12);
            }
        }

        /// <summary>EDPFR period code (КодОтчПериода): 3, 6, 9 months from the start of the year, 0 the year.</summary>
        public static ReportingPeriod CreateEdpfr(int code, int year) => Create(MonthsCodeToPeriodCode(code), year, true);

        /// <summary>ОДВ-1 period code (ОтчетныйПериод/Код): as in EDPFR, 3, 6, 9 months or 0 the year.</summary>
        public static ReportingPeriod CreateOdv1(int code, int year) => Create(MonthsCodeToPeriodCode(code), year, true);

        private static int MonthsCodeToPeriodCode(int code)
        {
            switch (code)
            {
                case 3:
                    return 5;
                case 6:
                    return 2;
                case 9:
                    return 1;
                default:
                    return 0;
            }
        }

        private static ReportingPeriod Months(int code, int year, int firstMonth, int lastMonth) =>
            new ReportingPeriod(code, year, new DateTime(year, firstMonth, 1), new DateTime(year, lastMonth, DateTime.DaysInMonth(year, lastMonth)));

        public override bool Equals(object obj) => obj is ReportingPeriod other && other.Begin == Begin && other.End == End;

        public override int GetHashCode() => Begin.GetHashCode() * 397 ^ End.GetHashCode();

        public override string ToString() => Begin.ToString("dd.MM.yyyy") + " - " + End.ToString("dd.MM.yyyy");
    }
}
