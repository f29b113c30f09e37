// Stand-in for Vostok.Logging.Formatting (not served by any registry): parses a template with {name} or
// {name:format} placeholders ("{{" and "}}" stand for braces) and renders a log event through it, filling the
// placeholders from the event's properties. A placeholder with no such property is written as it stands.
using System;
using System.Collections.Generic;
using System.Text;
using Vostok.Logging.Abstractions;

namespace Vostok.Logging.Formatting
{
    public sealed class OutputTemplate
    {
        private OutputTemplate(IReadOnlyList<Token> tokens)
        {
            Tokens = tokens;
        }

        internal IReadOnlyList<Token> Tokens { get; }

        public static OutputTemplate Parse(string template)
        {
            var tokens = new List<Token>();
            var text = new StringBuilder();
            template = template ?? string.Empty;

            for (var i = 0; i < template.Length; i++)
            {
                var c = template[i];
                if ((c == '{' || c == '}') && i + 1 < template.Length && template[i + 1] == c)
                {
                    text.Append(c);
                    i++;
                    continue;
                }
                if (c == '{')
                {
                    var end = template.IndexOf('}', i + 1);
                    if (end > i + 1)
                    {
                        var body = template.Substring(i + 1, end - i - 1);
                        var colon = body.IndexOf(':');
                        var name = (colon < 0 ? body : body.Substring(0, colon)).Trim().TrimStart('@', '$');
                        if (name.Length > 0 && IsName(name))
                        {
                            if (text.Length > 0)
                                tokens.Add(Token.Text(text.ToString()));
                            text.Clear();
                            tokens.Add(Token.Property(name, colon < 0 ? null : body.Substring(colon + 1), template.Substring(i, end - i + 1)));
                            i = end;
                            continue;
                        }
                    }
                }
                text.Append(c);
            }
            if (text.Length > 0)
                tokens.Add(Token.Text(text.ToString()));
            return new OutputTemplate(tokens);
        }

        private static bool IsName(string name)
        {
            foreach (var c in name)
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
                    return false;
            return true;
        }

        internal sealed class Token
        {
            public string Value;
            public string PropertyName;
            public string Format;

            public static Token Text(string value) => new Token { Value = value };

            public static Token Property(string name, string format, string raw) => new Token { PropertyName = name, Format = format, Value = raw };
        }
    }

    public static class LogEventFormatter
    {
        public static string Format(LogEvent @event, OutputTemplate template, IFormatProvider formatProvider = null)
        {
            if (@event == null)
                throw new ArgumentNullException(nameof(@event));
            if (template == null)
                throw new ArgumentNullException(nameof(template));

            var result = new StringBuilder();
            foreach (var token in template.Tokens)
            {
                if (token.PropertyName == null)
                {
                    result.Append(token.Value);
                    continue;
                }
                // Only the event's properties fill placeholders in this stub. The library also
                // renders built-in placeholders such as {Timestamp}, {Level}, {Message} and
                // {Exception} from the event itself. Here those are written as they stand unless
                // the event has a property of that name.
                if (@event.Properties != null && @event.Properties.TryGetValue(token.PropertyName, out var value))
                    result.Append(FormatValue(value, token.Format, formatProvider));
                else
                    result.Append(token.Value);
            }
            return result.ToString();
        }

        private static string FormatValue(object value, string format, IFormatProvider formatProvider)
        {
            if (value == null)
                return "null";
            if (format != null && value is IFormattable formattable)
                return formattable.ToString(format, formatProvider);
            return Convert.ToString(value, formatProvider);
        }
    }
}
