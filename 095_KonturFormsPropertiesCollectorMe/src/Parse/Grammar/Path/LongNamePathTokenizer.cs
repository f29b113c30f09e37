/*
 * Tokenizes a path with the path grammar, throws an AntlrParseException when parsing reports
 * errors, and otherwise returns LongNamePathVisitor's tokens, in which element runs are merged.
 */
using System.Collections.Generic;
using Kontur.Forms.KCLang.Parsing;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path
{
    internal class LongNamePathTokenizer : IPathTokenizer
    {
        public List<Token> Tokenize(string path)
        {
            var parseTree = PathGrammarSyntaxParser.Path.Parse(path);
            if (parseTree.HasErrors)
            {
                throw AntlrParseException.Construct(parseTree.Errors);
            }
            // A new visitor is needed for each call because it accumulates tokens in its fields.
            return (List<Token>) new LongNamePathVisitor().Visit(parseTree.ParseTree);
        }
    }
}
