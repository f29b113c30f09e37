/*
 * Turns a match path string into a PathContainer. It parses the text with the path grammar and
 * throws AntlrParseException listing the syntax errors. Otherwise it converts the parse tree into
 * a PathResult with a fresh GrammarVisitor, then hands that to the injected visitor.
 */
using Kontur.Forms.KCLang.Parsing;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers
{
    internal class AntlrProcessor : IAntlrProcessor
    {
        private readonly IVisitor visitor;

        public AntlrProcessor(IVisitor visitor)
        {
            this.visitor = visitor;
        }

        public PathContainer Process(string match)
        {
            var pathSyntax = PathGrammarSyntaxParser.Path.Parse(match);
            if (pathSyntax.HasErrors)
            {
                throw AntlrParseException.Construct(pathSyntax.Errors);
            }

            // A new GrammarVisitor is created on every call, so no visitor state carries over
            // between paths.
            var grammarVisitor = new GrammarVisitor();
            var pathResult = (PathResult) grammarVisitor.Visit(pathSyntax.ParseTree);

            return visitor.Visit(pathResult);
        }
    }
}
