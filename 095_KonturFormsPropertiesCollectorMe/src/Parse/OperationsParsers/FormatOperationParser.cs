/*
 * Parses a format element's template into a FormatOperation, an ordered list of literal text
 * pieces and placeholders that may carry a format string. The operation is bound to the path of
 * the nearest enclosing match expression. Create only gathers the template and the match. The
 * public static CreateFromTemplate does the scanning, so it can also build an operation from a
 * bare string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.Interoperability;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

using ValueType = Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary.ValueType;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    /// <summary>
    /// &lt;format value="text {var} {sum:0.00}"/&gt;: text with the values of variables put in place
    /// of their names in braces ("{{" and "}}" write a brace).
    /// </summary>
    internal class FormatOperationParser : BaseOperationParser
    {
        public FormatOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("format", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            // The value attribute takes priority, and without it the element's text content is the
            // template.
            var template = element.Attribute("value")?.Value ?? element.Value;
            var nearestMatch = element.Ancestors().FirstOrDefault(x => x.Attribute("match") != null)?.Attribute("match")?.Value;
            return CreateFromTemplate(template, nearestMatch == null ? "" : antlrProcessor.Process(nearestMatch).Path);
        }

        public static FormatOperation CreateFromTemplate(string template, string match = "")
        {
            var items = new List<IFormatItem>();
            var text = new System.Text.StringBuilder();
            for (var i = 0; i < template.Length; i++)
            {
                var c = template[i];
                // A doubled brace is an escape: "{{" or "}}" appends one brace and the i++ skips
                // its twin. A lone "}" is not caught here and falls through to the next check as
                // plain text.
                if ((c == '{' || c == '}') && i + 1 < template.Length && template[i + 1] == c)
                {
                    text.Append(c);
                    i++;
                    continue;
                }

                if (c != '{')
                {
                    text.Append(c);
                    continue;
                }

                // A placeholder ends at the first '}' after its '{'. In "a {x:0.00} b", i is 2 and
                // close is 9, so the Substring below takes 6 characters, "x:0.00".
                var close = template.IndexOf('}', i + 1);
                if (close < 0)
                    throw new FormatException($"Не закрыта скобка '{{' в шаблоне '{template}'");
                // Pending literal text is flushed before the placeholder is added, so the items
                // keep their template order.
                if (text.Length > 0)
                {
                    items.Add(new StringConstant(text.ToString()));
                    text.Clear();
                }

                var placeHolder = template.Substring(i + 1, close - i - 1);
                // Only the first colon splits the name from the format, so "t:HH:mm" gives the
                // name "t" and the format "HH:mm".
                var colon = placeHolder.IndexOf(':');
                items.Add(colon < 0
                    ? new PlaceHolderAndFormat(placeHolder)
                    : new PlaceHolderAndFormat(placeHolder.Substring(0, colon), placeHolder.Substring(colon + 1)));
                // Setting i to the closing brace lets the loop's i++ resume just past it.
                i = close;
            }

            // An empty template still yields one text item, so the list of items is never empty.
            if (text.Length > 0 || items.Count == 0)
                items.Add(new StringConstant(text.ToString()));
            return new FormatOperation(items, match);
        }
    }
}
