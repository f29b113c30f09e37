/*
 * Typed accessors over a form's string Properties. Each looks a name up and converts the text, and
 * returns null, or an empty array, when the name is missing or the text does not parse.
 */
using System;
using Kontur.Forms.Core.Conversions;

namespace Kontur.FormsClassification.Tools
{
    public static class FormExtensions
    {
        public static bool? GetBoolAttribute(this Form form, string propertyName)
        {
            if (form.Properties.TryGetValue(propertyName, out var value))
            {
                // Accepts 'true'/'1' and 'false'/'0' in any letter case. Any other text, such as
                // 'yes', gives null.
                if (string.Equals(value, "true", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(value, "1", StringComparison.OrdinalIgnoreCase))
                    return true;
                if (string.Equals(value, "false", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(value, "0", StringComparison.OrdinalIgnoreCase))
                    return false;
            }

            return null;
        }

        public static int? GetIntAttribute(this Form form, string propertyName)
        {
            // int.TryParse uses the current culture, and text such as '12abc' gives null.
            if (form.Properties.TryGetValue(propertyName, out var value) &&
                int.TryParse(value, out var result))
            {
                return result;
            }

            return null;
        }

        public static T? GetEnumAttribute<T>(this Form form, string propertyName) where T : struct
        {
            // Enum.TryParse ignores case here and also accepts numeric strings.
            if (form.Properties.TryGetValue(propertyName, out var value) &&
                Enum.TryParse(value, true, out T result))
            {
                return result;
            }

            return null;
        }

        public static string[] GetArrayAttribute(this Form form, string propertyName)
        {
            if (!form.Properties.TryGetValue(propertyName, out var value))
                return Array.Empty<string>();

            // Splits on spaces, commas, semicolons and pipes and drops empty pieces, so 'a, b;;c'
            // gives a, b and c.
            return value.Split(new[] { ' ', ',', ';', '|' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static long? GetSizeAttribute(this Form form, string propertyName)
        {
            // Yields the byte count of the parsed DataSize.
            return form.Properties.TryGetValue(propertyName, out var value) &&
                   DataSize.TryParse(value, out var size)
                ? size.Bytes
                : (long?)null;
        }
    }
}
