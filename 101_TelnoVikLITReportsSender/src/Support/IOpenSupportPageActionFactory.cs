/*
 * Creates a non-null OpenSupportPageAction for a required parent form.
 */
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Support
{
    public interface IOpenSupportPageActionFactory
    {
        [NotNull]
        OpenSupportPageAction Create([NotNull] Form parentForm);
    }
}
