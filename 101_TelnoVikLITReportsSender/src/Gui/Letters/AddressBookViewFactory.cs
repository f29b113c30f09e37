/*
 * Creates a new AddressBookView for each call.
 */
namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public class AddressBookViewFactory : IAddressBookViewFactory
    {
        public IAddressBookView Create()
        {
            return new AddressBookView();
        }
    }
}
