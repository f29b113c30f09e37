/*
 * Turns a path parse tree into a flat token list: one ElementToken per grammar token, in order,
 * followed by an optional attribute, inner-text or index token. Unlike LongNamePathVisitor, it
 * never merges elements. VisitPath drives the walk and returns the same list it filled, so each
 * instance serves one parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AntlrParser;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path
{
    internal class PathTokenizerVisitor : PathGrammarBaseVisitor<object>
    {
        /// <summary>
        /// Filled by VisitPath and returned as its result, so reusing an instance would append to
        /// the earlier tokens.
        /// </summary>
        private readonly List<Token> tokens = new List<Token>();

        public override object VisitPath(PathGrammarParser.PathContext context)
        {
            // Visit(t) dispatches to VisitToken, which either returns a Token or throws.
            tokens.AddRange(context.token()
                .Select(t => (Token) Visit(t)));
            var endToken = context.endToken();
            if (endToken != null)
            {
                tokens.Add((Token) VisitEndToken(endToken));
            }
            return tokens;
        }

        public override object VisitToken(PathGrammarParser.TokenContext context)
        {
            if (context.multipleElement() != null)
            {
                // Only the inner element's text is kept; the multiple marker becomes IsMultiple =
                // true.
                return new ElementToken(context.multipleElement().element().GetText(), true);
            }

            if (context.element() != null)
            {
                return new ElementToken(context.element().GetText(), false);
            }

            throw new Exception("Invalid token '" + context.GetText() + "'");
        }

        public override object VisitEndToken(PathGrammarParser.EndTokenContext context)
        {
            var attributeValue = context.attribute();
            if (attributeValue != null)
            {
                // Only the attribute name text is used, whereas inner-text and index tokens take
                // the whole end-token text.
                return new AttributeToken(attributeValue.attrName().GetText());
            }

            if (context.innerText() != null)
            {
                return new InnerTextToken(context.GetText());
            }

            if (context.index() != null)
            {
                return new IndexToken(context.GetText());
            }

            throw new Exception("Invalid end token '" + context.GetText() + "'");
        }
    }
}
