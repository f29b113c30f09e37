/*
 * Filter returns certificates taken from the given sequence, and GetMismatchDescriptions returns
 * text lines for one certificate; both results are marked never null.
 */
using System.Collections.Generic;

using TelnoVik.LIT.Cryptography;

namespace TelnoVik.LIT.ReportsSender.Gui.CertificateForm
{
    public interface ICertificatesFiltrator
    {
        [NotNull]
        IEnumerable<Certificate> Filter([NotNull] IEnumerable<Certificate> certificates);
        [NotNull]
        List<string> GetMismatchDescriptions([NotNull] Certificate certificate);
    }
}
