/*
 * Two option enums for HTML sanitizing: one for how much markup to keep, one for how URLs are
 * broken up.
 */
namespace TelnoVik.Talk.Common.Data.Sanitize
{
    public enum TalkHtmlSanitizeMode
    {
        PlainText,
        KeepBaseHtml,
    }

    public enum TalkHtmlSanitizeUrlBreakMode
    {
        None,
        ReplaceUrlBase,
        AddWhiteSpace,
        AddWordJoin,
    }
}
