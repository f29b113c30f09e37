/*
 * Looks up the presentation for a DCType, or returns all of them; neither result is null.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
    public interface IDCPresentationFactory
    {
        [NotNull]
        IDCPresentation Get(DCType dcType);
        [NotNull]
        IDCPresentation[] GetAll();
    }
}
