/*
 * Search control that also exposes a WinForms UserControl.
 */
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Views.Search
{
    public interface ISearchPanel : ISearchControl
    {
        UserControl UserControl { get; }
    }
}
