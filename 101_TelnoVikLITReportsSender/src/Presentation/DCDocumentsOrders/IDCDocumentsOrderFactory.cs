/*
 * Builds a DCDocumentsOrder for a given IDC; neither argument nor result is null.
 */
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders
{
    public interface IDCDocumentsOrderFactory
    {
        [NotNull]
        DCDocumentsOrder Create([NotNull] IDC dc);
    }
}
