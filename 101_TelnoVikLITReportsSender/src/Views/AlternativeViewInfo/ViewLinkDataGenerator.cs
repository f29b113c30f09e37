/*
 * Builds ViewLinkData pairs whose display text is the caption wrapped in double braces, matching
 * the placeholders in view texts. The tag is a prefix optionally followed by data in single
 * braces, the same format ViewLinkDataParser splits and checks. For example,
 * CreateHelpLinkData("техподдержку", topic) gives the text {{техподдержку}} and the tag
 * __help__{topic}. Each public method rejects null arguments with an ArgumentException naming the
 * parameter.
 */
namespace TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo
{
    using System;

    internal class ViewLinkDataGenerator : IViewLinkDataGenerator
    {
        public ViewLinkData CreateDocumentLinkData(string documentName, Guid documentId)
        {
            if (documentName == null)
            {
                throw new ArgumentException("Не задано название документа", "documentName");
            }

            // The "D" format writes the Guid as 32 hex digits with hyphens, which the parser's
            // Guid constructor accepts.
            return this.CreateLinkData(documentName, "__document__", documentId.ToString("D"));
        }

        public ViewLinkData CreateUrlLinkData(string text, string url)
        {
            if (text == null)
            {
                throw new ArgumentException("Не задан текст для ссылки", "text");
            }

            if (url == null)
            {
                throw new ArgumentException("Не задан адрес для ссылки", "url");
            }

            return this.CreateLinkData(text, "__url__", url);
        }

        public ViewLinkData CreateHelpLinkData(string text, string helpPage)
        {
            if (text == null)
            {
                throw new ArgumentException("Не задан текст для ссылки нв статью справки", "text");
            }

            if (helpPage == null)
            {
                throw new ArgumentException("Не задана страница справки", "helpPage");
            }

            return this.CreateLinkData(text, "__help__", helpPage);
        }

        /// <summary>
        /// This link has no data, so its tag is the bare prefix __unreceived_error__.
        /// </summary>
        public ViewLinkData CreateUnreceivedDocumentErrorLinkData(string text)
        {
            if (text == null)
            {
                throw new ArgumentException("Не задан текст ссылки для сообщения об ошибке", "text");
            }

            return this.CreateLinkData(text, "__unreceived_error__");
        }

        private ViewLinkData CreateLinkData(string linkText, string linkTagPrefix, string linkTagData = null)
        {
            return new ViewLinkData(
                "{{" + linkText + "}}",
                this.CreateLinkTag(linkTagPrefix, linkTagData));
        }

        /// <summary>
        /// When data is null the braces are left out, which the parser reads as a tag made of only
        /// a prefix.
        /// </summary>
        private string CreateLinkTag([NotNull] string linkTagPrefix, [CanBeNull] string linkTagData)
        {
            return linkTagData != null
                       ? linkTagPrefix + "{" + linkTagData + "}"
                       : linkTagPrefix;
        }
    }
}
