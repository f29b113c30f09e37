/*
 * Represents a path as its ordered list of tokens, each with an optional filter.
 */
using System.Collections.Generic;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    internal class PathInfo
    {
        public PathInfo(List<TokenInfo> tokens)
        {
            Tokens = tokens;
        }

        public List<TokenInfo> Tokens { get; }
    }
}
