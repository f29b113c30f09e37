/*
 * Turns snake_case into camelCase: "user_first_name" splits into three words, and the later two
 * get an upper-case first letter, giving "userFirstName".
 */
using System.Linq;

namespace TelnoVik.Talk.Common.Data.Converters;

public static class TextCaseConverter
{
    public static string? SnakeToCamelCase(string? snakeCaseString)
    {
        if (string.IsNullOrEmpty(snakeCaseString))
            return snakeCaseString;

        var strings = snakeCaseString.Split('_');
        return strings[0] + string.Join("", strings.Skip(1).Select(w => char.ToUpper(w[0]) + w[1..]));
    }
}
