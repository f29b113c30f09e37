/*
 * Splits a view link tag into a prefix and data and checks both, throwing a
 * ViewLinkDataArgumentException subclass on failure. The tag format is the one
 * ViewLinkDataGenerator produces.
 */
namespace TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo
{
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;

    internal class ViewLinkDataParser
    {
        /// <summary>
        /// Group 1 is the run of non-space characters before the brace and group 2 is everything up
        /// to the last closing brace, because .* is greedy. For example, __help__{topic} gives the
        /// prefix __help__ and the data topic.
        /// </summary>
        private const string viewLinkDataTagPattern = @"(\S+){(.*)}";
        private static readonly string[] KnownLinkPrefixes =
            {
                "__document__",
                "__url__",
                "__help__",
                "__unreceived_error__",
            };

        public ViewLinkDataParser(ViewLinkData viewLinkData)
        {
            // Only tags containing both brace characters are split. Any other tag is taken whole
            // as the prefix and leaves LinkData null.
            if (viewLinkData.Tag.Contains("{") && viewLinkData.Tag.Contains("}"))
            {
                var regexp = new Regex(viewLinkDataTagPattern, RegexOptions.IgnoreCase);
                var matches = regexp.Matches(viewLinkData.Tag);
                // Zero matches, for example when whitespace sits just before the brace, also fail
                // here.
                if (matches.Count != 1)
                {
                    throw new ViewLinkDataFormatException();
                }

                this.LinkPrefix = matches[0].Groups[1].Value;
                this.LinkData = matches[0].Groups[2].Value;
            }
            else
            {
                this.LinkPrefix = viewLinkData.Tag;
            }

            if (!KnownLinkPrefixes.Contains(this.LinkPrefix))
            {
                throw new ViewLinkDataUnknownPrefixException(this.LinkPrefix);
            }

            this.ValidateLinkData();
        }

        public string LinkPrefix { get; }

        public string LinkData { get; }

        /// <summary>
        /// Document data must parse as a Guid; a null or malformed value makes the constructor
        /// throw, which is rethrown as the document tag exception. URL and help data must contain
        /// something other than whitespace. Unreceived-error tags have no data check.
        /// </summary>
        private void ValidateLinkData()
        {
            switch (this.LinkPrefix)
            {
                case "__document__":
                    try
                    {
                        var _ = new Guid(this.LinkData);
                    }
                    catch (Exception)
                    {
                        throw new ViewLinkDataDocumentTagException();
                    }

                    break;

                case "__url__":
                    if (string.IsNullOrEmpty(this.LinkData) || string.IsNullOrEmpty(this.LinkData.Trim()))
                    {
                        throw new ViewLinkDataUrlTagException();
                    }

                    break;

                case "__help__":
                    if (string.IsNullOrEmpty(this.LinkData) || string.IsNullOrEmpty(this.LinkData.Trim()))
                    {
                        throw new ViewLinkDataHelpTagException();
                    }

                    break;
            }
        }
    }
}
