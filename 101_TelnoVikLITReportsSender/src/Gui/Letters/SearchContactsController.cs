/*
 * Drives the recipient search dialog: it shows the view, starts an asynchronous search on a
 * filter-button click and fills the list when results arrive. The button's text is the state that
 * decides whether a click starts or cancels a search. Results are narrowed to regional and
 * national PFR units, capped at MaxSearchResult and placed after the additional contacts that
 * match the filter. The view field is set only by RequestContacts, so handlers fail with
 * FieldIsNullException if they fire earlier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using Kontur.KELite.Api.Client.V1.ControllingUnits;
using Kontur.KELite.Api.Client.V1.ControllingUnits.POCOs;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Exceptions;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public class SearchContactsController : ISearchContactsController
    {
        /// <summary>
        /// Builds a retriever on a new background worker with the fixed result cap.
        /// </summary>
        public SearchContactsController([NotNull] ISearchContactsViewFactory factory,
                                            [NotNull] IControllingUnitsClient controllingUnitsClient,
                                            [NotNull] IEnumerable<LetterContact> additionalContacts,
                                            [CanBeNull] IErrorHandler errorHandler)
            : this(factory,
                   additionalContacts,
                   new LetterContactsAsyncRetriever(new BackgroundWorkerWrapper(),
                                                    controllingUnitsClient,
                                                    errorHandler,
                                                    MaxSearchResult))
        {
        }

        public SearchContactsController([NotNull] ISearchContactsViewFactory factory,
                                            [NotNull] IEnumerable<LetterContact> additionalContacts,
                                            [NotNull] ILetterContactsAsyncRetriever letterContactsRetriever)
        {
            if (factory == null)
                throw new ArgumentNullException("factory");
            if (additionalContacts == null)
                throw new ArgumentNullException("additionalContacts");
            if(letterContactsRetriever==null)
                throw new ArgumentNullException("letterContactsRetriever");
            this.factory = factory;
            this.additionalContacts = additionalContacts;
            this.letterContactsRetriever = letterContactsRetriever;
            this.letterContactsRetriever.ContactsReceived+=ContactsReceived;
        }

        public IList<LetterContact> RequestContacts()
        {
            // Each call creates a new view and replaces the field, so results go to the most
            // recently shown view.
            view = factory.Create();
            view.DialogCaption = "Добавление получателя";
            view.DecriptionCaption = "Получатели";
            view.Description = "Чтобы найти получателей, ваш компьютер должен быть подключен к интернету.\nЧтобы писать в УПФР, для организации должна быть настроена отчетность ПФР.";
            view.FilterHint = "Поиск по всему списку получателей: введите название или код";
            view.MultiSelection = true;
            view.Contacts = new LetterContact[] {};
            view.FilterButtonClick+=view_FilterButtonClick;
            // A cancelled or closed dialog returns an empty read-only list, not null.
            if (view.ShowDialog() != DialogResult.OK)
                return new List<LetterContact>().AsReadOnly();
            return view.SelectedContacts;
        }

        private void ContactsReceived([CanBeNull] List<ControllingUnitDTO> cus)
        {
            CheckView();
            // The button returns to its search state after every completion, including failure and
            // cancellation.
            view.FilterButtonText = FindText;
            view.FilterButtonEnabled = true;
            // Null means the search failed or was cancelled. It is shown as "nothing found" with
            // an empty list.
            if (cus == null)
            {
                Notify(notFoundMessage);
                return;
            }
            var ksfrContacts = cus.Where(IsSuitableCU).ToList();
            // The cap counts only the PFR units left after filtering: 101 are rejected with the
            // too-many message, while 100 are shown. Additional contacts are not counted.
            if (ksfrContacts.Count > MaxSearchResult)
            {
                Notify(tooManyContactsMessage);
                return;
            }
            IEnumerable<LetterContact> ksfrLetterContacts = ksfrContacts
                .Select(cu => new LetterContact(cu));
            // Additional contacts are matched against the filter text as it reads now, which may
            // differ from the text the search started with.
            LetterContact[] contacts = additionalContacts.Where(IsSuitableAdditionalContact)
                .Concat(ksfrLetterContacts).ToArray();
            if (contacts.Length == 0)
            {
                Notify(notFoundMessage);
                return;
            }
            view.Contacts = contacts;
        }

        private void view_FilterButtonClick()
        {
            CheckView();
            // Any text other than FindText means a search is running. The click cancels it and
            // disables the button until ContactsReceived re-enables it.
            if (view.FilterButtonText != FindText)
            {
                letterContactsRetriever.Cancel();
                view.FilterButtonEnabled = false;
                return;
            }
            string filter = view.FilterValue.Trim();
            // An empty or whitespace-only filter starts no search and shows the too-many message.
            if (String.IsNullOrEmpty(filter))
            {
                Notify(tooManyContactsMessage);
                return;
            }
            view.Notify(searchInProgressMessage);
            view.FilterButtonText = StopText;
            letterContactsRetriever.Run(filter);
        }

        /// <summary>
        /// Every message also clears the list, so stale results never stay beside it.
        /// </summary>
        private void Notify(string message)
        {
            view.Notify(message);
            view.Contacts = new LetterContact[] {};
        }

        private bool IsSuitableCU(ControllingUnitDTO cu)
        {
            return cu.Type == ControllingUnitType.RegionalDepartmentPfr || cu.Type == ControllingUnitType.NationalDepartmentPfr;
        }

        private bool IsSuitableAdditionalContact(LetterContact contact)
        {
            return contact.IsSuitable(view.FilterValue);
        }

        private void CheckView()
        {
            if(view==null)
                throw new FieldIsNullException("view");
        }

        private const int MaxSearchResult = 100;
        private const string FindText = "Найти";
        private const string StopText = "Остановить";
        private const string tooManyContactsMessage = "Найдено слишком много получателей, удовлетворяющих условиям поиска. Задайте более точные условия.";
        private const string notFoundMessage = "Ничего не найдено";
        private const string searchInProgressMessage = "Подождите, идет поиск...";

        private readonly ISearchContactsViewFactory factory;
        private readonly IEnumerable<LetterContact> additionalContacts;
        private readonly ILetterContactsAsyncRetriever letterContactsRetriever;
        private ISearchContactsView view;
    }
}
