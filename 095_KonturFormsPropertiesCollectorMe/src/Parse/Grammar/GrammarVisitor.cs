/*
 * Converts an ANTLR parse tree of a path into result objects: a PathResult with a flat, ordered
 * TokenResult list, and for each filter an expression tree of ExpressionResult and
 * TerminalExpressionResult nodes. Every Visit method returns object, so callers cast by rule.
 * Token and element visits return List<TokenResult>, end tokens return string, filters return
 * FilterResult, collations return CollationResult, and expression rules return IExpressionResult.
 * Control runs from VisitPath down through tokens, multiple elements, filters, or/and expressions,
 * brackets and comparisons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using AntlrParser;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar
{
    internal class GrammarVisitor : PathGrammarBaseVisitor<object>
    {
        public override object VisitPath(PathGrammarParser.PathContext context)
        {
            // The token lists are flattened here because a multiple element yields two
            // TokenResults, not one.
            var tokens = context.token()
                .SelectMany(t => (List<TokenResult>) Visit(t))
                .ToList();
            var endToken = context.endToken();
            // The end token is always added last, with no filter or collation.
            if (endToken != null)
                tokens.Add(new TokenResult((string) Visit(endToken), null, null));

            return new PathResult(tokens);
        }

        public override object VisitToken(PathGrammarParser.TokenContext context)
        {
            var multipleElement = context.multipleElement();
            if (multipleElement != null)
                return Visit(multipleElement);

            var element = context.element();
            if (element != null)
                return Visit(element);

            // This is reached only when a token has neither a multiple element nor an element
            // child.
            throw new Exception($"Invalid token '{context.GetText()}'");
        }

        public override object VisitMultipleElement(PathGrammarParser.MultipleElementContext context)
        {
            var filter = context.filter();
            var collation = context.collation();
            var element = context.element();
            // This yields two tokens: the element carrying any filter and collation, then the star
            // as its own plain token. With no element child, the name is the whole context text,
            // which includes the filter and star text.
            return new List<TokenResult>
            {
                new TokenResult(element == null ? context.GetText() : element.GetText(), filter == null ? null : (FilterResult) Visit(filter), collation == null ? null : (CollationResult) Visit(collation)),
                new TokenResult((context.star()).GetText(), null, null),
            };
        }

        public override object VisitElement(PathGrammarParser.ElementContext context)
        {
            return new List<TokenResult> {new TokenResult(context.GetText(), null, null)};
        }

        public override object VisitEndToken(PathGrammarParser.EndTokenContext context)
        {
            return context.GetText();
        }

        public override object VisitElName(PathGrammarParser.ElNameContext context)
        {
            return context.SimpleChars().GetText();
        }

        public override object VisitFilter(PathGrammarParser.FilterContext context)
        {
            var orExpression = context.orExpression();
            // A filter with no expression returns a FilterResult whose expression and text are
            // both null.
            if (orExpression == null)
                return new FilterResult(null, null);

            // The text is cut from the input stream by character interval, so hidden-channel
            // tokens such as whitespace are kept; context.GetText would drop them.
            var charSteam = context.Start.InputStream;
            var interv = new Interval(context.Start.StartIndex, context.Stop.StopIndex);
            var filterTxt = charSteam.GetText(interv);
            var res = (IExpressionResult) Visit(orExpression);
            return new FilterResult(res, filterTxt);
        }

        public override object VisitOrExpression(PathGrammarParser.OrExpressionContext context)
        {
            // With one child there is no operator, so the child's result passes through and no
            // one-item Or node is built.
            if (context.children.Count == 1)
                return Visit(context.children.Single());

            // Operator tokens are skipped. Three operands give one Or node with three children,
            // not nested pairs.
            var children =
                context.children.Where(x => !(x is ITerminalNode))
                    .Select(x => (IExpressionResult) Visit(x))
                    .ToList();
            return new ExpressionResult(OperationType.Or, children);
        }

        public override object VisitCollation(PathGrammarParser.CollationContext context)
        {
            // Only end-token children are kept, as strings in source order; separators and other
            // children are dropped.
            var result =
                context.children.Where(x => x is PathGrammarParser.EndTokenContext)
                    .Select(x => (string) Visit(x))
                    .ToList();
            return new CollationResult(result);
        }

        public override object VisitAndExpression(PathGrammarParser.AndExpressionContext context)
        {
            if (context.children.Count == 1)
                return Visit(context.children.Single());

            var children =
                context.children.Where(x => !(x is ITerminalNode))
                    .Select(x => (IExpressionResult) Visit(x))
                    .ToList();
            return new ExpressionResult(OperationType.And, children);
        }

        public override object VisitBracket(PathGrammarParser.BracketContext context)
        {
            // A bracket holds either a comparison or a nested or-expression, and the comparison is
            // checked first.
            var bracketContent = context.comparison() ?? (IParseTree) context.orExpression();
            return Visit(bracketContent);
        }

        public override object VisitComparison(PathGrammarParser.ComparisonContext context)
        {
            // Operands stay as raw text leaves and are not evaluated or split further.
            var operands = context.children.Where(x => x is PathGrammarParser.OperandContext)
                .Cast<PathGrammarParser.OperandContext>()
                .Select(x => new TerminalExpressionResult(x.GetText()))
                .Cast<IExpressionResult>()
                .ToList();

            // The operator text picks the operation type. Any text not listed throws
            // NotSupportedException.
            switch (context.Operation().GetText())
            {
                case "=": return new ExpressionResult(OperationType.Eq, operands);
                case "!=": return new ExpressionResult(OperationType.NEq, operands);
                case ">": return new ExpressionResult(OperationType.Gt, operands);
                case ">=": return new ExpressionResult(OperationType.Ge, operands);
                case "<": return new ExpressionResult(OperationType.Lt, operands);
                case "<=": return new ExpressionResult(OperationType.Le, operands);
                default: throw new NotSupportedException();
            }
        }
    }
}
