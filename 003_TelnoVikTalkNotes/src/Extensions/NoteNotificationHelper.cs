/*
 * Turns note markdown into sanitized HTML for notifications. PrepareAsHtml runs a fixed chain.
 * Markdig renders the markdown with custom code-block, quote, inline-code and task-list renderers,
 * and empty paragraphs become line breaks. A sanitizer built from the domain URLs then keeps only
 * the listed tags and the style attribute, and the custom checkbox tags are swapped for inline
 * 18x15 img tags. The images go in after sanitizing because img is not among the allowed tags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using AngleSharp.Dom;

using Markdig;
using Markdig.Extensions.EmphasisExtras;
using Markdig.Helpers;
using Markdig.Renderers;
using Markdig.Renderers.Html.Inlines;

using TelnoVik.Talk.Common.Data.Sanitize;
using TelnoVik.Talk.Notes.Extensions.HtmlRenders;
using TelnoVik.Talk.Notes.Extensions.HtmlRenders.CustomTaskListExtension;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Notes.Extensions
{
    public static class NoteNotificationHelper
    {
        private const string CheckedImageSrc = "data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAABIAAAAPCAMAAADeWG8gAAAAIGNIUk0AAHomAACAhAAA+gAAAIDoAAB1MAAA6mAAADqYAAAXcJy6UTwAAAC3UExURdHm9kyf4hSB3BOB3ByF3Hy46PT5/P///06g4hOA2xqE3KbP7xWC3BB/22+y6RaC3G2x6hKA3COJ3ZHE7Fil4xOA3G2x6SCH3aDM7vb7/HW16B+H3ZzK7vb6/Ia+6hqF3X666WOr5RKA2x2G3ZjH7YrA6xmE3Lna8uv1+mit5ZPF7I3C7DSS38Pf9Pf7/BuF3BGA3DaT38He85TG7B2F3CiL3h6G3RWB3A9/26fP8NDm9Uyf4fT6/GaMhXoAAAABYktHRAcWYYjrAAAACXBIWXMAABYlAAAWJQFJUiTwAAAAB3RJTUUH6QYXBQAibLr5YwAAAJNJREFUGNNNz9kSwiAMBVAMrVS0WlpRUWvVuu/7/v/fJdGhkKfMmZtMQkgJTFHPLzPGSFABa7yKVAOnwjqSjTQ0RS6JOGnKsOWQaHdUtyCK0uunAw6GsuFonE/UdEYN0Xi+WK7Umuu0SYnNdpcme5wv1h+Op/NFgksgrjcJlu7YSvo/5fG7PpDuj0+k19uS5380fQGYdQvRKs7+yQAAACV0RVh0ZGF0ZTpjcmVhdGUAMjAyNS0wNi0yM1QwNDo1OTowNyswMDowMK9hbYQAAAAldEVYdGRhdGU6bW9kaWZ5ADIwMjUtMDYtMjNUMDQ6NTk6MDcrMDA6MDDePNU4AAAAKHRFWHRkYXRlOnRpbWVzdGFtcAAyMDI1LTA2LTIzVDA1OjAwOjM0KzAwOjAwZpq3lAAAAABJRU5ErkJggg==";
        private const string UncheckedImageSrc = "data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAABIAAAAPCAAAAADM7cDOAAAAIGNIUk0AAHomAACAhAAA+gAAAIDoAAB1MAAA6mAAADqYAAAXcJy6UTwAAAACYktHRAD/h4/MvwAAAAlwSFlzAAAWJQAAFiUBSVIk8AAAAAd0SU1FB+kGFwUAImy6+WMAAABhSURBVBjTtdC9DkBQDEDh07oMYiIkeP+nMlrvdkkQUoPfxOxs/aa2MvZBODItWwXXz3V8EoNPC3BD3VxC3oUClOQWImeAYrwSQPn0O8l7PPZaHthWAVzm7b5xnCpAvp/YAXv6GTFRcMsiAAAAJXRFWHRkYXRlOmNyZWF0ZQAyMDI1LTA2LTIzVDA0OjU5OjA4KzAwOjAwWSkdbQAAACV0RVh0ZGF0ZTptb2RpZnkAMjAyNS0wNi0yM1QwNDo1OTowOCswMDowMCh0pdEAAAAodEVYdGRhdGU6dGltZXN0YW1wADIwMjUtMDYtMjNUMDU6MDA6MzQrMDA6MDBmmreUAAAAAElFTkSuQmCC";
        /// <summary>
        /// Full img markup put in place of a checked checkbox tag; the alt text "[x]" stands in
        /// wherever the image is not shown.
        /// </summary>
        private const string CheckedImage = "<img src=\"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAABIAAAAPCAMAAADeWG8gAAAAIGNIUk0AAHomAACAhAAA+gAAAIDoAAB1MAAA6mAAADqYAAAXcJy6UTwAAAC3UExURdHm9kyf4hSB3BOB3ByF3Hy46PT5/P///06g4hOA2xqE3KbP7xWC3BB/22+y6RaC3G2x6hKA3COJ3ZHE7Fil4xOA3G2x6SCH3aDM7vb7/HW16B+H3ZzK7vb6/Ia+6hqF3X666WOr5RKA2x2G3ZjH7YrA6xmE3Lna8uv1+mit5ZPF7I3C7DSS38Pf9Pf7/BuF3BGA3DaT38He85TG7B2F3CiL3h6G3RWB3A9/26fP8NDm9Uyf4fT6/GaMhXoAAAABYktHRAcWYYjrAAAACXBIWXMAABYlAAAWJQFJUiTwAAAAB3RJTUUH6QYXBQAibLr5YwAAAJNJREFUGNNNz9kSwiAMBVAMrVS0WlpRUWvVuu/7/v/fJdGhkKfMmZtMQkgJTFHPLzPGSFABa7yKVAOnwjqSjTQ0RS6JOGnKsOWQaHdUtyCK0uunAw6GsuFonE/UdEYN0Xi+WK7Umuu0SYnNdpcme5wv1h+Op/NFgksgrjcJlu7YSvo/5fG7PpDuj0+k19uS5380fQGYdQvRKs7+yQAAACV0RVh0ZGF0ZTpjcmVhdGUAMjAyNS0wNi0yM1QwNDo1OTowNyswMDowMK9hbYQAAAAldEVYdGRhdGU6bW9kaWZ5ADIwMjUtMDYtMjNUMDQ6NTk6MDcrMDA6MDDePNU4AAAAKHRFWHRkYXRlOnRpbWVzdGFtcAAyMDI1LTA2LTIzVDA1OjAwOjM0KzAwOjAwZpq3lAAAAABJRU5ErkJggg==\" width=\"18\" height=\"15\" alt=\"[x]\">";
        /// <summary>
        /// Unchecked counterpart of CheckedImage, with alt text "[ ]".
        /// </summary>
        private const string UncheckedImage = "<img src=\"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAABIAAAAPCAAAAADM7cDOAAAAIGNIUk0AAHomAACAhAAA+gAAAIDoAAB1MAAA6mAAADqYAAAXcJy6UTwAAAACYktHRAD/h4/MvwAAAAlwSFlzAAAWJQAAFiUBSVIk8AAAAAd0SU1FB+kGFwUAImy6+WMAAABhSURBVBjTtdC9DkBQDEDh07oMYiIkeP+nMlrvdkkQUoPfxOxs/aa2MvZBODItWwXXz3V8EoNPC3BD3VxC3oUClOQWImeAYrwSQPn0O8l7PPZaHthWAVzm7b5xnCpAvp/YAXv6GTFRcMsiAAAAJXRFWHRkYXRlOmNyZWF0ZQAyMDI1LTA2LTIzVDA0OjU5OjA4KzAwOjAwWSkdbQAAACV0RVh0ZGF0ZTptb2RpZnkAMjAyNS0wNi0yM1QwNDo1OTowOCswMDowMCh0pdEAAAAodEVYdGRhdGU6dGltZXN0YW1wADIwMjUtMDYtMjNUMDU6MDA6MzQrMDA6MDBmmreUAAAAAElFTkSuQmCC\" width=\"18\" height=\"15\" alt=\"[ ]\">";

        /// <summary>
        /// Tag allowlist handed to the sanitizer. The two custom checkbox tags are listed so they
        /// outlive sanitizing and the regexes below can still find them.
        /// </summary>
        private static readonly string[] AllowedTags =
        {
            TagNames.H1,
            TagNames.H2,
            TagNames.H3,
            TagNames.H4,
            TagNames.H5,
            TagNames.H6,
            TagNames.Ul,
            TagNames.Ol,
            TagNames.Li,
            TagNames.BlockQuote,
            TagNames.Em,
            TagNames.Del,
            TagNames.Strong,
            TagNames.P,
            TagNames.Br,
            TagNames.Pre,
            TagNames.Code,
            CustomTagNames.TalkCheckboxImgChecked,
            CustomTagNames.TalkCheckboxImgUnchecked
        };

        /// <summary>
        /// Style is the only attribute handed to the sanitizer as allowed.
        /// </summary>
        private static readonly string[] AllowedAttributes =
        {
            AttributeNames.Style
        };

        /// <summary>
        /// Matches one bare custom checked tag pair; a tag carrying attributes does not match. The
        /// lazy group stops at the first closing tag, so two items stay separate, and Singleline
        /// lets the content span lines. For example, "&lt;talk-checkbox-img-checked&gt;Buy
        /// milk&lt;/talk-checkbox-img-checked&gt;" becomes the checked img followed by "Buy milk".
        /// </summary>
        private static readonly Regex CheckedImgReplaceRegex = new Regex(
            pattern: $@"<{CustomTagNames.TalkCheckboxImgChecked}>(.*?)</{CustomTagNames.TalkCheckboxImgChecked}>",
            options: RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Same as the checked pattern, but for the unchecked tag.
        /// </summary>
        private static readonly Regex UncheckedImgReplaceRegex = new Regex(
            pattern: $@"<{CustomTagNames.TalkCheckboxImgUnchecked}>(.*?)</{CustomTagNames.TalkCheckboxImgUnchecked}>",
            options: RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Null or empty markdown returns an empty string before domainAddresses is read. Otherwise
        /// domainAddresses must not be null, since Select runs on it. The sanitizer is built anew
        /// on every call.
        /// </summary>
        public static string PrepareAsHtml(string markdown, IEnumerable<UserDomainAddress> domainAddresses)
        {
            if (string.IsNullOrEmpty(markdown))
                return string.Empty;

            var sanitizer = TalkHtmlSanitizer.Init(
                TalkHtmlSanitizeMode.InlinedContent,
                domainAddresses.Select(da => da.Url).ToArray(),
                AllowedTags,
                AllowedAttributes);
            // Trims whitespace around the rendered HTML before the empty-paragraph swap and
            // sanitizing.
            var trimmedMarkdown = MarkdownToHtml(markdown).Trim();
            // Empty paragraphs become br before sanitizing, and br is on the allowlist. The
            // checkbox images are added only after sanitizing, since neither img nor src is
            // allowed.
            var html = sanitizer.Sanitize(ReplaceEmptyLinesToLineBreakers(trimmedMarkdown));
            return ReplaceCheckboxesToImages(html);
        }

        /// <summary>
        /// Builds a fresh pipeline on each call, with emphasis extras (strikethrough output matches
        /// the allowed del tag) and the custom task-list extension. It renders into a StringWriter
        /// that the using block disposes.
        /// </summary>
        private static string MarkdownToHtml(string markdown)
        {
            var pipeline = new MarkdownPipelineBuilder()
                           .UseEmphasisExtras(EmphasisExtraOptions.Default)
                           .Use<TaskListExtension>()
                           .Build();

            using (var writer = new StringWriter())
            {
                var renderer = new HtmlRenderer(writer);
                // Replace swaps the existing default renderer of that type for the custom one.
                renderer.ObjectRenderers.Replace<Markdig.Renderers.Html.CodeBlockRenderer>(new CustomCodeBlockRenderer());
                renderer.ObjectRenderers.Replace<Markdig.Renderers.Html.QuoteBlockRenderer>(new CustomQuoteBlockRenderer());
                renderer.ObjectRenderers.Replace<CodeInlineRenderer>(new CustomCodeInlineRenderer());
                // Lets the pipeline's extensions register their renderers on this hand-built
                // renderer; without it the task-list extension would not take part in rendering.
                pipeline.Setup(renderer);

                var document = Markdown.Parse(markdown, pipeline);
                renderer.Render(document);

                writer.Flush();
                return writer.ToString();
            }
        }

        /// <summary>
        /// Only the exact string "&lt;p&gt;&lt;/p&gt;" is replaced, so
        /// "&lt;p&gt;a&lt;/p&gt;&lt;p&gt;&lt;/p&gt;&lt;p&gt;b&lt;/p&gt;" becomes
        /// "&lt;p&gt;a&lt;/p&gt;&lt;br&gt;&lt;p&gt;b&lt;/p&gt;"; an empty paragraph with whitespace
        /// or attributes stays.
        /// </summary>
        private static string ReplaceEmptyLinesToLineBreakers(string html) => html.Replace("<p></p>", "<br>");

        /// <summary>
        /// Each pass puts the matching img before the captured inner content through $1, keeping
        /// the item's text after its image.
        /// </summary>
        private static string ReplaceCheckboxesToImages(string html)
        {
            html = CheckedImgReplaceRegex.Replace(html, $"{CheckedImage}$1");
            html = UncheckedImgReplaceRegex.Replace(html, $"{UncheckedImage}$1");
            return html;
        }
    }
}
