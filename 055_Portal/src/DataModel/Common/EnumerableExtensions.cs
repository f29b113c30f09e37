/*
 * Joins a sequence into one string with a separator that defaults to ", ".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Portal.DataModel.Common
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Maps each element with ToString, so a null element of a reference type throws here.
        /// </summary>
        public static string ToStringWithSeparator<T>(this IEnumerable<T> list, string separator = ", ")
        {
            return list.ToStringWithSeparator(elem => elem.ToString(), separator);
        }

        public static string ToStringWithSeparator<T>(this IEnumerable<T> list, Func<T, string> mapper, string separator = ", ")
        {
            // A null list and an empty list both give an empty string; for example, [1,2,3] gives
            // "1, 2, 3".
            return list == null ? string.Empty : string.Join(separator, list.Select(mapper));
        }
    }
}
