/*
 * Runs an ANTLR lexer and parser, both made by factories the caller supplies, over a text and
 * applies one start rule. It returns the parse tree together with every lexer and parser syntax
 * error gathered into one shared list. Both recognizers have their default listeners removed and a
 * collector added, so errors reach the result rather than the console. Callers check HasErrors and
 * may wrap the errors in AntlrParseException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Antlr4.Runtime;
using Antlr4.Runtime.Tree;

namespace Kontur.Forms.KCLang.Parsing
{
    /// <summary>
    /// Parses a text with a generated ANTLR lexer and parser from one start rule, collecting the
    /// syntax errors instead of printing them.
    /// </summary>
    public class SyntaxParser<TParser> where TParser : Parser
    {
        private readonly Func<ICharStream, Lexer> lexerFactory;
        private readonly Func<ITokenStream, TParser> parserFactory;
        /// <summary>
        /// The start rule, typically a generated parser method; invoking it performs the parse and
        /// returns its tree.
        /// </summary>
        private readonly Func<TParser, IParseTree> rule;

        public SyntaxParser(Func<ICharStream, Lexer> lexerFactory, Func<ITokenStream, TParser> parserFactory, Func<TParser, IParseTree> rule)
        {
            this.lexerFactory = lexerFactory;
            this.parserFactory = parserFactory;
            this.rule = rule;
        }

        public SyntaxParseResult Parse(string text)
        {
            var errors = new List<SyntaxError>();
            // A null text is parsed as empty input, yet the result still keeps the original null
            // in Text.
            var lexer = lexerFactory(new AntlrInputStream(text ?? string.Empty));
            // Removing the default listeners first keeps ANTLR from printing errors to the
            // console; both collectors append to the same errors list.
            lexer.RemoveErrorListeners();
            lexer.AddErrorListener(new LexerErrorCollector(errors));
            var parser = parserFactory(new CommonTokenStream(lexer));
            parser.RemoveErrorListeners();
            parser.AddErrorListener(new ParserErrorCollector(errors));
            // The parse runs here; ANTLR's default error recovery lets it return a tree even when
            // errors were recorded, so the tree is present whether or not HasErrors is true.
            var tree = rule(parser);
            return new SyntaxParseResult(text, tree, errors);
        }

        private class LexerErrorCollector : IAntlrErrorListener<int>
        {
            private readonly List<SyntaxError> errors;

            public LexerErrorCollector(List<SyntaxError> errors) => this.errors = errors;

            public void SyntaxError(TextWriter output, IRecognizer recognizer, int offendingSymbol, int line, int charPositionInLine, string msg, RecognitionException e) =>
                errors.Add(new SyntaxError(line, charPositionInLine, msg));
        }

        private class ParserErrorCollector : IAntlrErrorListener<IToken>
        {
            private readonly List<SyntaxError> errors;

            public ParserErrorCollector(List<SyntaxError> errors) => this.errors = errors;

            public void SyntaxError(TextWriter output, IRecognizer recognizer, IToken offendingSymbol, int line, int charPositionInLine, string msg, RecognitionException e) =>
                errors.Add(new SyntaxError(line, charPositionInLine, msg));
        }
    }

    public class SyntaxParseResult
    {
        /// <summary>
        /// The errors list is the same instance the collectors filled, not a copy.
        /// </summary>
        public SyntaxParseResult(string text, IParseTree parseTree, List<SyntaxError> errors)
        {
            Text = text;
            ParseTree = parseTree;
            Errors = errors;
        }

        public string Text { get; }
        public IParseTree ParseTree { get; }
        public List<SyntaxError> Errors { get; }
        public bool HasErrors => Errors.Count > 0;
    }

    public class SyntaxError
    {
        public SyntaxError(int line, int position, string message)
        {
            Line = line;
            Position = position;
            Message = message;
        }

        public int Line { get; }
        public int Position { get; }
        public string Message { get; }

        public override string ToString() => $"{Line}:{Position}: {Message}";
    }

    public class AntlrParseException : Exception
    {
        private AntlrParseException(string message, IReadOnlyList<SyntaxError> errors)
            : base(message)
        {
            Errors = errors;
        }

        public IReadOnlyList<SyntaxError> Errors { get; }

        /// <summary>
        /// Copies the errors into a list so the enumerable is read only once; the message joins
        /// them with "; " via ToString, e.g. "Syntax errors: 1:0: x; 2:5: y".
        /// </summary>
        public static AntlrParseException Construct(IEnumerable<SyntaxError> errors)
        {
            var list = new List<SyntaxError>(errors);
            return new AntlrParseException("Syntax errors: " + string.Join("; ", list), list);
        }
    }
}
