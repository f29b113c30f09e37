/*
 * Turns one array of BadDCInfo into three separate strings: clipboard text, error text and hint
 * text, each marked never null.
 */
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.BadDCs
{
    public interface IBadDCInformationProvider
    {
        [NotNull]
        string GetClipboardText([NotNull] BadDCInfo[] badDCs);

        [NotNull]
        string GetErrorText([NotNull] BadDCInfo[] badDCs);

        [NotNull]
        string GetHintText([NotNull] BadDCInfo[] badDCs);
    }
}
