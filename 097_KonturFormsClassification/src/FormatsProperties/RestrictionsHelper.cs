/*
 * Builds lists of allowed month or quarter numbers from restriction strings such as "1-3,5", and
 * merges such lists. The overloads funnel down in steps: a property name picks a RestrictionsType,
 * and the type picks the default list of months 1–12 or quarters 1–4. An empty string yields a
 * copy of that default, and any other string goes to the string parser. ExtendRestrictions unions
 * a new list into an existing one, adding only numbers not yet present.
 */
using System;
using System.Collections.Generic;

namespace Kontur.FormsClassification.FormatsProperties
{
    public static class RestrictionsHelper
    {
        private static readonly IEnumerable<int> defaultMonths = new[] {1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12};
        private static readonly IEnumerable<int> defaultQuarters = new[] {1, 2, 3, 4};

        /// <summary>
        /// Only "restriction-month" and "restriction-quarter" are recognised; any other name
        /// returns null.
        /// </summary>
        public static List<int> InitRestrictions(string restrictionPropertyName, string restrictions)
        {
            switch (restrictionPropertyName)
            {
                case "restriction-month":
                    return InitRestrictions(RestrictionsType.Month, restrictions);
                case "restriction-quarter":
                    return InitRestrictions(RestrictionsType.Quarter, restrictions);
                default:
                    return null;
            }
        }
        
        public static List<int> InitRestrictions(RestrictionsType type, string restrictions)
        {
            switch (type)
            {
                case RestrictionsType.Month:
                    return InitRestrictions(defaultMonths, restrictions);
                case RestrictionsType.Quarter:
                    return InitRestrictions(defaultQuarters, restrictions);
                default:
                    return null;
            }
        }

        public static List<int> InitRestrictions(IEnumerable<int> defaultRestrictions, string restrictions)
        {
            if (string.IsNullOrEmpty(restrictions))
            {
                // A new list is made so callers can extend the result without touching the shared
                // static default arrays.
                return new List<int>(defaultRestrictions);
            }

            return InitRestrictions(restrictions);
        }
        
        /// <summary>
        /// An empty newRestrictions string parses to an empty list, not null, so a null source
        /// comes back as an empty list.
        /// </summary>
        public static List<int> ExtendRestrictions(List<int> sourceRestrictions, string newRestrictions)
        {
            return ExtendRestrictions(sourceRestrictions, InitRestrictions(newRestrictions));
        }

        /// <summary>
        /// Mutates and returns sourceRestrictions itself when it is non-null; a null source gets a
        /// fresh list. A null newRestrictions returns the source untouched, even when that source
        /// is null. Order is kept: [1,2] extended by [2,4] becomes [1,2,4].
        /// </summary>
        public static List<int> ExtendRestrictions(List<int> sourceRestrictions, List<int> newRestrictions)
        {
            if (newRestrictions == null)
            {
                return sourceRestrictions;
            }

            var result = sourceRestrictions ?? new List<int>();
            
            foreach (var restriction in newRestrictions)
            {
                if (!result.Contains(restriction))
                {
                    result.Add(restriction);
                }
            }

            return result;
        }

        /// <summary>
        /// Parses comma-separated parts, each either a single number or an inclusive "start-end"
        /// range, and skips duplicates: "1-3, 5,2" gives [1,2,3,5]. Values are not checked against
        /// 1–12 or 1–4. Any bad part ends in an InvalidOperationException naming that part. Bad
        /// parts include a word, a part with two dashes, a reversed range like "5-3", or a negative
        /// number, whose leading dash splits off an empty bound.
        /// </summary>
        public static List<int> InitRestrictions(string restrictions)
        {
            var res = new List<int>();

            if (string.IsNullOrEmpty(restrictions))
            {
                return res;
            }

            // RemoveEmptyEntries drops the empty part in "1,,2", but a part made only of spaces
            // stays and then fails to parse.
            var parts = restrictions.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
            foreach (var part in parts)
            {
                var bounds = part.Split('-');
                try
                {
                    if (bounds.Length != 1 && bounds.Length != 2)
                    {
                        throw new Exception();
                    }

                    if (bounds.Length == 1)
                    {
                        var month = int.Parse(part.Trim());
                        if (!res.Contains(month))
                        {
                            res.Add(month);
                        }
                    }
                    else
                    {
                        var start = int.Parse(bounds[0].Trim());
                        var end = int.Parse(bounds[1].Trim());
                        if (start > end)
                        {
                            throw new Exception();
                        }
                        for (int i = start; i <= end; i++)
                        {
                            if (!res.Contains(i))
                            {
                                res.Add(i);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    throw new InvalidOperationException($"Not able to parse restriction codes " +
                                                        $"from string '{part}'");
                }
            }

            return res;
        }
    }
}
