/*
 * Lowercases a string's first character only, returning null or empty unchanged.
 */
namespace TelnoVik.Talk.MongoDb.Extensions.Extensions;

public static class StringExtensions
{
    public static string FirstCharToLower(this string value)
    {
        return string.IsNullOrEmpty(value) ? value : $"{char.ToLower(value[0])}{value[1..]}";
    }
}
