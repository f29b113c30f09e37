/*
 * Single-operation contract returning a contact list that is never null.
 */
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public interface ISearchContactsController
    {
        /// <summary>
        /// CA1024 is suppressed so this stays a method; an empty list, never null, means no
        /// contacts.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        [NotNull]
        IList<LetterContact> RequestContacts();
    }
}
