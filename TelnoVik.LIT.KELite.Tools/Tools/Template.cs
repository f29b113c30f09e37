// TelnoVik.LIT.KELite.Tools: fills address templates of the reporting service ("…/{docflow_key}/transactions/{transaction_id}").
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TelnoVik.LIT.KELite.Tools
{
    public static class Template
    {
        /// <summary>
        /// The template is checked for null here, so a filler never holds a null template; each
        /// call starts a fresh filler with no values.
        /// </summary>
        public static TemplateFiller Fill(string template) => new TemplateFiller(template ?? throw new ArgumentNullException(nameof(template)));
    }

    /// <summary>
    /// Replaces {name} (and the {?name}/{&amp;name} query forms) with the escaped values given; placeholders without a value
    /// are dropped.
    /// </summary>
    public class TemplateFiller
    {
        /// <summary>
        /// Group 1 is the optional "?" or "&amp;" prefix and group 2 the name, made of word
        /// characters, dots or hyphens; braces around anything else, such as "{a b}", stay in the
        /// output as text.
        /// </summary>
        private static readonly Regex placeholder = new Regex(@"\{([?&]?)([\w.\-]+)\}", RegexOptions.Compiled);
        private readonly string template;
        /// <summary>
        /// Names are compared ordinally, so "Id" and "id" are different placeholders.
        /// </summary>
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.Ordinal);

        internal TemplateFiller(string template)
        {
            this.template = template;
        }

        /// <summary>
        /// Giving the same name again replaces the earlier value. A null value is stored as null,
        /// and Result then drops that placeholder. Returns this so calls can be chained.
        /// </summary>
        public TemplateFiller With(string name, object value)
        {
            values[name] = value?.ToString();
            return this;
        }

        /// <summary>
        /// Built again on every read from the current values. Example: "/d/{id}{?page}" with id "a
        /// b" and page 2 gives "/d/a%20b?page=2"; without page it gives "/d/a%20b".
        /// </summary>
        public string Result =>
            placeholder.Replace(template, match =>
            {
                if (!values.TryGetValue(match.Groups[2].Value, out var value) || value == null) return "";
                var escaped = Uri.EscapeDataString(value);
                var prefix = match.Groups[1].Value;
                return prefix.Length == 0 ? escaped : prefix + match.Groups[2].Value + "=" + escaped;
            });

        public override string ToString() => Result;
    }
}
