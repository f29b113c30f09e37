/*
 * Single-method factory producing ISearchContactsView instances for the search contacts dialog.
 */
namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public interface ISearchContactsViewFactory
    {
        ISearchContactsView Create();
    }
}
