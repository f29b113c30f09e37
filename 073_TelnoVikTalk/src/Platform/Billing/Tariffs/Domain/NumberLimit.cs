/*
 * Represents a count that is either a plain int or unlimited, with arithmetic and comparisons in
 * which unlimited behaves like positive infinity. The IsUnlimited flag decides which; when it is
 * set, no operator reads Limit. The long overloads let a long be compared against a limit
 * directly, in either operand order.
 */
using System;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.Domain
{
    /// <summary>
    /// default(NumberLimit) has IsUnlimited false and Limit 0, so it equals Zero rather than
    /// Unlimited, unlike a default int? which is null.
    /// </summary>
    public struct NumberLimit // aka int?
    {
        public static NumberLimit Unlimited => new NumberLimit {IsUnlimited = true};
        public static NumberLimit Limited(int number) => new NumberLimit {Limit = number};

        public static NumberLimit Zero => new NumberLimit {Limit = 0};

        /// <summary>
        /// null maps to Unlimited with Limit 0. Any number, negatives included, becomes a limited
        /// value.
        /// </summary>
        public static NumberLimit FromNumber(int? number) => new NumberLimit
            {
                IsUnlimited = !number.HasValue,
                Limit = number ?? 0,
            };

        //int? op int

        public static NumberLimit operator /(NumberLimit left, int divider)
        {
            if (left.IsUnlimited)
                return Unlimited;

            // Integer division truncates toward zero, e.g. Limited(7) / 2 gives 3. A divider of 0
            // on a limited value throws DivideByZeroException.
            return Limited(left.Limit / divider);
        }

        public static NumberLimit operator *(NumberLimit left, double divider)
        {
            if (left.IsUnlimited)
                return Unlimited;

            // Rounds half away from zero, e.g. Limited(5) * 0.5 = 2.5 gives 3 and Limited(-5) *
            // 0.5 gives -3.
            return Limited((int)Math.Round(left.Limit * divider, MidpointRounding.AwayFromZero));
        }

        public static NumberLimit operator +(NumberLimit left, NumberLimit right)
        {
            // An unlimited operand on either side makes the sum unlimited.
            if (left.IsUnlimited || right.IsUnlimited)
                return Unlimited;

            return Limited(left.Limit + right.Limit);
        }

        public static bool operator >(NumberLimit left, NumberLimit right)
        {
            // Checking the right side first makes Unlimited > Unlimited false; a limited left side
            // never exceeds Unlimited.
            if (right.IsUnlimited)
                return false;
            if (left.IsUnlimited)
                return true;

            return left.Limit > right.Limit;
        }

        public static bool operator <(NumberLimit left, NumberLimit right)
        {
            // Unlimited < Unlimited is false, and Unlimited is never less than anything.
            if (left.IsUnlimited) 
                return false;
            if (right.IsUnlimited)
                return true;

            return left.Limit < right.Limit;
        }

        //int op int?
        public static bool operator <(long left, NumberLimit right)
        {
            // Every long is below Unlimited.
            if (right.IsUnlimited)
                return true;

            return left < right.Limit;
        }

        public static bool operator >(long left, NumberLimit right)
        {
            if (right.IsUnlimited)
                return false;

            return left > right.Limit;
        }

        //int? op int
        public static bool operator <(NumberLimit left, long right)
        {
            // Swaps sides and uses the long-first overload. For example, Limited(3) < 5 becomes 5
            // > Limited(3), which is true, and Unlimited < 5 becomes 5 > Unlimited, which is
            // false.
            return right > left;
        }

        public static bool operator >(NumberLimit left, long right)
        {
            return right < left;
        }

        // >= <=
        public static bool operator <=(long left, NumberLimit right)
        {
            if (right.IsUnlimited)
                return true;

            return left <= right.Limit;
        }

        public static bool operator >=(long left, NumberLimit right)
        {
            if (right.IsUnlimited)
                return false;

            return left >= right.Limit;
        }

        public static bool operator <=(NumberLimit left, long right)
        {
            // Unlimited <= x is false for every long x, and Unlimited >= x is true.
            return right >= left;
        }

        public static bool operator >=(NumberLimit left, long right)
        {
            return right <= left;
        }

        /// <summary>
        /// When true, Limit keeps whatever was assigned (0 from the factories), but no operator
        /// reads it.
        /// </summary>
        public bool IsUnlimited { get; set; }

        public int Limit { get; set; }
    }
}
