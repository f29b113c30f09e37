// Stand-in for Resta.UriTemplates (not served by any registry): RFC 6570 URI templates, expanded the way the
// callers use them: new UriTemplate(text).GetResolver().Bind(name, value)...ResolveUri().
// Expressions {var}, {+var}, {#var}, {.var}, {/var}, {;var}, {?var,...} and {&var,...} with string values;
// a variable that is not bound is left out, as RFC 6570 says for undefined values.
using System;
using System.Collections.Generic;
using System.Text;

namespace Resta.UriTemplates
{
    public class UriTemplate
    {
        public UriTemplate(string template)
        {
            Template = template ?? throw new ArgumentNullException(nameof(template));
            Parse();
        }

        public string Template { get; }

        public UriTemplateResolver GetResolver() => new UriTemplateResolver(this);

        public string Resolve(IDictionary<string, object> variables)
        {
            var result = new StringBuilder();
            var position = 0;
            while (position < Template.Length)
            {
                var open = Template.IndexOf('{', position);
                if (open < 0)
                {
                    result.Append(Template, position, Template.Length - position);
                    break;
                }
                result.Append(Template, position, open - position);
                var close = Template.IndexOf('}', open);
                ExpandExpression(Template.Substring(open + 1, close - open - 1), variables, result);
                position = close + 1;
            }
            return result.ToString();
        }

        private void Parse()
        {
            var depth = 0;
            foreach (var c in Template)
            {
                if (c == '{') depth++;
                else if (c == '}') depth--;
                // This stub only checks that braces pair up without nesting. Operators and
                // variable names inside an expression are not validated, while RFC 6570, which the
                // library implements, treats a malformed expression as a template error.
                if (depth < 0 || depth > 1)
                    throw new UriTemplateParseException("Неверный шаблон URI: " + Template);
            }
            if (depth != 0)
                throw new UriTemplateParseException("Неверный шаблон URI: " + Template);
        }

        private static void ExpandExpression(string expression, IDictionary<string, object> variables, StringBuilder result)
        {
            var op = expression.Length > 0 && "+#./;?&".IndexOf(expression[0]) >= 0 ? expression[0] : '\0';
            var names = (op == '\0' ? expression : expression.Substring(1)).Split(',');
            string first, separator;
            bool named, emptyWithEquals, allowReserved = op == '+' || op == '#';
            switch (op)
            {
                case '+': first = ""; separator = ","; named = false; emptyWithEquals = false; break;
                case '#': first = "#"; separator = ","; named = false; emptyWithEquals = false; break;
                case '.': first = "."; separator = "."; named = false; emptyWithEquals = false; break;
                case '/': first = "/"; separator = "/"; named = false; emptyWithEquals = false; break;
                case ';': first = ";"; separator = ";"; named = true; emptyWithEquals = false; break;
                case '?': first = "?"; separator = "&"; named = true; emptyWithEquals = true; break;
                case '&': first = "&"; separator = "&"; named = true; emptyWithEquals = true; break;
                default: first = ""; separator = ","; named = false; emptyWithEquals = false; break;
            }

            var isFirst = true;
            foreach (var rawName in names)
            {
                var name = rawName.Trim();
                var prefixLength = -1;
                var colon = name.IndexOf(':');
                if (colon > 0)
                {
                    // A prefix that is not a number throws FormatException from int.Parse during
                    // expansion, not when the template is built. The 1 to 9999 range that RFC 6570
                    // sets for prefixes is not enforced.
                    prefixLength = int.Parse(name.Substring(colon + 1));
                    name = name.Substring(0, colon);
                }
                name = name.TrimEnd('*');
                if (!variables.TryGetValue(name, out var value) || value == null)
                    continue;
                var text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                if (prefixLength >= 0 && text.Length > prefixLength)
                    text = text.Substring(0, prefixLength);

                result.Append(isFirst ? first : separator);
                isFirst = false;
                if (named)
                {
                    result.Append(Encode(name, true));
                    if (text.Length == 0)
                    {
                        if (emptyWithEquals)
                            result.Append('=');
                        continue;
                    }
                    result.Append('=');
                }
                result.Append(Encode(text, allowReserved));
            }
        }

        private static string Encode(string value, bool allowReserved)
        {
            var builder = new StringBuilder();
            foreach (var b in Encoding.UTF8.GetBytes(value))
            {
                var c = (char)b;
                if (b < 0x80 && (char.IsLetterOrDigit(c) || "-._~".IndexOf(c) >= 0 || allowReserved && ":/?#[]@!$&'()*+,;=".IndexOf(c) >= 0))
                    builder.Append(c);
                else
                    builder.Append('%').Append(b.ToString("X2"));
            }
            return builder.ToString();
        }
    }

    public class UriTemplateResolver
    {
        internal UriTemplateResolver(UriTemplate template)
        {
            this.template = template;
        }

        /// <summary>
        /// Only string values can be bound in this stub, unlike the list and map values that RFC
        /// 6570 templates expand. A trailing * on a name is simply dropped.
        /// </summary>
        public UriTemplateResolver Bind(string name, string value)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            variables[name] = value;
            return this;
        }

        public string Resolve() => template.Resolve(variables);

        public Uri ResolveUri() => new Uri(Resolve(), UriKind.RelativeOrAbsolute);

        private readonly UriTemplate template;
        private readonly Dictionary<string, object> variables = new Dictionary<string, object>();
    }

    public class UriTemplateParseException : FormatException
    {
        public UriTemplateParseException(string message)
            : base(message)
        {
        }
    }
}
