/*
 * Finds where query strings occur in a text, using one of three strategies chosen at construction:
 * anywhere, at the start, or greedily as a space-joined prefix. The public methods all route
 * through FindMatching, which drops empty queries and dispatches by strategy. They then project
 * the results to matched strings, to index-and-length parts, or to a yes/no answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting
{
    public partial class TextFinder
    {
        public TextFinder(TextFindStrategy textFindStrategy)
        {
            this.textFindStrategy = textFindStrategy;
        }

        /// <summary>
        /// True when at least one non-empty query string matches under the configured strategy; a
        /// null or empty source never matches.
        /// </summary>
        public bool IsMatch(string sourceText, string searchString)
        {
            return FindMatchingStrings(sourceText, searchString).Any();
        }

        public IList<TextPart> FindTextParts(string sourceText, string[] queryStrings)
        {
            return FindMatching(sourceText, queryStrings).Select(findResult => findResult.MatchingTextPart).ToList();
        }

        public IList<string> FindMatchingStrings(string sourceText, params string[] queryStrings)
        {
            return FindMatching(sourceText, queryStrings).Select(result => result.MatchingString).ToList();
        }

        private IList<MatchingResult> FindMatching(string sourceText, params string[] queryStrings)
        {
            // An empty source or no query strings short-circuits to an empty list before any
            // strategy runs.
            if (string.IsNullOrEmpty(sourceText) || queryStrings == null || queryStrings.Length == 0)
                return new List<MatchingResult>();

            // Entries flagged by IsNullOrEmpty are dropped, because an empty query would otherwise
            // be found at index 0 of any text.
            queryStrings = queryStrings.Where(str => !str.IsNullOrEmpty()).ToArray();
            switch (textFindStrategy)
            {
                case TextFindStrategy.Contains:
                    return FindMatchingContains(sourceText, queryStrings);
                case TextFindStrategy.StartsWith:
                    return FindMatchingStartWith(sourceText, queryStrings);
                case TextFindStrategy.StartsWithGreedy:
                    return FindMatchingGreedy(sourceText, queryStrings);
            }

            // A strategy value not handled by the switch yields no matches.
            return new List<MatchingResult>();
        }

        /// <summary>
        /// Grows a run of consecutive queries while the text starts with them joined by single
        /// spaces, and each part's index advances by the previous word's length plus one for the
        /// space. A failing query ends the run, which is emitted, and the failing query itself is
        /// dropped. For example, queries foo, x, bar on the text "foo bar": foo matches at (0,3),
        /// then "foo x" fails so foo is emitted and the run resets, and bar alone does not start
        /// the text, so the result is only foo.
        /// </summary>
        private IList<MatchingResult> FindMatchingGreedy(string sourceText, string[] queryStrings)
        {
            var result = new List<MatchingResult>();

            var tempQueryStrings = new List<string>();
            var tempTextParts = new List<TextPart>();

            var startIndex = 0;
            for (var i = 0; i < queryStrings.Length; i++)
            {
                var match = tempQueryStrings.Union(new[] {queryStrings[i]}).JoinStrings(" ");
                if (sourceText.StartsWithIgnoreCase(match))
                {
                    tempQueryStrings.Add(queryStrings[i]);
                    tempTextParts.Add(new TextPart(startIndex, queryStrings[i].Length));

                    startIndex += queryStrings[i].Length + 1;
                }
                else
                {
                    result.AddRange(Zip(tempQueryStrings, tempTextParts, (str, part) => new MatchingResult(str, part)));

                    tempQueryStrings.Clear();
                    tempTextParts.Clear();
                    startIndex = 0;
                }
            }

            // Emits the run still open when the queries are exhausted.
            if (!tempQueryStrings.IsEmpty())
            {
                result.AddRange(Zip(tempQueryStrings, tempTextParts, (str, part) => new MatchingResult(str, part)));
            }

            return result;
        }

        /// <summary>
        /// Each query string that the text starts with, ignoring case, matches once at index 0.
        /// </summary>
        private IList<MatchingResult> FindMatchingStartWith(string sourceText, string[] queryStrings)
        {
            return queryStrings.Where(sourceText.StartsWithIgnoreCase)
                               .Select(queryString => new MatchingResult(queryString, new TextPart(0, queryString.Length)))
                               .ToList();
        }

        /// <summary>
        /// Each query found anywhere, ignoring case under the invariant culture, contributes one
        /// result per index returned by AllIndexOf, so a query that appears three times gives three
        /// parts.
        /// </summary>
        private IList<MatchingResult> FindMatchingContains(string sourceText, string[] queryStrings)
        {
            return queryStrings.Where(queryString => sourceText.IndexOf(queryString, StringComparison.InvariantCultureIgnoreCase) >= 0)
                               .SelectMany(
                                   queryString => sourceText
                                                      .AllIndexOf(queryString, StringComparison.InvariantCultureIgnoreCase)
                                                      .Select(indx =>
                                                              new MatchingResult(
                                                                  queryString,
                                                                  new TextPart(indx, queryString.Length))))
                               .ToList();
        }

        /// <summary>
        /// The argument checks sit outside the iterator because an iterator method's body runs only
        /// when enumeration starts; here they throw at the call.
        /// </summary>
        private IEnumerable<TResult> Zip<TFirst, TSecond, TResult>(IEnumerable<TFirst> first, IEnumerable<TSecond> second, Func<TFirst, TSecond, TResult> resultSelector)
        {
            if (first == null)
                throw new ArgumentNullException("first");
            if (second == null)
                throw new ArgumentNullException("second");
            if (resultSelector == null)
                throw new ArgumentNullException("resultSelector");
            return this.ZipIterator(first, second, resultSelector);
        }

        /// <summary>
        /// Pairs items in step, stops at the end of the shorter sequence, and disposes both
        /// enumerators.
        /// </summary>
        private IEnumerable<TResult> ZipIterator<TFirst, TSecond, TResult>(IEnumerable<TFirst> first, IEnumerable<TSecond> second, Func<TFirst, TSecond, TResult> resultSelector)
        {
            using (var e1 = first.GetEnumerator())
            using (var e2 = second.GetEnumerator())
                while (e1.MoveNext() && e2.MoveNext())
                    yield return resultSelector(e1.Current, e2.Current);
        }

        private class MatchingResult
        {
            public MatchingResult(string matchingString, TextPart matchingTextPart)
            {
                MatchingString = matchingString;
                MatchingTextPart = matchingTextPart;
            }

            public readonly string MatchingString;
            public readonly TextPart MatchingTextPart;
        }

        private readonly TextFindStrategy textFindStrategy;
    }


    /// <summary>
    /// A start index and length in the source text, stored as the tuple's first and second items.
    /// </summary>
    public class TextPart : KELiteTuple<int, int>
    {
        public TextPart(int startIndex, int length) : base(startIndex, length)
        {
        }

        public int Index { get { return Item1; } }
        public int Length { get { return Item2; } }

        public override string ToString()
        {
            return string.Format("{0},{1}", Index, Length);
        }
    }
}
