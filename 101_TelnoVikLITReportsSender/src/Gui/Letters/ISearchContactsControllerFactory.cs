/*
 * Builds an ISearchContactsController from the IOrganization passed to Create.
 */
using TelnoVik.LIT.KELite.Core.Data.Subjects;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public interface ISearchContactsControllerFactory
    {
        ISearchContactsController Create(IOrganization organization);
    }
}
