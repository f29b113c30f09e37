using System;

using TelnoVik.LIT.KELite.Core.Data.Subjects;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    /// <summary>
    ///     Интерфейс диалога из адресной книги выбора контакта получателя письма
    /// </summary>
    public interface IAddressBookView : ILetterContactsView
    {
        event Action FilterChanged;
        event Action Delete;
        event Action Insert;

        /// <summary>
        /// Predicate that decides whether a contact counts as active in the list.
        /// </summary>
        Func<LetterContact, bool> IsContactActive { get; set; }
    }
}
