/*
 * Decides from a non-null DC presentation whether the connection form is needed.
 */
using TelnoVik.LIT.ReportsSender.Presentation;

namespace TelnoVik.LIT.ReportsSender.Gui.EDOKConnection
{
    public interface IEDOKConnectionFormDisplayDetector
    {
        bool NeedToShow([NotNull] IDCPresentation dcPresentation);
    }
}
