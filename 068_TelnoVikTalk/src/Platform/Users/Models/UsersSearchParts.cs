/*
 * Parses a free-text user search term into whitespace-separated parts. Each part is paired with
 * the uppercase hex of its lowercased UTF-8 bytes. It also builds an optional digits-only phone
 * term and a flag for characters other than Cyrillic letters and whitespace. The constructor is
 * private, so instances come only from BuildBySearchTerm, which returns null for null, blank or
 * partless input.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using JetBrains.Annotations;

namespace TelnoVik.Talk.Platform.Users.Models;

public class UsersSearchParts
{
    public static UsersSearchParts? BuildBySearchTerm([CanBeNull] string searchTerm)
    {
        if (string.IsNullOrWhiteSpace(searchTerm))
            return null;

        var trimmedSearchTerm = searchTerm.Trim();
        // Trimming first means Split yields no edge pieces, and the Where also guards against
        // empty ones. For example, " ab   cd " gives "ab" and "cd".
        var rawSearchParts = SplitRegex.Split(trimmedSearchTerm)
                                       .Where(x => !string.IsNullOrWhiteSpace(x))
                                       .ToArray();

        if (rawSearchParts.Length == 0)
            return null;

        // For example, "Ab" is lowercased to "ab", whose hex is "6162".
        var parts = rawSearchParts.Select(x => new SearchPart(
                                              RawPart : x,
                                              HexPart : ToHex(x.ToLowerInvariant()))
                                          )
                                  .ToArray();

        var phoneSearchTerm = ExtractPhoneSearchTerm(trimmedSearchTerm);
        // Any digit, Latin letter or punctuation sets the flag.
        var hasNonRussianSymbols = NonRussianSymbolsRegex.IsMatch(trimmedSearchTerm);

        return new UsersSearchParts(parts, phoneSearchTerm, hasNonRussianSymbols);
    }

    private static string ToHex(string value)
    {
        var bytes = Encoding.UTF8.GetBytes(value);
        return Convert.ToHexString(bytes);
    }

    private static string? ExtractPhoneSearchTerm(string trimmedSearchTerm)
    {
        // Only digits, plus, minus, parentheses, space and tab are allowed. "+7 (912) 345" becomes
        // "7912345", while "-()" has no digits and yields null.
        var isPhoneFilter = trimmedSearchTerm.All(c => char.IsDigit(c) || c is '+' or '-' or '(' or ')' or ' ' or '\t');
        if (!isPhoneFilter)
            return null;

        var onlyDigits = OnlyDigitsRegex.Replace(trimmedSearchTerm, "");

        return onlyDigits.Length == 0 ? null : onlyDigits;
    }

    private UsersSearchParts(SearchPart[] parts, string phoneSearchTerm, bool hasNonRussianSymbols)
    {
        Parts = parts;
        PhoneSearchTerm = phoneSearchTerm;
        HasNonRussianSymbols = hasNonRussianSymbols;
    }

    /// <summary>
    /// Hex of a single space, "20", usable for matching hex-encoded text across word boundaries.
    /// </summary>
    public static readonly string SpaceHex = ToHex(" ");

    private static readonly Regex SplitRegex = new Regex(@"\s+", RegexOptions.Compiled);
    private static readonly Regex NonRussianSymbolsRegex = new Regex(@"[^А-Яа-яЁё\s]", RegexOptions.Compiled);
    /// <summary>
    /// \D matches every non-digit, so replacing it with an empty string keeps only digits.
    /// </summary>
    private static readonly Regex OnlyDigitsRegex = new Regex(@"\D", RegexOptions.Compiled);

    public SearchPart[] Parts { get; init; }
    public string PhoneSearchTerm { get; init; }
    public bool HasNonRussianSymbols { get; init; }

    public record SearchPart(string RawPart, string HexPart);
}
