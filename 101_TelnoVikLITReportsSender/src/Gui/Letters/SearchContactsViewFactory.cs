/*
 * Creates a new SearchContactsView for each call.
 */
namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public class SearchContactsViewFactory : ISearchContactsViewFactory
    {
        public ISearchContactsView Create()
        {
            return new SearchContactsView();
        }
    }
}
