/*
 * Builds a never-null alternative view description for an unreceived document.
 */
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo
{
    public interface IUnreceivedDocumentViewInfoFactory
    {
        [NotNull]
        IAlternativeViewInfo Create(UnreceivedDocument unreceivedDocument);
    }
}
