/*
 * A closed date range whose bounds keep only the date part. Equality, hashing and the == and !=
 * operators all compare Begin and End, and only objects of exactly this type compare equal.
 */
using System;

namespace Kontur.FormsClassification
{
    /// <summary>Отчетный период.</summary>
    public class DatePeriod : IEquatable<DatePeriod>
    {
        /// <summary>
        /// Copies the bounds and trims any time part, without repeating the order check.
        /// </summary>
        public DatePeriod(DatePeriod reportingPeriod)
        {
            if (reportingPeriod == null)
                throw new ArgumentNullException(nameof(reportingPeriod));

            Begin = reportingPeriod.Begin.Date;
            End = reportingPeriod.End.Date;
        }

        public DatePeriod(DateTime begin, DateTime end)
        {
            // Only dates are compared, so equal bounds are allowed, and a begin at 18:00 with an
            // end at 09:00 on the same day passes.
            if (begin.Date > end.Date)
                throw new ArgumentException("'end' must be greater than 'begin'");

            Begin = begin.Date;
            End = end.Date;
        }

        public DateTime Begin { get; }

        public DateTime End { get; }

        public bool Equals(DatePeriod datePeriod)
        {
            if (datePeriod is null)
                return false;
            if (ReferenceEquals(this, datePeriod))
                return true;

            if (datePeriod.Begin.Equals(Begin))
                return datePeriod.End.Equals(End);

            return false;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // This is an exact type test, so an instance of a derived type never equals a
            // DatePeriod.
            if (obj.GetType() != typeof(DatePeriod))
                return false;

            return Equals((DatePeriod)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (Begin.GetHashCode() * 397) ^ End.GetHashCode();
            }
        }

        public override string ToString()
        {
            return $"Begin:{Begin:d};End:{End:d}.";
        }

        /// <summary>
        /// Static object.Equals handles null on either side before calling the virtual Equals.
        /// </summary>
        public static bool operator ==(DatePeriod left, DatePeriod right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(DatePeriod left, DatePeriod right)
        {
            return !Equals(left, right);
        }
    }
}
