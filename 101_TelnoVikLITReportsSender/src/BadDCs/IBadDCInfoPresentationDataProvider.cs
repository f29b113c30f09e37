/*
 * Contract for the display data of an IBadDCInfo: GetMainTransaction picks a main transaction
 * first, and that transaction is then passed back with the same item to build its title and
 * tooltip text.
 */
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.BadDCs
{
    public interface IBadDCInfoPresentationDataProvider
    {
        [NotNull]
        IBadTransactionInfo GetMainTransaction([NotNull] IBadDCInfo badDC);

        [NotNull]
        string GetTitle([NotNull] IBadDCInfo badDC, [NotNull] IBadTransactionInfo mainTransaction);

        [NotNull]
        string GetToolTipText([NotNull] IBadDCInfo badDC, [NotNull] IBadTransactionInfo mainTransaction);
    }
}
