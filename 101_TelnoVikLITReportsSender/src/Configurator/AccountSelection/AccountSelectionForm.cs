/*
 * Lets the user pick one account from a modal list, shown as organization name, INN-KPP and group
 * name, and reports the result through SelectedAccount or GetChosenOrDefault. The constructor
 * builds a presentation for each account, keeps a map from presentation back to account, and fills
 * the list from that map. Selecting a row enables OK; OK or a double-click stores the row's
 * presentation, sets DialogResult to OK and closes. "Назад" clears the choice. SelectedAccount is
 * the only way back from a presentation to its account.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Configurator.AccountSelection
{
    public partial class AccountSelectionForm : Form
    {
        /// <summary>
        /// Set only when a row is taken. Reset to null by cancel, so a cancelled dialog reports no
        /// choice.
        /// </summary>
        private AccountSelectionPresentation chosenAccountSelectionPresentation;
        /// <summary>
        /// Stays null when the parameterless constructor is used, so SelectedAccount then always
        /// returns null.
        /// </summary>
        private readonly Dictionary<AccountSelectionPresentation, IAccount> accountsByPresentation;

        public AccountSelectionForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The choice of one of the program's accounts, each shown by its head organization (the account's title when
        /// it has none); the dialog ends with OK once one is chosen, and <see cref="SelectedAccount"/> holds it.
        /// </summary>
        public AccountSelectionForm([NotNull] IAccount[] accounts)
            : this()
        {
            if (accounts == null)
                throw new ArgumentNullException(nameof(accounts));
            Text = "Выбор учетной записи";
            // ToDictionary throws ArgumentException if two accounts produce presentations that
            // compare equal.
            accountsByPresentation = accounts.ToDictionary(CreatePresentation);
            SetAccountsToSelect(accountsByPresentation.Keys.ToArray());
        }

        /// <summary>The account chosen among those the form was made with; null until one is chosen.</summary>
        [CanBeNull]
        public IAccount SelectedAccount =>
            chosenAccountSelectionPresentation != null && accountsByPresentation != null
                ? accountsByPresentation[chosenAccountSelectionPresentation]
                : null;

        /// <summary>
        /// Identifiers missing on a non-server account or a headless account fall back to
        /// Guid.Empty. The name falls back from the head's title to the account's title to an empty
        /// string. The INN-KPP falls back to an empty pair.
        /// </summary>
        private static AccountSelectionPresentation CreatePresentation(IAccount account)
        {
            var head = account.FindHeadOrganization();
            var serverAccount = account as IServerAccount;
            return new AccountSelectionPresentation(serverAccount?.PortalUserId ?? Guid.Empty, serverAccount?.AbonentId ?? Guid.Empty,
                                                    serverAccount?.UserId ?? Guid.Empty, account.GroupName, head?.OrganizationId ?? Guid.Empty,
                                                    head?.Title ?? account.Title ?? string.Empty, head?.GetInnKpp() ?? new InnKpp(string.Empty, string.Empty));
        }

        // ReSharper disable MemberHidesStaticFromOuterClass

        [SuppressMessage("ReSharper", "ParameterHidesMember")]
        public void SetAccountsToSelect([NotNull] AccountSelectionPresentation[] accountPresentations)
        {
            // ReSharper restore MemberHidesStaticFromOuterClass

            if (accountPresentations == null)
                throw new ArgumentNullException("accountPresentations");

            // Suppresses repainting while the list is refilled. The finally block guarantees
            // painting resumes even if building an item throws.
            accountsListView.BeginUpdate();
            try
            {
                accountsListView.Items.Clear();
                foreach (var accountPresentation in accountPresentations)
                {
                    // The presentation is kept in Tag so a chosen row can be mapped back through
                    // accountsByPresentation.
                    var item = new ListViewItem
                        {
                            Text = accountPresentation.MainOrgName,
                            Tag = accountPresentation
                        };
                    item.SubItems.Add(accountPresentation.MainOrgInnKpp.ToShortString());
                    item.SubItems.Add(accountPresentation.GroupName ?? string.Empty);

                    accountsListView.Items.Add(item);
                }
            }
            finally
            {
                accountsListView.EndUpdate();
            }
        }

        [CanBeNull]
        public AccountSelectionPresentation GetChosenOrDefault()
        {
            return chosenAccountSelectionPresentation;
        }

        #region Components events

        private void okButton_Click(object sender, EventArgs e)
        {
            // First() would throw on an empty selection. It is not guarded because OK is enabled
            // only while a row is selected, and Enter (AcceptButton) clicks it only when enabled.
            var selectedItem = accountsListView.SelectedItems.Cast<ListViewItem>().First();
            SetChosenAccountPresentation(selectedItem);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // The button's DialogResult is Cancel, so the dialog ends as cancelled with no chosen
            // presentation.
            chosenAccountSelectionPresentation = null;
            Close();
        }

        private void accountsListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // The event fires for the row losing selection and for the row gaining it, so Enabled
            // follows the last change. OK stays enabled on a switch and goes disabled when the
            // selection is cleared.
            okButton.Enabled = e.IsSelected;
        }

        private void accountsListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double-click outside any row leaves nothing selected, hence the null check instead
            // of First().
            var selectedItem = accountsListView.SelectedItems.Cast<ListViewItem>().FirstOrDefault();
            if (selectedItem == null)
                return;
            SetChosenAccountPresentation(selectedItem);
        }

        private void SetChosenAccountPresentation(ListViewItem item)
        {
            chosenAccountSelectionPresentation = item.Tag as AccountSelectionPresentation;
            // Setting DialogResult ends a modal ShowDialog. The explicit Close also covers a form
            // shown modelessly.
            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion
    }
}
