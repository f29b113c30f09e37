/*
 * Cuts a slash-separated path down to its part ending at the last multiple segment, either as a
 * raw substring or rebuilt from element tokens without filters.
 */
using System.Collections.Generic;
using System.Linq;

using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path;

namespace Kontur.Forms.PropertiesCollector.Mechanics
{
    public static class PathHelper
    {
        public static string GetMultiplePrefix(string path)
        {
            int multiplePartIndex = path.LastIndexOf('*') + 1;
            if (multiplePartIndex <= 0)
                return "/";
            return path.Substring(0, multiplePartIndex);
        }

        public static string GetMultiplePrefixWithoutFilters(string path)
        {
            if (string.IsNullOrEmpty(path))
                return "/";

            var pathTokenizer = new SlashPathTokenizer();

            // Only element tokens are kept, so any filters on the elements do not reach the
            // result.
            var tokens = pathTokenizer.Tokenize(path).OfType<ElementToken>().ToList();
            var lastMultiplePartIndex = tokens.FindLastIndex(t => t.IsMultiple);

            // The leading empty part makes the joined result start with '/'. If no token is
            // multiple the index is -1, the loop never runs and the result is "" rather than "/".
            var parts = new List<string> { "" };

            for (int i = 0; i <= lastMultiplePartIndex; i++)
            {
                parts.Add(tokens[i].Value);

                if (tokens[i].IsMultiple)
                    parts.Add("*");
            }

            return string.Join("/", parts);
        }
    }
}
