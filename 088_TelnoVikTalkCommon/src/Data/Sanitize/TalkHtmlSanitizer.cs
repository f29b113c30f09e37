/*
 * Cleans user HTML in one of two modes, then breaks up URL-like text that does not point to an
 * allowed domain. Init normalizes the options and configures an HtmlSanitizer whose RemovingTag
 * and FilterUrl events call back into this class. Sanitize runs that sanitizer and passes its
 * output to EscapeUrls. In PlainText mode every tag is removed with its children kept, and p, div
 * and br become line breaks. In HTML mode only the given tags, with href and class, survive.
 * AllowedUrl is the one domain check shared by link handling, URL filtering and escaping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using AngleSharp.Dom;

using Ganss.Xss;

namespace TelnoVik.Talk.Common.Data.Sanitize;

public class TalkHtmlSanitizer
{
    private readonly TalkHtmlSanitizeMode _sanitizeMode;
    private readonly string[] _allowedDomains;
    private readonly TalkHtmlSanitizeUrlBreakMode _urlsBreakMode;

    private readonly HtmlSanitizer _sanitizer;

    public static TalkHtmlSanitizer Init(TalkHtmlSanitizeMode sanitizeMode, string[]? allowedDomains = null, string[]? allowedHtmlTags = null, TalkHtmlSanitizeUrlBreakMode urlsBreakMode = TalkHtmlSanitizeUrlBreakMode.None) =>
        new(sanitizeMode, allowedDomains ?? Array.Empty<string>(), allowedHtmlTags ?? Array.Empty<string>(), urlsBreakMode);

    private TalkHtmlSanitizer(TalkHtmlSanitizeMode sanitizeMode, string[] allowedDomains, string[] allowedHtmlTags, TalkHtmlSanitizeUrlBreakMode urlsBreakMode)
    {
        // note: AngleSharp throws exception if url has port (like: ya.ru:443)
        _allowedDomains = allowedDomains.Select(d => d.Split(':', '/').First()).ToArray();

        _sanitizeMode = sanitizeMode;
        _urlsBreakMode = urlsBreakMode;

        // KeepChildNodes makes a removed tag leave its text and children in place, which is how
        // plain text comes out of markup.
        _sanitizer = new HtmlSanitizer
            {
                KeepChildNodes = true
            };

        _sanitizer.AllowedTags.Clear();
        _sanitizer.AllowedAttributes.Clear();

        // PlainText mode returns before any tag, attribute or URL filter is added, so nothing
        // survives as markup.
        if (sanitizeMode == TalkHtmlSanitizeMode.PlainText)
        {
            _sanitizer.RemovingTag += PlainTextModeRemovingTag;
            return;
        }

        foreach (var tag in allowedHtmlTags)
            _sanitizer.AllowedTags.Add(tag);

        _sanitizer.AllowedAttributes.Add("href");
        _sanitizer.AllowedAttributes.Add("class");

        _sanitizer.DisallowCssPropertyValue.Replace("mso-*", string.Empty);

        _sanitizer.RemovingTag += HtmlModeRemovingTag;
        _sanitizer.FilterUrl += FilterUrls;
    }

    /// <summary>
    /// The content of these tags is emptied before removal, so it does not leak into the text that
    /// KeepChildNodes keeps.
    /// </summary>
    private static readonly HashSet<string> NotAllowedTextContentTags =
    [
        TagNames.Style,
        TagNames.Iframe,
        TagNames.NoEmbed,
        TagNames.Xmp,
        TagNames.NoScript,
        TagNames.NoFrames
    ];

    private static void PlainTextModeRemovingTag(object? _, RemovingTagEventArgs e)
    {
        if (RemoveNotAllowedTextContent(e.Tag))
            return;

        SetBreakLines(e.Tag);
    }

    private static readonly HashSet<string> TagsBreakLinesInPlainTextMode =
    [
        TagNames.P,
        TagNames.Div,
        TagNames.Br
    ];

    private static void SetBreakLines(IElement tag)
    {
        if (!TagsBreakLinesInPlainTextMode.Contains(tag.TagName.ToLower()))
            return;

        if (!SkipBeforeBreakLineBefore(tag))
            tag.Insert(AdjacentPosition.BeforeBegin, Environment.NewLine);

        if (!SkipBreakLineAfter(tag))
            tag.Insert(AdjacentPosition.AfterEnd, Environment.NewLine);
    }

    /// <summary>
    /// Returns true for a first sibling, or when the tag's first non-whitespace child is itself a
    /// p, div or br, since that child supplies the break. A leading text child or any other element
    /// gives false.
    /// </summary>
    private static bool SkipBeforeBreakLineBefore(IElement tag)
    {
        if (tag.PreviousSibling == null)
            return true;

        var result = false;

        foreach (var node in tag.ChildNodes)
        {
            if (node is IText text)
            {
                if (string.IsNullOrWhiteSpace(text.Text()))
                    continue;

                break;
            }

            if (!(node is IElement e))
                continue;

            if (!TagsBreakLinesInPlainTextMode.Contains(e.TagName.ToLower()))
                break;

            result = true;

            break;
        }

        return result;
    }

    /// <summary>
    /// A br never adds a break after itself, and the break is also skipped when the next
    /// non-whitespace sibling is a p, div or br. For "&lt;p&gt;a&lt;/p&gt; &lt;p&gt;b&lt;/p&gt;",
    /// the first p adds nothing and the second adds one newline before itself, so a and b land on
    /// separate lines.
    /// </summary>
    private static bool SkipBreakLineAfter(IElement tag)
    {
        if (tag.NextSibling == null)
            return true;

        if (tag.TagName.Equals(TagNames.Br, StringComparison.CurrentCultureIgnoreCase))
            return true;

        var next = tag.NextSibling!;

        while (next is IText text && string.IsNullOrWhiteSpace(text.Text()))
        {
            next = next.NextSibling!;
        }

        return next is IElement e && TagsBreakLinesInPlainTextMode.Contains(e.TagName.ToLower());
    }

    private void HtmlModeRemovingTag(object? _, RemovingTagEventArgs e)
    {
        var tag = e.Tag;

        if (RemoveNotAllowedTextContent(tag))
            return;

        var href = tag.Attributes["href"]?.Value;
        // AngleSharp reports HTML tag names in upper case, hence "A". Any tag other than a link
        // with href is simply removed, with its children kept.
        if (tag.TagName != "A" || href == null)
            return;

        if (AllowedUrl(href))
        {
            // Cancelling the removal keeps a link to an allowed domain even when "a" is not in the
            // allowed tags.
            e.Cancel = true;
            return;
        }

        if (string.IsNullOrEmpty(tag.InnerHtml))
            return;

        if (tag.InnerHtml == href)
            return;

        var text = tag.InnerHtml.TrimEnd();
        var wsCount = tag.InnerHtml.Length - text.Length;
        var ws = new string(' ', wsCount);

        tag.InnerHtml = text + " " + System.Net.WebUtility.HtmlEncode(href) + ws;
    }

    /// <summary>
    /// Keeps a URL attribute unchanged when AllowedUrl accepts it; otherwise the sanitizer's own
    /// result stands.
    /// </summary>
    private void FilterUrls(object? _, FilterUrlEventArgs e)
    {
        if (AllowedUrl(e.OriginalUrl))
            e.SanitizedUrl = e.OriginalUrl;
    }

    /// <summary>
    /// Accepts a URL when the whole string, its parsed host name, or the text before its first
    /// colon equals an allowed domain, so "ya.ru:443" matches "ya.ru".
    /// </summary>
    private bool AllowedUrl(string url)
    {
        var absoluteUrl = new AngleSharp.Dom.Url(url);
        return _allowedDomains.Contains(url)
               || _allowedDomains.Contains(absoluteUrl.HostName) // absolute url
               || _allowedDomains.Contains(url.Split(':').First());
    }

    /// <summary>
    /// Null and empty input come back unchanged; other text is sanitized first, so URL escaping
    /// sees only what the sanitizer kept.
    /// </summary>
    public string? Sanitize(string? text)
    {
        return string.IsNullOrEmpty(text) ? text : EscapeUrls(_sanitizer.Sanitize(text, ""));
    }

    private string EscapeUrls(string? text)
    {
        if (string.IsNullOrWhiteSpace(text))
            return text!;
        var matchCollection = UrlRegex.Matches(text);

        if (matchCollection.Count == 0)
            return text;
        // Tag spans come from the sanitized text, so a match that starts inside markup, such as a
        // domain in an href or class value, is left as is.
        var tagSpans = HtmlTagRegex.Matches(text).Cast<Match>().ToList();

        var currentIndex = 0;
        var stb = new StringBuilder();
        foreach (Match match in matchCollection)
        {
            if (currentIndex < match.Index)
                stb.Append(text.Substring(currentIndex, match.Index - currentIndex));

            // note: if resulting url if inside text will span by tags then AngleSharp.Dom.Url.HostName
            // will contain html tags and will be not included in _allowedDomains, so to parse resulting url
            // here at first we need to determine and save all needed matched groups then run href finder
            // and form resulting string
            if (AllowedUrl(match.Value)
                || tagSpans.Any(t => match.Index >= t.Index && match.Index < t.Index + t.Length))
            {
                stb.Append(match.Value);
                currentIndex = match.Index + match.Length;
                continue;
            }

            // Groups 1 to 4 together cover the whole match, so joining their escaped forms
            // rebuilds it; empty optional groups add nothing.
            for (var i = 1; i < match.Groups.Count; i++)
            {
                var group = match.Groups[i];
                if (!string.IsNullOrEmpty(group.Value))
                {
                    stb.Append(EscapeUrlGroup(group.Value, i));
                }
            }

            currentIndex = match.Index + match.Length;
        }

        if (text.Length > currentIndex)
            stb.Append(text.Substring(currentIndex, text.Length - currentIndex));

        return stb.ToString();
    }

    private string EscapeUrlGroup(string groupValue, int groupIndex)
    {
        /*
            Mathing string groups characteristics for url.com/base?key=value#hash matched string:
                0. url.com/base?key=value#hash - entire matched string
                1. http: - protocol with ':' (http/https/mailto/ftp), if present
                2. // - always // for compability with current regex
                3. url - url (url.com/base?key=value#hash: will extract url)
                4. .com - topLevelDomain (url.com/base?key=value#hash: will extract .com)
         */

        if (groupIndex == 3 && _urlsBreakMode == TalkHtmlSanitizeUrlBreakMode.ReplaceUrlBase) // note: topLevelDomain must stay as is, no need to break url's prot and path
            return "[...]";

        var sep = _urlsBreakMode switch
                  {
                      TalkHtmlSanitizeUrlBreakMode.AddWhiteSpace => " ",
                      TalkHtmlSanitizeUrlBreakMode.AddWordJoin => "\u2060",
                      _ => ""
                  };
        // With AddWhiteSpace, "evil.com" matches as "evil" plus ".com" and comes out as "evil
        // .com".
        groupValue = groupIndex switch
                     {
                         2       => groupValue + sep, // "//" after protocol
                         3 or 4  => groupValue.Replace(".", sep + ".").Replace("@", sep + "@"),
                         _       => groupValue
                     };

        if (_sanitizeMode == TalkHtmlSanitizeMode.PlainText)
            return groupValue;

        // In HTML mode each group is wrapped in a span, and group 3 gets one span per
        // dot-separated label; with no separator, "a.b" becomes "<span>a</span>.<span>b</span>".
        return groupIndex != 3
                   ? "<span>" + groupValue + "</span>"
                   : string.Join('.', groupValue.Split('.').Select(gp => "<span>" + gp + "</span>"));
    }

    /// <summary>
    /// The greedy name group backtracks to leave the last dot and up to six letters or digits for
    /// group 4. Dotted words such as "file.txt" match as well and are broken the same way.
    /// </summary>
    private static readonly Regex UrlRegex = new(@"((?:https?|mailto|ftp):)?(\/\/)?([-\p{L}\d@:%._\-\+~#=]+)(\.[\p{L}\d]{1,6})", RegexOptions.IgnoreCase | RegexOptions.Compiled);

    /// <summary>
    /// Matches a whole markup tag, including quoted attribute values.
    /// </summary>
    private static readonly Regex HtmlTagRegex = new(@"<[^""'>]*(?:""[^""]*""[^""'>]*|'[^']*'[^""'>]*)*>", RegexOptions.Compiled);

    /// <summary>
    /// Returning true tells both removal handlers to skip any further handling of the emptied tag.
    /// </summary>
    private static bool RemoveNotAllowedTextContent(IElement tag)
    {
        if (NotAllowedTextContentTags.Contains(tag.TagName.ToLower()))
        {
            tag.InnerHtml = string.Empty;
            return true;
        }

        return false;
    }
}
