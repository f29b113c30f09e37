/*
 * Creates an address-book controller for a given IOrganization.
 */
using TelnoVik.LIT.KELite.Core.Data.Subjects;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public interface IAddressBookControllerFactory
    {
        IAddressBookController Create(IOrganization organization);
    }
}
