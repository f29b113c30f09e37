/*
 * Builds a BadDCInfoPresentation from one BadDCInfo; both the input and the result are marked
 * never null.
 */
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.BadDCs
{
    public interface IBadDCInfoPresentationFactory
    {
        [NotNull]
        BadDCInfoPresentation Create([NotNull] BadDCInfo badDC);
    }
}
