/*
 * Four shared parsers over the same path grammar, each started at a different entry rule: full
 * path, simple path, collation or filter. The base SyntaxParser builds the lexer and parser from
 * the two factories and then runs the chosen rule to produce the parse tree.
 */
using System;
using Antlr4.Runtime.Tree;
using AntlrParser;
using Kontur.Forms.KCLang.Parsing;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar
{
    internal class PathGrammarSyntaxParser : SyntaxParser<PathGrammarParser>
    {
        public static readonly PathGrammarSyntaxParser Path = new PathGrammarSyntaxParser(pathGrammarParser => pathGrammarParser.path());
        public static readonly PathGrammarSyntaxParser SimplePath = new PathGrammarSyntaxParser(pathGrammarParser => pathGrammarParser.simplePath());
        public static readonly PathGrammarSyntaxParser Collation = new PathGrammarSyntaxParser(pathGrammarParser => pathGrammarParser.collation());
        public static readonly PathGrammarSyntaxParser Filter = new PathGrammarSyntaxParser(pathGrammarParser => pathGrammarParser.filter());

        /// <summary>
        /// The rule delegate chooses which grammar rule is the root of the parse.
        /// </summary>
        public PathGrammarSyntaxParser(Func<PathGrammarParser, IParseTree> rule)
            : base((stream => new PathGrammarLexer(stream)), (stream => new PathGrammarParser(stream)), rule)
        {}
    }
}
