/*
 * Holds the ordered token list that GrammarVisitor.VisitPath builds for one whole path.
 */
using System.Collections.Generic;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar
{
    internal class PathResult
    {
        public PathResult(List<TokenResult> tokens)
        {
            Tokens = tokens;
        }

        public List<TokenResult> Tokens { get; }
    }
}
