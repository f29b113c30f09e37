/*
 * Value object for a numbered period within a year, such as quarter 2 of 2021. The constructor
 * checks that the number lies between 1 and the unit's count per year and that the year is
 * non-negative. The type turns itself into a date range and steps back to the previous period. It
 * compares by unit, number and year, and == and != follow that equality.
 */
using System;

namespace Kontur.FormsClassification.Core.Periods
{
    public class SimplePeriod
    {
        public SimplePeriod(PeriodUnit periodUnit, int periodNumber, int year)
        {
            CheckConstructorArguments(periodUnit, periodNumber, year);
            PeriodUnit = periodUnit;
            PeriodNumber = periodNumber;
            Year = year;
        }

        public PeriodUnit PeriodUnit { get; }
        public int PeriodNumber { get; }
        public int Year { get; }

        /// <summary>
        /// Example: quarter 2 of 2021 starts on 1 April and ends on 30 June 2021, which is 1 July
        /// minus one day. When cumulative, the start is 1 January instead, giving a year-to-date
        /// range. All dates are UTC.
        /// </summary>
        internal DatePeriod ToDatePeriod(bool isCumulative)
        {
            var yearBegin = new DateTime(Year, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var periodBegin = yearBegin.AddMonths((PeriodNumber - 1) * PeriodUnit.DurationInMonths());
            var periodEnd = periodBegin.AddMonths(PeriodUnit.DurationInMonths()).AddDays(-1);
            return new DatePeriod(isCumulative ? yearBegin : periodBegin, periodEnd);
        }

        public SimplePeriod GetPrevious()
        {
            var previousNumber = PeriodNumber - 1;
            // Number 1 wraps to the last number of the previous year, so month 1 of 2021 gives
            // month 12 of 2020. From year 0 the result would be year -1, which the constructor
            // rejects with an exception.
            if (previousNumber <= 0)
                return new SimplePeriod(PeriodUnit, PeriodUnit.QuantityPerYear(), Year - 1);
            return new SimplePeriod(PeriodUnit, previousNumber, Year);
        }

        private static void CheckConstructorArguments(PeriodUnit periodUnit, int periodNumber, int year)
        {
            const int minNumber = 1;
            var maxNumber = periodUnit.QuantityPerYear();
            if (periodNumber < minNumber || periodNumber > maxNumber)
                throw new ArgumentException(
                    $"'{nameof(periodNumber)}' for '{periodUnit}' should be in [{minNumber}, {maxNumber}] range but was '{periodNumber}'");
            if (year < 0)
                throw new ArgumentException($"'{nameof(year)}' should be non-negative");
        }

        protected bool Equals(SimplePeriod other)
        {
            return PeriodUnit == other.PeriodUnit && PeriodNumber == other.PeriodNumber && Year == other.Year;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact runtime type must match, so an instance of a subclass never equals a base
            // instance.
            if (obj.GetType() != GetType()) return false;
            return Equals((SimplePeriod) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the same three fields that Equals compares, so equal periods hash
                // equally; unchecked lets the multiplications overflow silently.
                var hashCode = (int) PeriodUnit;
                hashCode = (hashCode * 397) ^ PeriodNumber;
                hashCode = (hashCode * 397) ^ Year;
                return hashCode;
            }
        }

        public static bool operator ==(SimplePeriod left, SimplePeriod right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(SimplePeriod left, SimplePeriod right)
        {
            return !Equals(left, right);
        }

        public override string ToString()
        {
            return $"{PeriodNumber} {PeriodUnit} {Year}";
        }
    }
}
