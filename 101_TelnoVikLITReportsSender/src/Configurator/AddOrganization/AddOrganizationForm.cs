/*
 * Collects an organization's name, INN, KPP and owning account, then hands a new
 * OrganizationPresentation to the controller. The constructor wires the validation rules and input
 * handlers. Init then picks the account, hides the account row when only one enabled account
 * exists, and prefills the fields. The save, shown and close paths each report an event with the
 * same eventId to the metrics sender. Saving runs every registered rule first and stops if any
 * fails.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Metrics.Organizations;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;
using TelnoVik.LIT.ReportsSender.Gui;

namespace TelnoVik.LIT.ReportsSender.Configurator.AddOrganization
{
	public partial class AddOrganizationForm : AddOrganizationFormBase, IAddOrganizationForm
	{
		/// <summary>
		/// Both dependencies are required. InitErrorProvider must run after InitializeComponent
		/// because it attaches handlers and rules to the designer-created controls.
		/// </summary>
		public AddOrganizationForm([NotNull] IAddOrganizationController controller, [NotNull] IOrganizationMetricsSender organizationMetricsSender, Guid eventId)
		{
			if(controller == null)
				throw new ArgumentNullException("controller");
			this.controller = controller;
			this.organizationMetricsSender = organizationMetricsSender ?? throw new ArgumentNullException("organizationMetricsSender");
			this.eventId = eventId;
			InitializeComponent();
			InitErrorProvider();

			// Masked boxes can put the caret inside the trailing prompt area on click; the shared
			// handler pulls it back to the end of the typed digits.
			innTextBox.MouseDown += MaskedTextBox_MouseDown;
			kppTextBox.MouseDown += MaskedTextBox_MouseDown;
		}

		public void Init([CanBeNull] AccountPresentation selectedAccount, [NotNull] System.Collections.Generic.IList<AccountPresentation> allAccounts, [CanBeNull] string organizationName = null, [CanBeNull] InnKpp innKpp = null, string caller = null)
		{
			if(allAccounts == null)
				throw new ArgumentNullException("allAccounts");
			SetAccount(selectedAccount, allAccounts);

			// The selection is hidden only for exactly one account that is enabled. A single
			// disabled account keeps the combo visible, so accountDisabledLabel can warn about it.
			HideAccountSelection = allAccounts.Count == 1 && allAccounts[0].Disabled == false;
			if(!HideAccountSelection)
			{
				accountComboBox.SetAccountsList(allAccounts.Select(presentation => presentation.Account), true);
				accountComboBox.SelectAccount(account?.Account);
				// The account rule is registered only when the combo is in use, so the hidden
				// layout never fails on an empty combo.
				InitAccountErrorProvider();
			}
			else
			{
				accountLabel.Visible = accountComboBox.Visible = false;
				// The designer fixes MinimumSize and MaximumSize to the same value, so both shrink
				// together by the measured height of the removed account rows.
				var size = new Size(Width, Height - MeasureAccountBlockHeight());
				MinimumSize = MaximumSize = size;
			}
			if(organizationName != null)
				nameTextBox.Text = organizationName;
			if(innKpp != null)
			{
				innTextBox.Text = innKpp.Inn;
				// A null or empty KPP is shown as an empty box.
				kppTextBox.Text = string.IsNullOrEmpty(innKpp.Kpp) ? string.Empty : innKpp.Kpp;
			}
			if(caller != null)
				this.caller = caller;
		}

		public bool HideAccountSelection { get; private set; }

		/// <summary>
		/// Take(2) is enough to tell one enabled account from several. With no selection and
		/// [disabled A, enabled B], the result is B. With two enabled accounts it stays null and
		/// the user must choose.
		/// </summary>
		private void SetAccount([CanBeNull] AccountPresentation selectedAccount, [NotNull] System.Collections.Generic.IList<AccountPresentation> allAccounts)
		{
			account = selectedAccount;
			var enabledAccounts = allAccounts.Where(a => !a.Disabled).Take(2).ToList();
			if(account == null && enabledAccounts.Count == 1)
				account = enabledAccounts[0];
		}

		private void MaskedTextBox_MouseDown(object sender, EventArgs eventArgs)
		{
			var textBox = sender as MaskedTextBox;
			if(textBox == null)
				return;
			var textLength = textBox.Text.Length;
			if(textBox.SelectionStart > textLength)
				textBox.Select(textLength, 0);
		}

		/// <summary>
		/// Rules sharing an error label are kept in this order, so the empty, format and checksum
		/// checks for INN and the empty and format checks for KPP report through one label each.
		/// TextChanged checks Change rules, and Leave runs CheckRules for that control.
		/// </summary>
		private void InitErrorProvider()
		{
			nameTextBox.TextChanged += OnControlValue_Changed;
			innTextBox.TextChanged += OnInnValue_Changed;
			innTextBox.Leave += OnControlValue_Entered;
			kppTextBox.TextChanged += OnControlValue_Changed;
			kppTextBox.Leave += OnControlValue_Entered;
			customErrorProvider.AddRule(nameTextBox, () => !IsValidName(), "Не заполнено название организации", nameErrorLabel, ValidationType.Change);
			customErrorProvider.AddRule(innTextBox, () => !IsNotEmptyInn(), "Не заполнен ИНН", innErrorLabel, ValidationType.Change);
			customErrorProvider.AddRule(innTextBox, () => !IsValidInnFormat(), "ИНН должен содержать 10 или 12 цифр", innErrorLabel, ValidationType.All);
			customErrorProvider.AddRule(innTextBox, () => !isValidInnChecksum(), "Неверно указан ИНН", innErrorLabel, ValidationType.All);
			customErrorProvider.AddRule(kppTextBox, () => !IsNotEmptyKpp(), "Не заполнен КПП", kppErrorLabel, ValidationType.Change);
			customErrorProvider.AddRule(kppTextBox, () => !IsValidKppFormat(), "КПП должен содержать 9 цифр", kppErrorLabel, ValidationType.All);
		}

		private void InitAccountErrorProvider()
		{
			customErrorProvider.AddRule(accountComboBox, () => !IsNotEmptyAccount(), "Не выбран пользователь", accountErrorLabel, ValidationType.All);
		}

		/// <summary>
		/// INN length toggles kppTextBox.Enabled, which both KPP rules read, so KPP is re-checked
		/// on every INN change.
		/// </summary>
		private void OnInnValue_Changed(object sender, EventArgs e)
		{
			OnControlValue_Changed(innTextBox, e);
			OnControlValue_Changed(kppTextBox, e);
		}

		private void OnControlValue_Changed(object sender, EventArgs e)
		{
			customErrorProvider.CheckRulesIsOK((Control)sender, ValidationType.Change);
		}

		private void OnControlValue_Entered(object sender, EventArgs e)
		{
			// Leaving a field by moving focus to the cancel button skips the checks, so cancelling
			// doesn't flash errors first.
			if(ActiveControl != CancelButton)
				customErrorProvider.CheckRules((Control)sender);
		}

		private void AccountComboBox_SelectedValueChanged(object sender, EventArgs e)
		{
			customErrorProvider.CheckRulesIsOK(accountComboBox, ValidationType.Change);
			accountDisabledLabel.Visible = accountComboBox.SelectedAccount == null ? false : accountComboBox.SelectedAccount.Disabled;
		}

		private bool IsValidName()
		{
			return !string.IsNullOrEmpty(nameTextBox.Text.Trim());
		}

		private bool IsNotEmptyInn()
		{
			return !string.IsNullOrEmpty(innTextBox.Text);
		}

		private bool IsValidInnFormat()
		{
			return IsValidInnOrgFormat() || IsValidInnEntFormat();
		}

		/// <summary>
		/// An empty INN passes both format checks, so only the "not filled" message appears for it.
		/// </summary>
		private bool IsValidInnOrgFormat()
		{
			return !IsNotEmptyInn() || Regex.Match(innTextBox.Text, "^\\d{10}$").Success;
		}

		private bool IsValidInnEntFormat()
		{
			return !IsNotEmptyInn() || Regex.Match(innTextBox.Text, "^\\d{12}$").Success;
		}

		/// <summary>
		/// Only 10-digit and 12-digit INNs reach InnChecker. Any other length returns true here and
		/// is left to the format rule.
		/// </summary>
		private bool isValidInnChecksum()
		{
			var inn = innTextBox.Text;
			if(IsNotEmptyInn())
			{
				if(IsValidInnOrgFormat())
					return InnChecker.IsValidOrgInn(inn);
				if(IsValidInnEntFormat())
					return InnChecker.IsValidEntInn(inn);
			}
			return true;
		}

		private bool IsNotEmptyKpp()
		{
			// A disabled KPP, meaning an INN longer than 10 characters, counts as filled and as
			// well formatted.
			return !kppTextBox.Enabled || !string.IsNullOrEmpty(kppTextBox.Text);
		}

		private bool IsValidKppFormat()
		{
			return !kppTextBox.Enabled || !IsNotEmptyKpp() || Regex.Match(kppTextBox.Text, "^\\d{9}$").Success;
		}

		private bool IsNotEmptyAccount()
		{
			return accountComboBox.SelectedAccount != null;
		}

		private void saveButton_Click(object sender, EventArgs e)
		{
			// The click event is sent before validation, so failed attempts are reported as well.
			organizationMetricsSender.SubmitClickButtonAddEvent(eventId);

			if(!customErrorProvider.CheckRules())
				return;
			var inn = innTextBox.Text;
			// When the KPP box is disabled, any text left in it is discarded.
			var kpp = kppTextBox.Enabled ? kppTextBox.Text : string.Empty;
			var name = nameTextBox.Text.Trim();
			// With the account selection hidden, the combo was never filled, so the account chosen
			// by SetAccount is used instead.
			var organizationPresentation = OrganizationPresentation.CreateNew(HideAccountSelection ? account.Account : accountComboBox.SelectedAccount, inn, kpp, name);

			controller.CreateOrganization(this, organizationPresentation, caller);
		}

		private void innTextBox_TextChanged(object sender, EventArgs e)
		{
			// Up to 10 characters, including an empty or partly typed INN, keeps KPP enabled. The
			// 11th digit disables it. While the text changes, Mono gives it with its prompt characters.
			kppTextBox.Enabled = innTextBox.Text.Trim().Length <= 10;
		}

		private void numericTextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Control characters such as Backspace pass through, and every other non-digit key is
			// swallowed.
			var isValid = char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar);
			e.Handled = !isValid;
		}

		private int MeasureAccountBlockHeight()
		{
			using(var g = CreateGraphics())
			{
				var comboHeight = g.MeasureBiggestChar(accountComboBox.Font).Height;
				var labelHeight = g.MeasureBiggestChar(accountErrorLabel.Font).Height;
				var margin = parametersPanel.Margin;
				// For example, a panel margin of 4 on each side adds (4 + 4 + 1) * 2 = 18 pixels
				// to the two font heights.
				return (int)(comboHeight + labelHeight) + (margin.Top + margin.Bottom + 1) * 2;
			}
		}

		private void AddOrganizationForm_Shown(object sender, EventArgs e)
		{
			organizationMetricsSender.SubmitShownAddOrgWindow(eventId);
		}

		private void AddOrganizationForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Only user-initiated closes are reported here. Closes by code, such as IForm.Close,
			// send nothing.
			if (e.CloseReason == CloseReason.UserClosing)
				organizationMetricsSender.SubmitClickButtonCloseEvent(eventId);
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			organizationMetricsSender.SubmitClickButtonCloseEvent(eventId);
		}

		#region IAddOrganizationForm

		/// <summary>
		/// These explicit IForm members forward to the inherited Form members, so callers holding
		/// the interface get the normal Form behaviour.
		/// </summary>
		event CancelEventHandler IForm.Closing
		{
			add { Closing += value; }
			remove { Closing -= value; }
		}

		void IForm.Activate()
		{
			Activate();
		}

		void IForm.Close()
		{
			Close();
		}

		DialogResult IForm.ShowDialog(IWin32Window parent)
		{
			return ShowDialog(parent);
		}

		bool IForm.Visible
		{
			get { return Visible; }
		}

		#endregion

		private AccountPresentation account;
		private string caller;
		private readonly IAddOrganizationController controller;
		private readonly IOrganizationMetricsSender organizationMetricsSender;
		private readonly Guid eventId;
		private readonly CustomErrorProvider customErrorProvider = new CustomErrorProvider();
	}
}
