using System.Text.RegularExpressions;

namespace Backyard.Extensions;

public static partial class HtmlHelper
{
    /// <summary>
    /// Removes all HTML tags.
    /// </summary>
    /// <param name="input">Raw string.</param>
    /// <returns>String without HTML tags.</returns>
    public static string StripHtml(string input)
        => HtmlTag.Replace(input, string.Empty);

    /// <summary>
    /// Extracts range of any first href from raw html string.
    /// </summary>
    public static bool TryExtractHtmlLink(string input, out Range range)
    {
        var match = HtmlLink.Match(input);
        // An href that is only whitespace counts as no link, even though the regex matched it.
        if (!match.Success || match.Groups[1].ValueSpan.IsWhiteSpace())
        {
            range = default;
            return false;
        }

        var groupHref = match.Groups[1];
        // The end index is exclusive, so input[range] yields exactly the href value without
        // quotes.
        range = new(groupHref.Index, groupHref.Index + groupHref.Length);
        return true;
    }

    /// <summary>
    /// A tag must begin with a letter or "/" right after "&lt;", so a lone "&lt;" in text, as in "a
    /// &lt; b", is left alone.
    /// </summary>
    [GeneratedRegex("<[/a-zA-Z][^>]*>")]
    private static partial Regex HtmlTag { get; }

    /// <summary>
    /// Only double-quoted href values on &lt;a&gt; tags are matched, and only the first such value
    /// is returned.
    /// </summary>
    [GeneratedRegex("<a(?:\\s[^>]*)?\\shref=\"([^\"]+)")]
    private static partial Regex HtmlLink { get; }
}    // end of class
