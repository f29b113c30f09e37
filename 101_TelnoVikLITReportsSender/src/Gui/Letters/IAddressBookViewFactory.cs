/*
 * Declares a single-method factory that hands out an IAddressBookView instance.
 */
namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public interface IAddressBookViewFactory
    {
        IAddressBookView Create();
    }
}
