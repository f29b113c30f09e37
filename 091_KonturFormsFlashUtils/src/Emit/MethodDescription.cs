/*
 * Parses a method description into its name and a list of ParameterDescription. Parse takes the
 * text before the first '(' as the name, splits the text up to the last ')' on commas, trims each
 * piece and drops empty ones. It then passes each piece to ParseParameter, which turns a leading
 * "out" into a by-reference parameter with a name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.Flash.Utils.Emit
{
    /// <summary>
    /// Reads a method signature as the rules write it: "Name(type, out type name, ...)", e.g.
    /// "GetForm(int)" or "TryParse(string, out decimal value)".
    /// </summary>
    public static class MethodDescription
    {
        public static (string methodName, List<ParameterDescription> parameters) Parse(string description)
        {
            var open = description.IndexOf('(');
            var close = description.LastIndexOf(')');
            // open <= 0 rejects both a missing '(' (-1) and an empty name (0). For "GetForm()",
            // open is 7 and close is 8, so the list is empty and there are zero parameters.
            if (open <= 0 || close < open)
                throw new FormatException($"Invalid method description '{description}': expected 'Name(type, ...)'");

            var name = description.Substring(0, open).Trim();
            var list = description.Substring(open + 1, close - open - 1);
            var parameters = list.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Trim())
                .Where(p => p.Length > 0)
                .Select(ParseParameter)
                .ToList();
            return (name, parameters);
        }

        private static ParameterDescription ParseParameter(string parameter)
        {
            var parts = parameter.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts[0] == "out")
            {
                if (parts.Length != 3)
                    throw new FormatException($"Invalid out parameter '{parameter}': expected 'out type name'");
                return new ParameterDescription(parts[1].ToType(), true, parts[2]);
            }

            // Only the first word is used, so the name in "string value" is dropped.
            return new ParameterDescription(parts[0].ToType());
        }
    }
}
