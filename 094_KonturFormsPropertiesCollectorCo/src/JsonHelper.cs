/*
 * Turns collected values into JSON text. SerializeObject dispatches on the runtime type and
 * recurses into collections. WriteCommaSeparatedList joins the item texts, and Quote escapes
 * strings. The order of the switch cases matters, because a value can match more than one case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Kontur.Forms.PropertiesCollector.Common.Interoperability
{
    /// <summary>
    /// Writes collected values as JSON text: JsonObject and collection values nest, strings are
    /// quoted and escaped, numbers and booleans are written as they are.
    /// </summary>
    public static class JsonHelper
    {
        public static string SerializeObject(object value)
        {
            switch (value)
            {
                case null:
                    // This is the JSON literal null, unquoted.
                    return "null";
                // This case must come before IEnumerable, because a string is an enumerable of
                // char and would otherwise be written as an array of characters.
                case string s:
                    return Quote(s);
                case bool b:
                    return b ? "true" : "false";
                case JsonObject jsonObject:
                    return jsonObject.ToString();
                // Numeric types are written unquoted in invariant culture, so 1.5m gives 1.5
                // whatever the current culture is. The when guard leaves other formattable values
                // for the quoted case below.
                case IFormattable formattable when IsNumber(value):
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                // Any other collection, JsonList and JsonHashSet included, becomes an array with
                // each item serialized recursively. For example, a list of 1 and "a" gives [1,
                // "a"], and an empty collection gives [].
                case IEnumerable enumerable:
                    var items = new List<string>();
                    foreach (var item in enumerable)
                        items.Add(SerializeObject(item));
                    var builder = new StringBuilder("[");
                    WriteCommaSeparatedList(items, builder);
                    return builder.Append("]").ToString();
                // Formattable values that are not numbers, such as dates, are written as quoted
                // invariant-culture text.
                case IFormattable formattable:
                    return Quote(formattable.ToString(null, CultureInfo.InvariantCulture));
                default:
                    return Quote(value.ToString());
            }
        }

        public static void WriteCommaSeparatedList(IEnumerable<string> items, StringBuilder builder)
        {
            var first = true;
            foreach (var item in items)
            {
                // The ", " separator goes only between items, so one item writes no comma.
                if (!first)
                    builder.Append(", ");
                builder.Append(item);
                first = false;
            }
        }

        private static bool IsNumber(object value)
        {
            return value is byte || value is sbyte || value is short || value is ushort || value is int || value is uint
                   || value is long || value is ulong || value is float || value is double || value is decimal;
        }

        private static string Quote(string s)
        {
            var builder = new StringBuilder("\"");
            foreach (var c in s)
            {
                switch (c)
                {
                    // Quote, backslash, newline, carriage return and tab get their short JSON
                    // escapes.
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c < ' ')
                            builder.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            builder.Append(c);
                        break;
                }
            }
            return builder.Append('"').ToString();
        }
    }
}
