/*
 * Contact dialog view plus a toggle for the filter button's enabled state.
 */
namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public interface ISearchContactsView : ILetterContactsView
    {
        bool FilterButtonEnabled { get; set; }
    }
}
