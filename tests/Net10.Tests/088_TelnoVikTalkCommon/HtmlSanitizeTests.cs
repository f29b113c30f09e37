/*
 * Checks TalkHtmlSanitizer in its two modes: KeepBaseHtml, with an allowed link host and an
 * allowed tag list, and PlainText.
 */
using TelnoVik.Talk.Common.Data.Sanitize;
using Xunit;

namespace Tests.TelnoVikTalkCommon;

public class HtmlSanitizeTests
{
    [Fact]
    public void Html_mode_keeps_allowed_tags_and_drops_scripts_and_handlers()
    {
        // Only b and a are allowed, and only links to the single listed host. The i tag is removed
        // but its text stays, and the b tag loses its onclick handler.
        var sanitizer = TalkHtmlSanitizer.Init(TalkHtmlSanitizeMode.KeepBaseHtml, new[] { "talk.example.ru" }, new[] { "b", "a" });

        var result = sanitizer.Sanitize("<b onclick=\"x()\">bold</b><script>alert(1)</script><i>it</i> <a href=\"https://talk.example.ru/r/1\">room</a>");

        Assert.Contains("<b>bold</b>", result);
        Assert.DoesNotContain("script", result);
        Assert.DoesNotContain("onclick", result);
        Assert.DoesNotContain("<i>", result);
        Assert.Contains("it", result);
        Assert.Contains("href=\"https://talk.example.ru/r/1\"", result);
    }

    [Fact]
    public void Html_mode_keeps_an_allowed_link_whose_path_has_a_dot()
    {
        // A dot in the link path, as in plan.pdf, must not get the link dropped.
        var sanitizer = TalkHtmlSanitizer.Init(TalkHtmlSanitizeMode.KeepBaseHtml, new[] { "talk.example.ru" }, new[] { "a" });

        var result = sanitizer.Sanitize("<a href=\"https://talk.example.ru/files/plan.pdf\">plan</a>");

        Assert.Contains("href=\"https://talk.example.ru/files/plan.pdf\"", result);
    }

    [Fact]
    public void Plain_text_mode_strips_every_tag()
    {
        var sanitizer = TalkHtmlSanitizer.Init(TalkHtmlSanitizeMode.PlainText);

        // Both the tags and the style block's contents are removed; only text content remains.
        var result = sanitizer.Sanitize("<p>one</p><style>p{}</style><div><b>two</b></div>");

        Assert.DoesNotContain("<", result);
        Assert.DoesNotContain("p{}", result);
        Assert.Contains("one", result);
        Assert.Contains("two", result);
    }
}
