using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.Gui.AccountComboBox
{
    /// <summary>
    /// A choice of one of the accounts: each drawn as its title and, under it, its head organization's INN-KPP; a
    /// switched-off account in grey.
    /// </summary>
    public class AccountComboBox : CueComboBox
    {
        public AccountComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            DrawMode = DrawMode.OwnerDrawVariable;
        }

        /// <summary>The text shown while no account is chosen.</summary>
        public string Cue
        {
            get => CueText;
            set => CueText = value;
        }

        [CanBeNull]
        public IAccount SelectedAccount => (SelectedItem as AccountItem)?.Account;

        /// <summary>Offers the accounts, ordered by title; the switched-off ones only when asked.</summary>
        public void SetAccountsList([NotNull] IEnumerable<IAccount> accounts, bool includeDisabled)
        {
            BeginUpdate();
            try
            {
                Items.Clear();
                foreach (var account in accounts.Where(account => includeDisabled || !account.Disabled).OrderBy(account => account.Title, StringComparer.CurrentCultureIgnoreCase))
                    Items.Add(new AccountItem(account));
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>Chooses the account (by its id); nothing for null or an account not offered.</summary>
        public void SelectAccount([CanBeNull] IAccount account)
        {
            SelectedItem = account == null ? null : Items.Cast<AccountItem>().FirstOrDefault(item => item.Account.Id == account.Id);
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);
            e.ItemHeight = e.Index < 0 ? Font.Height + 4 : Font.Height * 2 + 6;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && Items[e.Index] is AccountItem item)
            {
                var selected = (e.State & DrawItemState.Selected) != 0;
                var color = selected ? SystemColors.HighlightText : item.Account.Disabled ? SystemColors.GrayText : SystemColors.ControlText;
                var inComboBox = (e.State & DrawItemState.ComboBoxEdit) != 0;
                TextRenderer.DrawText(e.Graphics, item.ToString(), Font, new Point(e.Bounds.X + 2, e.Bounds.Y + 2), color);
                if (!inComboBox)
                    TextRenderer.DrawText(e.Graphics, item.Details, Font, new Point(e.Bounds.X + 12, e.Bounds.Y + Font.Height + 4), selected ? color : SystemColors.GrayText);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }

        private class AccountItem
        {
            public AccountItem(IAccount account)
            {
                Account = account;
            }

            public IAccount Account { get; }

            /// <summary>The head organization's INN-KPP, and that the account is switched off.</summary>
            public string Details
            {
                get
                {
                    var head = Account.FindHeadOrganization();
                    var innKpp = head == null ? "нет головной организации" : "ИНН-КПП " + head.GetInnKpp();
                    return Account.Disabled ? innKpp + ", отключена" : innKpp;
                }
            }

            public override string ToString() => Account.Title ?? Account.Login ?? Account.Id.ToString();
        }
    }
}
