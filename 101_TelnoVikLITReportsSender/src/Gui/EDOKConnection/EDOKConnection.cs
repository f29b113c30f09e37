using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.ReportsSender.Actions;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;

namespace TelnoVik.LIT.ReportsSender.Gui.EDOKConnection
{
    /// <summary>
    /// The offer to connect to the electronic docflow with the pension fund is shown on the page of its reports while
    /// the user has not turned it off and no active account has an organization registered with the fund.
    /// </summary>
    public class EDOKConnectionFormDisplayDetector : IEDOKConnectionFormDisplayDetector
    {
        public EDOKConnectionFormDisplayDetector([NotNull] IReportsSenderSettingsProvider settingsProvider, [NotNull] IAccountUtility accountUtility)
        {
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
            this.accountUtility = accountUtility ?? throw new ArgumentNullException(nameof(accountUtility));
        }

        public bool NeedToShow(IDCPresentation dcPresentation)
        {
            return dcPresentation.DCType == DCType.Pfr
                   && settingsProvider.Settings.ShowEDOKConnectionForm
                   && !accountUtility.GetActiveAccounts().Any(account => account.PfrOrganizations.GetAll().Any(pfr => pfr.RegNumbers != null && pfr.RegNumbers.Length > 0));
        }

        private readonly IReportsSenderSettingsProvider settingsProvider;
        private readonly IAccountUtility accountUtility;
    }

    /// <summary>One offer window an action; the action is what its button does.</summary>
    public class EDOKConnectionFormSingleton : IEDOKConnectionFormSingleton
    {
        public EDOKConnectionFormSingleton([NotNull] IReportsSenderSettingsProvider settingsProvider)
        {
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
        }

        public IEDOKConnectionForm GetOrCreateFor(MainFormAction action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            if (!forms.TryGetValue(action, out var form) || form.IsDisposed)
                forms[action] = form = new EDOKConnectionForm(action, settingsProvider);
            return form;
        }

        private readonly IReportsSenderSettingsProvider settingsProvider;
        private readonly Dictionary<MainFormAction, EDOKConnectionForm> forms = new Dictionary<MainFormAction, EDOKConnectionForm>();
    }

    /// <summary>
    /// Tells how to connect to the electronic docflow with the pension fund (enter the organization's registration with
    /// the fund); its button runs the action that opens the organizations, its box turns the offer off.
    /// </summary>
    public class EDOKConnectionForm : FixedDialogForm, IEDOKConnectionForm
    {
        public EDOKConnectionForm([NotNull] MainFormAction action, [NotNull] IReportsSenderSettingsProvider settingsProvider)
            : base("Документооборот с ПФР", new Size(460, 170))
        {
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
            var textLabel = new Label
                {
                    Dock = DockStyle.Fill,
                    Padding = new Padding(10),
                    Text = "Чтобы отправлять сведения в ПФР, укажите для организации регистрационный номер в ПФР и код управления ПФР в настройках организации."
                };
            hideCheckBox = new CheckBox {Dock = DockStyle.Bottom, Text = "Больше не показывать", Padding = new Padding(10, 0, 0, 0)};
            var closeButton = new Button {Text = "Закрыть", DialogResult = DialogResult.Cancel};
            var connectButton = new Button {Text = "Указать данные ПФР", AutoSize = true, DialogResult = DialogResult.OK};
            var buttons = CreateButtonsRow(closeButton, connectButton);
            Controls.Add(textLabel);
            Controls.Add(hideCheckBox);
            Controls.Add(buttons);
            AcceptButton = connectButton;
            CancelButton = closeButton;
            FormClosed += (sender, args) =>
                {
                    if (hideCheckBox.Checked)
                    {
                        settingsProvider.Settings.ShowEDOKConnectionForm = false;
                        settingsProvider.Save();
                    }
                    if (DialogResult == DialogResult.OK)
                        action.Execute();
                };
        }

        /// <summary>Shows the offer over the owner, unless it is shown or turned off.</summary>
        public void TryToShow(Control owner)
        {
            if (Visible || !settingsProvider.Settings.ShowEDOKConnectionForm)
                return;
            ShowDialog(owner);
        }

        private readonly IReportsSenderSettingsProvider settingsProvider;
        private readonly CheckBox hideCheckBox;
    }
}
