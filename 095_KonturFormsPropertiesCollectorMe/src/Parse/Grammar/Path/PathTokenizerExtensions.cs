/*
 * Helpers that tokenize a path and check the kind of its last token.
 */
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path
{
    internal static class PathTokenizerExtensions
    {
        /// <summary>
        /// Last() throws InvalidOperationException when tokenization yields no tokens; IsIndex
        /// returns false in that case instead.
        /// </summary>
        public static bool IsElementByPath(this IPathTokenizer tokenizer, string path)
        {
            return tokenizer.Tokenize(path).Last() is ElementToken;
        }

        public static bool IsIndex(this IPathTokenizer tokenizer, string path)
        {
            var tokens = tokenizer.Tokenize(path);
            return tokens.Count > 0 && tokens.Last() is IndexToken;
        }
    }
}
