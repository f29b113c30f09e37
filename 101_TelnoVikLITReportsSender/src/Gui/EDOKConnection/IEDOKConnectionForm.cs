/*
 * Shows, or attempts to show, the form over a non-null owner control.
 */
namespace TelnoVik.LIT.ReportsSender.Gui.EDOKConnection
{
    public interface IEDOKConnectionForm
    {
        void TryToShow([NotNull] System.Windows.Forms.Control owner);
    }
}
