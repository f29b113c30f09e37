/*
 * Finds URLs in free text, either any http or https link or only links on given domains. Trailing
 * punctuation is trimmed, and only results that parse as absolute URIs are kept. Both methods are
 * iterators, so nothing, not even building the regex, runs until enumeration.
 */
using System.Text.RegularExpressions;

namespace TelnoVik.Talk.Common.Helpers;

public static class UriHelper
{
    private static readonly Regex UrlRegex = new Regex(@"http(s)?://[^<>""'\s]+", RegexOptions.Compiled);
    private const string PathSuffix = @"/[^<>""'\s]+";

    public static IEnumerable<(string url, Uri uri)> ExtractUrlsForDomains(string text, IEnumerable<string> domainAddresses)
    {
        // Domains are regex-escaped and alternated, e.g. "a.com" and "b.org" give
        // "(a\.com|b\.org)/[^<>\"'\s]+", which must start a token or follow its scheme.
        var urlParts = string.Join('|', domainAddresses.Select(Regex.Escape));
        urlParts = @"(?<=(?:^|[\s<>""'(\[])(?:https?://)?)" + '(' + urlParts + ')' + PathSuffix;
        var regex = new Regex(urlParts);
        var urlVariants = regex.Matches(text).Select(x => UrlSanitize(x.Value));

        foreach (var urlVariant in urlVariants)
        {
            // Any scheme sits in the lookbehind and is left out of the match, so https is always
            // prepended; an http link therefore comes back as an https Uri.
            if (Uri.TryCreate(Uri.UriSchemeHttps + "://" + urlVariant, UriKind.Absolute, out var uri))
                yield return (urlVariant, uri);
        }
    }

    public static IEnumerable<(string url, Uri uri)> ExtractUrls(string text)
    {
        var urlVariants = UrlRegex.Matches(text).Select(x => UrlSanitize(x.Value));

        foreach (var urlVariant in urlVariants)
        {
            if (Uri.TryCreate(urlVariant, UriKind.Absolute, out var uri))
                yield return (urlVariant, uri);
        }
    }

    private static string UrlSanitize(string url) => url.TrimEnd('.', ',', ';', ')');
}
