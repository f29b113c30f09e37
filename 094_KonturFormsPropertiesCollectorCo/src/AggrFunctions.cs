/*
 * Folds one value of a repeated element into an accumulator that starts as null and returns the
 * updated accumulator for the next call. Sum and Mul count a value only when ToDecimal can read it
 * as a number. Count and Exists look only at whether the value is null. List and HashSet gather
 * the non-null values into one collection.
 */
using System.Collections.Generic;
using Kontur.Forms.Interoperability;

namespace Kontur.Forms.PropertiesCollector.Common.Interoperability
{
    /// <summary>
    /// The built-in aggregates of the rules: each folds the value of one repeated element into
    /// the accumulator and returns it. A missing value (null) leaves the accumulator as it is.
    /// </summary>
    public static class AggrFunctions
    {
        public static decimal? Sum<T>(decimal? accumulator, T value)
        {
            var number = ToDecimal(value);
            // A null accumulator means no number has been seen yet, so the sum starts from 0. For
            // example, null, "2", "x" and 3 give 2, then 2, then 5. Input with no readable number
            // stays null.
            return number == null ? accumulator : (accumulator ?? 0) + number;
        }

        public static decimal? Mul<T>(decimal? accumulator, T value)
        {
            var number = ToDecimal(value);
            // The product starts from 1 when the accumulator is null. For example, null, 4 and 5
            // give 4 and then 20.
            return number == null ? accumulator : (accumulator ?? 1) * number;
        }

        public static decimal? Count<T>(decimal? accumulator, T value)
        {
            // An unreadable string still counts here, because only null is skipped.
            return value == null ? accumulator : (accumulator ?? 0) + 1;
        }

        public static bool? Exists<T>(bool? accumulator, T value)
        {
            // Once true, the result stays true. A null first value gives false, not null.
            return accumulator == true || value != null;
        }

        public static List<T> List<T>(List<T> accumulator, T value)
        {
            // The collection is created on the first call and then returned. Later calls add to
            // this same instance.
            accumulator = accumulator ?? new List<T>();
            if (value != null)
                accumulator.Add(value);
            return accumulator;
        }

        public static HashSet<T> HashSet<T>(HashSet<T> accumulator, T value)
        {
            accumulator = accumulator ?? new HashSet<T>();
            if (value != null)
                accumulator.Add(value);
            return accumulator;
        }

        private static decimal? ToDecimal<T>(T value)
        {
            // Decimals pass through unchanged. Other values go to DecimalParser as text, and text
            // it rejects becomes null, so the folds skip it.
            switch (value)
            {
                case null:
                    return null;
                case decimal d:
                    return d;
                case string s:
                    return DecimalParser.TryParseDecimal(s, out var parsed) ? parsed : (decimal?) null;
                default:
                    return DecimalParser.TryParseDecimal(value.ToString(), out var other) ? other : (decimal?) null;
            }
        }
    }
}
