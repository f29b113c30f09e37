/*
 * Produces a never-null string of reference information for a given non-null IDC.
 */
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.Presentation.Fss
{
    public interface ICheckDocumentsReferenceInfoProvider
    {
        [NotNull]
        string Get([NotNull] IDC dc);
    }
}
