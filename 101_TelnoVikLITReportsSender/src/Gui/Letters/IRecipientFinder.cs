/*
 * Maps a non-null organization to a LetterContact; the result carries no NotNull annotation.
 */
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public interface IRecipientFinder
    {
        LetterContact Find([NotNull] IOrganization organization);
    }
}
