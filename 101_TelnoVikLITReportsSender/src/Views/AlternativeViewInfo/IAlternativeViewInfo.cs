/*
 * Read-only content for an alternative view: title, text, error data, and sequences of links and
 * buttons.
 */
using System.Collections.Generic;

namespace TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo
{
    public interface IAlternativeViewInfo
    {
        string Title { get; }
        string Text { get; }
        ViewErrorData ErrorData { get; }
        IEnumerable<ViewLinkData> Links { get; }
        IEnumerable<ViewButtonData> Buttons { get; }
    }
}
