/*
 * Declares a modal contact-picking dialog: text properties set captions and the filter, Contacts
 * supplies the list, and SelectedContacts holds the choice.
 */
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data.Subjects;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public interface ILetterContactsView
    {
        /// <summary>
        /// Carries no arguments, so any filter text has to be read from FilterValue.
        /// </summary>
        event System.Action FilterButtonClick;

        DialogResult ShowDialog();
        void Notify(string message);

        string FilterButtonText { get; set; }
        string DialogCaption { get; set; }
        string DecriptionCaption { get; set; }
        string Description { get; set; }

        System.Collections.Generic.IList<LetterContact> Contacts { get; set; }

        /// <summary>
        /// Annotated NotNull, so an empty list, not null, represents no selection.
        /// </summary>
        [NotNull]
        System.Collections.Generic.IList<LetterContact> SelectedContacts { get; set; }

        string FilterValue { get; set; }
        string FilterHint { get; set; }
        bool MultiSelection { get; set; }
    }
}
