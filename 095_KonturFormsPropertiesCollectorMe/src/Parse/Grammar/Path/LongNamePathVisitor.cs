/*
 * Turns a path parse tree into tokens in which consecutive plain elements are joined by '/' into
 * one ElementToken. Elements wait in currentTokens until a multiple element closes the group,
 * which gives the joined token IsMultiple = true, or until the path ends, which gives IsMultiple =
 * false. Root elements bypass the buffer. An optional attribute, inner-text or index token comes
 * last. For example, elements a and b, then multiple c, then d and attribute x, yield "a/b/c"
 * (multiple), "d", then x.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AntlrParser;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path
{
    internal class LongNamePathVisitor : PathGrammarBaseVisitor<object>
    {
        /// <summary>
        /// Finished tokens, returned by VisitPath; because the state lives in fields, each instance
        /// serves one parse.
        /// </summary>
        private readonly List<Token> resultTokens = new List<Token>();
        /// <summary>
        /// Elements buffered since the last multiple element or the start of the path.
        /// </summary>
        private readonly List<Token> currentTokens = new List<Token>();
 
        public override object VisitPath(PathGrammarParser.PathContext context)
        {
            foreach (var subContext in context.token())
            {
                // For a token node the base visitor visits its children by default, which reaches
                // VisitMultipleElement or VisitElement.
                Visit(subContext);
            }
            // Elements left after the last multiple element form one non-multiple token.
            if (currentTokens.Count != 0)
            {
                resultTokens.Add(Join(currentTokens, false));
            }
            
            var endToken = context.endToken();
            if (endToken != null)
            {
                resultTokens.Add((Token) VisitEndToken(endToken));
            }
        
            return resultTokens;
        }

        public override object VisitMultipleElement(PathGrammarParser.MultipleElementContext context)
        {
            var elementToken = new ElementToken(context.element().GetText(), true);
            currentTokens.Add(elementToken);
            // The whole buffer, including this element, becomes one multiple token; clearing the
            // buffer starts the next group.
            var token = Join(currentTokens, true);
            currentTokens.Clear();
            resultTokens.Add(token);
            return token;
        }

        public override object VisitElement(PathGrammarParser.ElementContext context)
        {
            // A named element is only buffered; it is emitted later by a multiple element or by
            // VisitPath.
            if (context.elName() != null)
            {
                var token = new ElementToken(context.GetText(), false);
                currentTokens.Add(token);
                return token;
            }

            var root = context.root();
            if (root != null)
            {
                // A root element goes straight into the result, without joining the buffered
                // elements.
                var token = new ElementToken(root.GetText(), false);
                resultTokens.Add(token);
                return token;
            }

            throw new Exception();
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

        /// <summary>
        /// The joined text goes through the ElementToken constructor again, so XmlHelper.SplitName
        /// is applied to it once more.
        /// </summary>
        private static Token Join(IEnumerable<Token> tokens, bool isMultiple)
        {
            var value = string.Join("/", tokens.Select(t => t.Value));
            return new ElementToken(value, isMultiple);
        }
    }
}
