/*
 * RequestContacts returns a list of LetterContact; no nullability is declared.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data.Subjects;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public interface IAddressBookController
    {
        IList<LetterContact> RequestContacts();
    }
}
