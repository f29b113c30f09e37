/*
 * Tokenizes a path with the path grammar, throws an AntlrParseException when parsing reports
 * errors, and otherwise returns PathTokenizerVisitor's tokens, one per grammar token.
 */
using System.Collections.Generic;
using Kontur.Forms.KCLang.Parsing;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path
{
    internal class SlashPathTokenizer : IPathTokenizer
    {
        public List<Token> Tokenize(string path)
        {
            var parseTree = PathGrammarSyntaxParser.Path.Parse(path);
            if (parseTree.HasErrors)
            {
                throw AntlrParseException.Construct(parseTree.Errors);
            }
            // A new visitor is needed for each call because its token list lives in a field.
            return (List<Token>) new PathTokenizerVisitor().Visit(parseTree.ParseTree);
        }
    }
}
