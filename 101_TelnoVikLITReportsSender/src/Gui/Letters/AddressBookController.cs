/*
 * Runs the address book dialog: RequestContacts builds a new view, fills it with every contact
 * whose InAddressBook flag is set and blocks in ShowDialog until the user closes it. While the
 * dialog is open, the view's events call back into this controller to filter the list, add
 * contacts found through the search controller, or remove selected ones. Adding and removing
 * change the flag through the letter contact utility and then reload the list from it. Contacts
 * listed in deprecatedContacts stay visible but are reported to the view as inactive. Each handler
 * relies on the view field, so RequestContacts must run before any of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Utility;

using TelnoVik.LIT.KELite.Tools.Extensions;

using TelnoVik.LIT.KELite.Tools.Exceptions;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public class AddressBookController : IAddressBookController
    {
        /// <summary>
        /// Rejects any null argument up front, so later handlers can use these fields without
        /// checks.
        /// </summary>
        public AddressBookController([NotNull] IAddressBookViewFactory viewFactory,
                                     [NotNull] ILetterContactUtility letterContactUtility,
                                     [NotNull] ISearchContactsController additionalContactsController,
                                     [NotNull] LetterContact[] deprecatedContacts)
        {
            if(viewFactory == null)
                throw new ArgumentNullException("viewFactory");
            if(letterContactUtility == null)
                throw new ArgumentNullException("letterContactUtility");
            if(additionalContactsController == null)
                throw new ArgumentNullException("additionalContactsController");
            if(deprecatedContacts == null)
                throw new ArgumentNullException("deprecatedContacts");
            this.viewFactory = viewFactory;
            this.letterContactUtility = letterContactUtility;
            this.additionalContactsController = additionalContactsController;
            this.deprecatedContacts = deprecatedContacts;
        }

        /// <summary>
        /// A new view is created on every call, and the view field always points to the most recent
        /// one.
        /// </summary>
        public IList<LetterContact> RequestContacts()
        {
            view = viewFactory.Create();
            view.DialogCaption = "Адресная книга";
            view.DecriptionCaption = "Адресная книга";
            view.Description = "В адресную книгу автоматически добавляются получатели, которым вы писали.";
            view.FilterHint = "Поиск по адресной книге: введите название или код получателя";
            view.FilterButtonText = "Очистить поле";
            // Single selection means the result list holds at most one contact.
            view.MultiSelection = false;
            view.FilterValue = string.Empty;
            // The view uses this delegate to gray out deprecated contacts and to keep OK disabled
            // while one is selected.
            view.IsContactActive = IsContactActive;
            view.FilterChanged += FilterChanged;
            view.FilterButtonClick += ResetFilterButtonClick;
            view.Insert += AddContacts;
            view.Delete += DeleteContacts;
            // If the address book is empty, the view gets a notice and no list is assigned.
            UpdateContacts(GetAllInAddressBook(), AddressBookEmptyMessage);
            // Any result other than OK, including Cancel or closing the window, returns an empty
            // read-only list instead of the selection.
            return view.ShowDialog() != System.Windows.Forms.DialogResult.OK
                       ? new List<LetterContact>().AsReadOnly()
                       : view.SelectedContacts;
        }

        /// <summary>
        /// A contact is active unless its ContactId matches a deprecated contact's ContactId. For
        /// example, with deprecated IDs {A, B}, contact B is inactive and contact C is active.
        /// </summary>
        private bool IsContactActive(LetterContact contact)
        {
            return !Array.Exists(deprecatedContacts, deprecatedContact => deprecatedContact.ContactId == contact.ContactId);
        }

        private void FilterChanged()
        {
            // Each change reloads the full address book from the utility before filtering, so the
            // result never depends on a previous filter.
            var contacts = GetAllInAddressBook().Where(contact => contact.IsSuitable(view.FilterValue)).ToArray();
            // If nothing matches, the not-found notice is shown rather than an empty list.
            UpdateContacts(contacts, NotFoundMessage);
        }

        private void ResetFilterButtonClick()
        {
            CheckView();
            // Only the filter value is reset here; any list update depends on the view raising
            // FilterChanged afterwards.
            view.FilterValue = string.Empty;
        }

        /// <summary>
        /// Opens the search dialog and marks whatever it returns as in the address book.
        /// </summary>
        private void AddContacts()
        {
            var contacts = additionalContactsController.RequestContacts();
            // An empty result, for example from a cancelled search, leaves the flags and the list
            // unchanged.
            if(contacts.IsEmpty())
                return;
            ChangeContact(contacts, true);
            // Selecting the new contact is done only when exactly one was added. With several
            // added contacts the selection is left as it is.
            if(contacts.Count == 1)
            {
                view.SelectedContacts = contacts;
            }
        }

        /// <summary>
        /// Clears the address book flag on the current selection and then reloads the list.
        /// </summary>
        private void DeleteContacts()
        {
            CheckView();
            ChangeContact(view.SelectedContacts, false);
        }

        /// <summary>
        /// Sets the flag and then reloads every flagged contact. The current filter text is not
        /// applied again to the reloaded list.
        /// </summary>
        private void ChangeContact(IEnumerable<LetterContact> contacts, bool inAddressBook)
        {
            letterContactUtility.SetAddressBookFlag(contacts, inAddressBook);
            UpdateContacts(GetAllInAddressBook(), AddressBookEmptyMessage);
        }

        /// <summary>
        /// Throws if no view exists. A non-empty list replaces the view's contacts; an empty one
        /// only shows the message, and Contacts is not assigned.
        /// </summary>
        private void UpdateContacts(IList<LetterContact> contacts, string message)
        {
            CheckView();
            if(contacts.Count > 0)
                view.Contacts = contacts;
            else
                view.Notify(message);
        }

        private LetterContact[] GetAllInAddressBook()
        {
            return letterContactUtility.GetAll().Where(contact => contact.InAddressBook).ToArray();
        }

        /// <summary>
        /// Throws FieldIsNullException when a handler runs before RequestContacts has created a
        /// view.
        /// </summary>
        private void CheckView()
        {
            if(view == null)
                throw new FieldIsNullException("view");
        }

        private IAddressBookView view;
        private readonly IAddressBookViewFactory viewFactory;
        private readonly ILetterContactUtility letterContactUtility;
        private readonly ISearchContactsController additionalContactsController;
        private readonly LetterContact[] deprecatedContacts;

        private const string AddressBookEmptyMessage = "Адресная книга пуста. Добавьте получателя с помощью кнопки \"Добавить в адресную книгу\".";
        private const string NotFoundMessage = "В адресной книге ничего не найдено. Добавьте получателя с помощью кнопки \"Добавить в адресную книгу\" или проверьте условия поиска.";
    }
}
