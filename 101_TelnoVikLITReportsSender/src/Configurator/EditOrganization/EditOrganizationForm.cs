/*
 * Lets the user edit one organization's reporting settings: the FNS certificate and warrant, the
 * PFR/SFR registration numbers, UPFR and certificates, and read-only FSS and Rosstat details. The
 * constructor wires controls and validation rules. Init must then be called with a model before
 * any handler runs, because every handler reads the model field. Handlers for the registration
 * number and the UPFR combo box share two flags, pfrAutoCompleteEnabled and
 * dataSourceChangeHandled, so each can fill in the other at most once. On save, three error
 * providers are checked, a new model is built from the controls, and both models go to the
 * controller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using JetBrains.Annotations;
using KE.API.KEService;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Metrics.Organizations;
using TelnoVik.LIT.KELite.Core.Service.ExternalServices;
using TelnoVik.LIT.KELite.Core.Service.Manager.Fss;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.Certificate.Helpers;
using TelnoVik.LIT.KELite.Tools.Data;
using TelnoVik.LIT.KELite.Tools.EnumDescription;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls;
using TelnoVik.LIT.KELite.Tools.ProcessWrapper;
using TelnoVik.LIT.KELite.Tools.Warrant;
using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.CertificateForm;
using TelnoVik.LIT.ReportsSender.Gui.TextBoxes;

namespace TelnoVik.LIT.ReportsSender.Configurator.EditOrganization
{
    public partial class EditOrganizationForm : EditOrganizationFormBase, IEditOrganizationForm
    {
        #region Fields

        private const string pfrDisabledText = "Отсутствует возможность отправки отчетности в Пенсионный Фонд.\nДля подключения услуги обратитесь в свой сервисный центр.";
        /// <summary>
        /// Matches two leading three-digit groups, so a registration number "087-001-123456" and a
        /// UPFR item text starting "087-001" both yield "087-001"; this shared prefix links the two
        /// fields.
        /// </summary>
        private const string upfrRegex = "^\\d{3}-\\d{3}";

        /// <summary>
        /// These three texts also act as identifiers: SetUpfrWarningMessage clears the warning
        /// label only when it still shows the same string.
        /// </summary>
        private const string warningAutoUpfr = "УПФР выбран автоматически";
        private const string warningAutoRegNumber = "Код подставлен автоматически в регистрационный номер";
        private const string warningUpfrRegNumberMismatch = "Код в регистрационном номере и название УПФР не совпадают";

        /// <summary>
        /// Fourteen digit cells; UpdateStatInfo trims this mask to the length of the stored OKPO.
        /// </summary>
        private const string okpoMask = "##############";

        /// <summary>
        /// Reset to false by UpfrCodeOnDataSourceChanged so that the first SelectedIndexChanged
        /// after each DataSource swap is swallowed and not treated as a user choice.
        /// </summary>
        private bool dataSourceChangeHandled;
        /// <summary>
        /// One-shot permission to fill in the UPFR from the registration number, or the reverse.
        /// Whichever handler uses it first clears it. UpdatePfrAndSfrInfo re-arms it only when no
        /// registration number is stored.
        /// </summary>
        private bool pfrAutoCompleteEnabled;
        /// <summary>
        /// One provider per section; saveButton_Click requires all of them to pass before saving.
        /// </summary>
        private readonly CustomErrorProvider pfrErrorProvider = new CustomErrorProvider();
        private readonly CustomErrorProvider fnsErrorProvider = new CustomErrorProvider();
        private readonly CustomErrorProvider fssErrorProvider = new CustomErrorProvider();
        private IEditOrganizationModel model;
        /// <summary>
        /// Raw bytes of the chosen warrant file, or null when none is chosen; UpdateWarrantPanel,
        /// WarrantIsRequired and the save model all read it.
        /// </summary>
        private byte[] warrantContent;
        /// <summary>
        /// Grey message panel placed in the same layout row as pfrLayoutPanel; only one of the two
        /// is visible at a time.
        /// </summary>
        private TableLayoutPanel pfrDisabledStub;
        /// <summary>
        /// Full unfiltered UPFR list, kept because FilterComboBoxAutocomplete replaces the combo
        /// box DataSource with filtered subsets.
        /// </summary>
        private PfrInspectionPresentation[] upfrItems;
        private readonly IEditOrganizationController editOrganizationController;
        private readonly IXslTransformer xslTransformer;
        private readonly IBrowser browser;
        private readonly IOrganizationMetricsSender organizationMetricsSender;
        private readonly IWarrantWebEditorUriProvider warrantWebEditorUriProvider;
        private readonly IFssValidator fssValidator;
        private readonly IWarrantTypeDetector warrantTypeDetector;
        private readonly CertificateHelper certificateHelper = new CertificateHelper();

        /// <summary>
        /// createWarrantLinkLabel_LinkClicked compares the label's current text with these two
        /// constants to pick which metric to send, so they must match what the certificate handler
        /// assigns.
        /// </summary>
        private const string orgCertificateLabelText = "Редактировать в «Контур-Экстерн»";
        private const string personCertificateLabelText = "Для подписи сертификатом физического лица заполните и отправьте доверенность";

        #endregion

        #region .ctor

        /// <summary>
        /// Only browser, organizationMetricsSender and warrantWebEditorUriProvider are
        /// null-checked. InitializeComponent must run before the Init* helpers because they attach
        /// to designer controls. No model exists yet, so nothing here may read it.
        /// </summary>
        public EditOrganizationForm(IEditOrganizationController editOrganizationController, bool hideFss, IWarrantTypeDetector warrantTypeDetector, IXslTransformer xslTransformer,
                                    [NotNull] IBrowser browser, [NotNull] IOrganizationMetricsSender organizationMetricsSender,
                                    [NotNull] IWarrantWebEditorUriProvider warrantWebEditorUriProvider)
        {
            this.editOrganizationController = editOrganizationController;
            this.warrantTypeDetector = warrantTypeDetector;
            this.xslTransformer = xslTransformer;
            this.browser = browser ?? throw new ArgumentNullException(nameof(browser));
            this.organizationMetricsSender = organizationMetricsSender ?? throw new ArgumentNullException(nameof(organizationMetricsSender));
            this.warrantWebEditorUriProvider = warrantWebEditorUriProvider ?? throw new ArgumentNullException(nameof(warrantWebEditorUriProvider));
            // Uses the same CertificateHelper instance as the certificate filters and the FSS
            // registration number lookup.
            fssValidator = new FssValidator(certificateHelper);
            InitializeComponent();
            InitSelectCertificateControl();
            InitPfrPanel();
            InitFssPanel(hideFss);
            InitErrorProvider();
            InitHelp();
        }

        #endregion

        #region IEditOrganizationForm

        /// <summary>
        /// The order matters. UpdatePfrAndSfrInfo fills the UPFR list and the registration numbers
        /// first, so the explicit PfrControlsValueChanged call afterwards sees final values. Layout
        /// is suspended so the many visibility changes cause one relayout.
        /// </summary>
        public void Init(IEditOrganizationModel modelNew)
        {
            SuspendLayout();
            model = modelNew;
            UpdateOrganizationInfo();
            UpdateFnsInfo(model.WarrantInfo);
            UpdatePfrAndSfrInfo();
            // Called with a null sender so that the second registration number box's visibility
            // and enabled state are set even if no TextChanged fired while loading.
            PfrControlsValueChanged(null, EventArgs.Empty);
            UpdateFssInfo();
            UpdateStatInfo();
            SetFormSize();
            ResumeLayout();
        }

        /// <summary>
        /// Set by the caller; when present, warrant link clicks send metrics tagged with it.
        /// Cleared when the form closes.
        /// </summary>
        public Guid? EventId { get; set; }

        #endregion

        #region Help

        private void InitHelp()
        {
            regnumHelpRunner.HelpLink = HelpTopics.FAQ_WhySecondRegNumber;
        }

        #endregion

        #region ErrorProvider

        private void InitErrorProvider()
        {
            InitFnsErrorProvider();
            InitPfrErrorProvider();
        }

        private void InitFnsErrorProvider()
        {
            // Runs in addition to warrantComboBox_SelectedIndexChanged wired in the designer, so a
            // state change both updates the panel and revalidates.
            warrantComboBox.SelectedIndexChanged += OnFnsControlValue_Changed;
            // The error is reported when the predicate returns true. Each predicate here is named
            // after the failing condition.
            fnsErrorProvider.AddRule(warrantComboBox, WarrantIsRequired, "Не выбран файл доверенности", warrantErrorLabel, ValidationType.All);
        }

        private void InitPfrErrorProvider()
        {
            // Both registration number rules write to regnumberErrorLabel, and both UPFR rules
            // below write to upfrErrorLabel, so one label shows whichever message applies.
            pfrErrorProvider.AddRule(mtbRegNumber, RegNumberIncompleted, "Не заполнен регистрационный номер", regnumberErrorLabel, ValidationType.All);
            pfrErrorProvider.AddRule(mtbRegNumber2, RegNumber2Incompleted, "Регистрационный номер должен содержать 12 цифр",
                                     regnumberErrorLabel, ValidationType.All);
            pfrErrorProvider.AddRule(cbUpfrCode, CheckUpfrIsWrongText, "Неверно указан УПФР", upfrErrorLabel, ValidationType.All);
            pfrErrorProvider.AddRule(cbUpfrCode, CheckUpfrIsNotSelected, "Не заполнено название УПФР", upfrErrorLabel, ValidationType.All);
            pfrErrorProvider.AddRule(pfrChiefSelectCertificateControl, PfrCertificateIsEmpty, "Не выбран сертификат", pfrCertificateErrorLabel, ValidationType.All);
        }

        #endregion

        #region UpdateModel

        private void UpdateOrganizationInfo()
        {
            var org = model.Organization;
            // Limits selectable certificates by the head organization's INN/KPP and this
            // organization's INN/KPP.
            selectCertificateControl.SetCertificatesFiltrator(new InnCertificatesFiltrator(certificateHelper, model.HeadOrgInnKpp,
                                                                                           model.Organization.GetInnKpp()));
            selectCertificateControl.CanChangeCertificate = true;
            // Falls back to the account certificate when the organization has no separate signing
            // certificate.
            selectCertificateControl.Certificate = org.SignCertificate != null ? org.SignCertificate : org.Account.Certificate;
            organizationNameLabel.Text = org.Title;
            // The tooltip repeats the title only when the label is cut off with an ellipsis;
            // otherwise it is removed.
            toolTip.SetToolTip(organizationNameLabel, organizationNameLabel.IsShowingEllipsis() ? org.Title : null);
            innKppTextBox.Text = org.GetInnKpp().ToString();
            if (!string.IsNullOrEmpty(model.MriCode))
                innKppTextBox.Text += " (Код МРИ: " + model.MriCode + ")";

            HideFssRegnumWarningLabel();

            // Clears every error and warning label left from a previous Init, so a reused form
            // starts clean.
            regnumberErrorLabel.Visible =
                upfrWarningLabel.Visible =
                upfrErrorLabel.Visible =
                pfrCertificateErrorLabel.Visible =
                fssRegnumErrorLabel.Visible =
                fssCertificateErrorLabel.Visible =
                fssRegnumMismatchErrorLabel.Visible =
                warrantErrorLabel.Visible = false;
        }

        private void UpdateFnsInfo(WarrantInfo warrantInfo)
        {
            warrantContent = warrantInfo.WarrantContent;
            // Selects the combo box item for the stored warrant state; its SelectedIndexChanged
            // handlers then refresh the warrant panel.
            warrantComboBox.SelectLastItemBy(warrantInfo.NeedWarrantState);
        }

        private void InitSelectCertificateControl()
        {
            // For a certificate that is neither a legal entity's nor an individual businessman's,
            // the warrant state is forced to Server and the combo box is hidden. The link then
            // tells the user to send a warrant. Otherwise the combo box returns and the link edits
            // the warrant.
            selectCertificateControl.CertificateChanged += certificate =>
                {
                    if (!certificateHelper.IsLegalEntityOrIndividualBusinessman(certificate))
                    {
                        warrantComboBox.SelectLastItemBy(NeedWarrantState.Server);
                        warrantComboBox.Visible = false;
                        createWarrantLinkLabel.Text = personCertificateLabelText;
                        // LinkArea counts characters of personCertificateLabelText, so editing
                        // that text requires updating these indices. The same holds for (0, 32)
                        // and orgCertificateLabelText below.
                        createWarrantLinkLabel.LinkArea = new LinkArea(42, 34);
                        return;
                    }
                    warrantComboBox.Visible = true;
                    createWarrantLinkLabel.Text = orgCertificateLabelText;
                    createWarrantLinkLabel.LinkArea = new LinkArea(0, 32);
                };
        }

        #region Pfr And Sfr

        /// <summary>
        /// The stub is added to the same layoutPanel row as pfrLayoutPanel; UpdatePfrAndSfrInfo
        /// later shows exactly one of them.
        /// </summary>
        private void InitPfrPanel()
        {
            pfrDisabledStub = CreatePfrDisabledStub();
            pfrDisabledStub.Font = new Font(pfrDisabledStub.Font, FontStyle.Regular);
            var row = layoutPanel.GetRow(pfrLayoutPanel);
            layoutPanel.Controls.Add(pfrDisabledStub, 0, row);

            // A certificate change revalidates the PFR rules with the certificate control as the
            // changed control.
            pfrChiefSelectCertificateControl.CertificateChanged += certificate => OnPfrControlValue_Changed(pfrChiefSelectCertificateControl, EventArgs.Empty);
        }


        #region Fns

        /// <summary>
        /// Detects the warrant type from the stored bytes and picks the matching XSLT. It renders
        /// HTML and opens it as a temporary file named after the type's description. Only the open
        /// step is inside the try block.
        /// </summary>
        private void showWarrantLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var warrantType = WarrantTypeResolver.GetWarrantType(new MemoryData(warrantContent));
            var xslt = WarrantXsltResourceProvider.GetXslt(warrantType);
            var html = xslTransformer.Transform(warrantContent.ToDataWithSize(), xslt, null);
            try
            {
                // The HTML string is written with the Windows-1251 encoding helper.
                CommandShellWrapper.OpenTemporaryFile(warrantType.GetEnumDescription() + ".html", TelnoVik.LIT.KELite.Tools.RussianEncodings.Enc1251.GetBytes(html));
            }
            catch (Exception ex)
            {
                ErrorInfoForm.ShowException(ex);
            }
        }

        #endregion

        private void SetPfrCertificateFiltrator()
        {
            var innKpp = model.Organization.GetInnKpp();
            pfrChiefSelectCertificateControl.SetCertificatesFiltrator(new InnCertificatesFiltrator(certificateHelper, innKpp,
                                                                                                   model.HeadOrgInnKpp));
        }

        /// <summary>
        /// Turns auto-complete off before assigning DataSource and SelectedItem, so loading a
        /// stored UPFR does not overwrite the registration number. Setting DataSource raises
        /// DataSourceChanged, the next SelectedIndexChanged is swallowed, and later selections run
        /// the mismatch check.
        /// </summary>
        private void UpdatePfrAndSfrInfo()
        {
            SetPfrCertificateFiltrator();

            pfrAutoCompleteEnabled = false;
            // An array snapshot is bound so later filtering cannot change the model's list.
            cbUpfrCode.DataSource = model.UpfrList.ToArray();
            if (model.Upfr == null)
            {
                // With no stored UPFR, both text and selection are cleared so the combo box shows
                // its cue text.
                cbUpfrCode.Text = "";
                cbUpfrCode.SelectedItem = null;
            }
            else
            {
                cbUpfrCode.SelectedItem = model.Upfr;
            }

            // Copies the bound items before any filtering, so upfrItems holds the complete list.
            upfrItems = new PfrInspectionPresentation[cbUpfrCode.Items.Count];
            cbUpfrCode.Items.CopyTo(upfrItems, 0);

            var info = model.Organization.PfrInfo;
            var representation = model.Organization.PfrInfoRepresentation;
            if (info != null)
            {
                var regNumbers = info.RegNumbers;
                // Only the first two stored registration numbers are shown; any further ones are
                // not displayed.
                mtbRegNumber.Text = regNumbers.Length >= 1 ? regNumbers[0] : "";
                mtbRegNumber2.Text = regNumbers.Length > 1 ? regNumbers[1] : "";
                pfrChiefSelectCertificateControl.Certificate = info.ChiefCertificate;
                // Auto-complete is allowed only when PFR info exists without any registration
                // number, or when there is no PFR info at all.
                pfrAutoCompleteEnabled = regNumbers.Length == 0;
            }
            else
            {
                pfrAutoCompleteEnabled = true;
            }

            UpdateSfrInfo();

            layoutPanel.SuspendLayout();
            var isActive = info != null;
            pfrLayoutPanel.Visible = isActive;
            pfrDisabledStub.Visible = !isActive;
            pfrTitleWarningLabel.Text = representation.PfrAreaActionText;
            // The title warning is shown only when the representation supplies non-empty text.
            pfrTitleWarningLabel.Visible = pfrTitleWarningLabel.Text != "";
            layoutPanel.ResumeLayout();

            // выполняем проверку несоответствия УПФР и регистрационного номера-1 после завершения MVP-инициализации формы в конструкторе
            CheckUpfrRegNumberMismatch();
        }

        private void UpdateSfrInfo()
        {
            var sfrInfo = model.Organization.SfrInfo;
            // A null SFR info leaves the SFR certificate empty.
            sfrSignCertSelectCertificateControl.Certificate = sfrInfo == null ? null : sfrInfo.Certificate;
        }

        #endregion

        #region Fss

        /// <summary>
        /// With hideFss the whole FSS section is removed. Otherwise its certificate and
        /// registration number controls stay visible but disabled, so FSS data is shown read-only.
        /// </summary>
        private void InitFssPanel(bool hideFss)
        {
            if (hideFss)
            {
                HideFssInfo();
                return;
            }
            fssSelectCertificateControl.Enabled = false;
            fssRegnumCellTextBox.Enabled = false;
        }

        private void UpdateFssInfo()
        {
            // Uses the same filter arguments as the main certificate control in
            // UpdateOrganizationInfo.
            fssSelectCertificateControl.SetCertificatesFiltrator(new InnCertificatesFiltrator(certificateHelper, model.HeadOrgInnKpp, model.Organization.GetInnKpp()));
            var fssInfo = model.Organization.FssInfo;
            if (fssInfo != null)
            {
                fssRegnumCellTextBox.Text = fssInfo.RegNumber;
                fssSelectCertificateControl.Certificate = fssInfo.Certificate;
                HideFssRegnumWarningLabel();
            }
            else
            {
                // Without FSS info both FSS fields are cleared, so no values remain from an
                // earlier Init.
                fssRegnumCellTextBox.Text = "";
                fssSelectCertificateControl.Certificate = null;
            }
        }

        /// <summary>
        /// Collapses the spacer row above the FSS title to zero and shrinks the form by the removed
        /// heights. With designer sizes that is the 10-pixel spacer plus the 79-pixel panel plus
        /// the 17-pixel title, so 106 pixels.
        /// </summary>
        private void HideFssInfo()
        {
            var titleRow = layoutPanel.GetRow(fssTitleLabel);
            // A title in row 0 has no spacer row above it, so none is collapsed.
            if (titleRow > 0)
            {
                var spacerRow = layoutPanel.RowStyles[titleRow - 1];
                spacerRow.SizeType = SizeType.Absolute;
                Height -= (int)spacerRow.Height;
                spacerRow.Height = 0;
            }
            Height -= fssLayoutPanel.Height + fssTitleLabel.Height;
            separator2Label.Visible = false;
            fssTitleLabel.Visible = false;
            fssLayoutPanel.Visible = false;
        }

        #endregion

        #region Stat

        private void UpdateStatInfo()
        {
            statCertificateControl.Certificate = null;
            // Shows fixed text instead of a certificate, since Rosstat reporting uses the FNS
            // certificate.
            statCertificateControl.CertificateText = "Используется сертификат из реквизитов отчетности ФНС";
            statInspectionDigitalCellTextBox.Text = model.Organization.StatInspection;
            var okpo = model.Organization.Okpo;
            // "12345678" gives length 8 and the mask "########". A null or empty value, or one
            // longer than 14, keeps the full 14-cell mask.
            var length = string.IsNullOrEmpty(okpo) || okpo.Length > okpoMask.Length ? okpoMask.Length : okpo.Length;
            okpoDigitalCellTextBox.CellMask = okpoMask.Substring(0, length);
            okpoDigitalCellTextBox.Text = okpo;
        }

        #endregion

        private void SetFormSize()
        {
            // On a working area taller than MaximumSize (774 in the designer), the form opens at
            // maximum size; otherwise at the minimum of 541. It is then centred.
            var scrArea = Screen.FromControl(this).WorkingArea;
            Size = scrArea.Height > MaximumSize.Height ? MaximumSize : MinimumSize;
            CenterToScreen();
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// The file is accepted only if the warrant type detector recognises its stream; the bytes
        /// are then read again from the file. Cancelling the dialog or rejecting the file keeps the
        /// previous warrantContent.
        /// </summary>
        private void changeWarrantButton_Click(object sender, EventArgs e)
        {
            try
            {
                var selectFile = new OpenFileDialog {Title = "Выберите файл"};
                if (selectFile.ShowDialog(this) == DialogResult.OK)
                {
                    var fileData = new FileData(selectFile.FileName);
                    using (var fileWarrantStream = fileData.GetStream())
                    {
                        if (warrantTypeDetector.CanDetectWarrantType(fileWarrantStream))
                        {
                            warrantContent = fileData.ReadAllBytes();
                        }
                        else
                        {
                            MessageBox.Show(this, @"Данный файл не является файлом установленного формата, содержащим информацию о доверенности.", @"Ошибка",
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                // Refreshes the panel so the button caption and the show link reflect whether a
                // file is now chosen.
                UpdateWarrantPanel();
            }
            catch(Exception exception)
            {
                ErrorInfoForm.ShowException(exception);
            }
            // Revalidates outside the try, so the warrant error label updates even after an
            // exception.
            OnFnsControlValue_Changed(warrantComboBox, EventArgs.Empty);
        }

        /// <summary>
        /// Both registration number boxes share this handler, but only the first one fills in the
        /// UPFR. When "087-001-…" first matches upfrRegex while auto-complete is allowed, the first
        /// list item whose text starts with "087-001" is selected and the auto-selection notice
        /// appears.
        /// </summary>
        private void RegNumberTextChanged(object sender, EventArgs e)
        {
            if (pfrAutoCompleteEnabled && sender == mtbRegNumber && ContainsUpfrCode(mtbRegNumber.Text))
            {
                pfrAutoCompleteEnabled = false;
                var regNumberCode = Regex.Match(mtbRegNumber.Text, upfrRegex).Value;
                // ComboBox.FindString matches from the start of item text, case-insensitively, and
                // returns -1 if none match.
                var regNumberItemIndex = string.IsNullOrEmpty(regNumberCode) ? -1 : cbUpfrCode.FindString(regNumberCode);
                if (regNumberItemIndex >= 0)
                {
                    // Auto-complete is already off, so the SelectedIndexChanged raised here only
                    // runs the mismatch check and does not write back into the registration
                    // number.
                    cbUpfrCode.SelectedIndex = regNumberItemIndex;
                    SetUpfrWarningMessage(true, warningAutoUpfr);
                }
            }
            else
            {
                CheckUpfrRegNumberMismatch();
            }
            PfrControlsValueChanged(sender, e);
        }

        /// <summary>
        /// When the user picks a UPFR while auto-complete is allowed and the first registration
        /// number is incomplete, its leading code (item "087-001 …" gives "087-001") is written
        /// into the registration number. Otherwise the mismatch check runs.
        /// </summary>
        private void UpfrCodeSelectedIndexChanged(object sender, EventArgs e)
        {
            if (dataSourceChangeHandled)
            {
                if (pfrAutoCompleteEnabled && !mtbRegNumber.MaskIsCompleted)
                {
                    pfrAutoCompleteEnabled = false;
                    var upfrCode = GetUpfrCode(cbUpfrCode.Text);
                    if (!string.IsNullOrEmpty(upfrCode))
                    {
                        mtbRegNumber.Text = upfrCode;
                        SetUpfrWarningMessage(true, warningAutoRegNumber);
                    }
                }
                else
                {
                    CheckUpfrRegNumberMismatch();
                }

                PfrControlsValueChanged(sender, e);
            }
            else
            {
                // обработка первого события об изменении источника данных
                dataSourceChangeHandled = true;
            }
        }

        /// <summary>
        /// Returns null instead of an empty string when there is no match, so
        /// CheckUpfrRegNumberMismatch can test for absence.
        /// </summary>
        private string GetUpfrCode(string text)
        {
            var upfrCode = Regex.Match(text, upfrRegex).Value;
            return string.IsNullOrEmpty(upfrCode) ? null : upfrCode;
        }

        private void UpfrCodeOnDataSourceChanged(object sender, EventArgs eventArgs)
        {
            dataSourceChangeHandled = false;
        }

        /// <summary>
        /// Fires on user typing only. The list is filtered from the full snapshot, then the two
        /// codes are compared again.
        /// </summary>
        private void cbUpfrCode_TextUpdate(object sender, EventArgs e)
        {
            if (sender is ComboBox && upfrItems != null)
            {
                FilterComboBoxAutocomplete(sender, upfrItems);
                CheckUpfrRegNumberMismatch();
            }
        }

        /// <summary>
        /// Keeps items whose text contains the typed text, ignoring case; empty text restores the
        /// full list. Rebinding clears the typed text, so it is written back and the dropdown
        /// opened. With no match, the previous DataSource stays and the dropdown closes.
        /// </summary>
        private void FilterComboBoxAutocomplete(object sender, PfrInspectionPresentation[] source)
        {
            var comboBox = sender as ComboBox;
            if (comboBox == null) return;

            var text = comboBox.Text;
            var noText = string.IsNullOrEmpty(text);
            var filteredSource = noText ? 
                source.ToArray() : 
                source.Where(src => src.ToString().ToLowerInvariant().Contains(text.ToLowerInvariant()))
                      .ToArray();

            if (filteredSource.Any())
            {
                // Replacing DataSource also raises DataSourceChanged, so the next
                // SelectedIndexChanged is swallowed by UpfrCodeSelectedIndexChanged.
                comboBox.DataSource = filteredSource;
                if (!noText) comboBox.Text = text;
                else
                {
                    comboBox.SelectedItem = null;
                    comboBox.Text = string.Empty;
                }
                comboBox.DroppedDown = !noText;
                if (!noText)
                    comboBox.Select(text.Length, int.MaxValue - text.Length);
                Cursor.Current = Cursors.Default;
            }
            else comboBox.DroppedDown = false;
        }

        private void PfrControlsValueChanged(object sender, EventArgs e)
        {
            // The second registration number and its help icon are shown only for a 12-character
            // INN. The second box is enabled only once the first mask is complete.
            mtbRegNumber2.Visible = regnumHelpRunner.Visible = model.Organization.Inn.Length == 12;
            mtbRegNumber2.Enabled = mtbRegNumber.MaskIsCompleted;
            OnPfrControlValue_Changed(sender, e);
        }

        /// <summary>
        /// With a null message it only toggles visibility. With a message, turning on shows it and
        /// hides the registration number error sharing that panel. Turning off clears the label
        /// only if it still shows that same message, so clearing the mismatch text does not erase
        /// an auto-fill notice.
        /// </summary>
        private void SetUpfrWarningMessage(bool turnMessageOn, string message = null)
        {
            if (message == null)
            {
                upfrWarningLabel.Visible = turnMessageOn;
                return;
            }

            if (turnMessageOn)
            {
                upfrWarningLabel.Text = message;
                upfrWarningLabel.Visible = true;
                regnumberErrorLabel.Visible = false;
            }
            else
            {
                if (upfrWarningLabel.Text == message)
                {
                    upfrWarningLabel.Text = string.Empty;
                    upfrWarningLabel.Visible = false;
                }
            }
        }

        private void CheckUpfrRegNumberMismatch()
        {
            var regNumberCode = GetUpfrCode(mtbRegNumber.Text);
            var upfrCode = GetUpfrCode(cbUpfrCode.Text);
            // Registration number "087-001-…" with UPFR "087-002 …" shows the warning; equal
            // codes, or a missing code on either side, do not.
            var show = regNumberCode != null && upfrCode != null && regNumberCode != upfrCode;
            if (regNumberCode == null || upfrCode == null)
            {
                // When either code is missing, the warning label is hidden whatever text it holds.
                // The following call then clears the mismatch text if present.
                SetUpfrWarningMessage(false, null);
            }
            SetUpfrWarningMessage(show, warningUpfrRegNumberMismatch);
        }

        #endregion

        #region Helpers

        private static bool ContainsUpfrCode(string inputStr)
        {
            return inputStr != null && Regex.Match(inputStr, upfrRegex).Success;
        }

        /// <summary>
        /// Builds the centred grey message panel used in place of the PFR section. Its label font
        /// is two points larger than the form font. The panel starts hidden.
        /// </summary>
        private TableLayoutPanel CreatePfrDisabledStub()
        {
            var stubFont = new Font(Font.FontFamily, Font.Size + 2, FontStyle.Regular);
            var panel = new TableLayoutPanel
                {
                    Dock = DockStyle.Fill,
                    AutoSize = true
                };
            var label = new Label
                {
                    Text = pfrDisabledText,
                    Anchor = AnchorStyles.None,
                    Font = stubFont,
                    ForeColor = Color.Gray,
                    TextAlign = ContentAlignment.MiddleCenter,
                    AutoSize = true,
                    Margin = new Padding(left: 0, right: 0, top: 30, bottom: 50)
                };
            panel.Controls.Add(label, 0, 0);
            panel.RowStyles.Add(new RowStyle(SizeType.AutoSize, 10));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            panel.Visible = false;
            return panel;
        }

        /// <summary>
        /// Builds the model to save. PFR info is copied with the new values only when the
        /// organization has PFR info and the fields are not all empty; otherwise the stored PFR
        /// info is kept unchanged. FSS and SFR info are created only when a certificate is chosen.
        /// The MRI code and UPFR list come from the original model.
        /// </summary>
        private IEditOrganizationModel GetOrganizationModelFromUI()
        {
            var organization = model.Organization;
            var pfrInfo = organization.PfrInfo;

            if (pfrInfo != null && !PfrSettingsAreClean())
            {
                // The second registration number is saved only when its mask is complete; a partly
                // filled one cannot pass validation.
                var regNumbers = mtbRegNumber2.MaskIsCompleted ? new[] {mtbRegNumber.Text, mtbRegNumber2.Text} : new[] {mtbRegNumber.Text};
                // The cast relies on CheckUpfrIsNotSelected having passed in saveButton_Click,
                // which guarantees a selected item whenever this branch runs.
                var upfr = ((PfrInspectionPresentation)cbUpfrCode.SelectedItem).Code;
                var chief = pfrChiefSelectCertificateControl.Certificate;
                pfrInfo = pfrInfo.CreateCopy(regNumbers, upfr, chief);
            }

            OrganizationFssInfo fssInfo = null;
            if (fssSelectCertificateControl.Certificate != null)
            {
                // An empty FSS registration number is saved as string.Empty.
                fssInfo = new OrganizationFssInfo(string.IsNullOrEmpty(fssRegnumCellTextBox.Text) ? string.Empty : fssRegnumCellTextBox.Text, fssSelectCertificateControl.Certificate);
            }

            OrganizationSfrInfo sfrInfo = null;
            if (sfrSignCertSelectCertificateControl.Certificate != null)
            {
                sfrInfo = new OrganizationSfrInfo(sfrSignCertSelectCertificateControl.Certificate);
            }

            var newCertificate = selectCertificateControl.Certificate;
            IOrganizationPresentation newOrganization = organization.CreateCopy(pfrInfo, fssInfo, newCertificate, sfrInfo);
            var needWarrantState = warrantComboBox.GetFirstValueForSelectedItem();

            var webWarrantEditorUri = warrantWebEditorUriProvider.GetFor(newOrganization.Account, newOrganization);
            return new EditOrganizationModel(newOrganization, model.MriCode, model.UpfrList, needWarrantState, warrantContent, webWarrantEditorUri);
        }

        private void warrantComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateWarrantPanel();
        }

        /// <summary>
        /// Yes with a file shows the view link and "Изменить..."; Yes without a file shows the
        /// choose hint and "Выбрать...". Server shows only the create-warrant link; any other state
        /// hides all of these.
        /// </summary>
        private void UpdateWarrantPanel()
        {
            var needWarrantState = warrantComboBox.GetFirstValueForSelectedItem();
            showWarrantLinkLabel.Visible = needWarrantState == NeedWarrantState.Yes && warrantContent != null;
            chooseWarrantLabel.Visible = needWarrantState == NeedWarrantState.Yes && warrantContent == null;
            changeWarrantButton.Visible = needWarrantState == NeedWarrantState.Yes;
            changeWarrantButton.Text = warrantContent == null ? @"Выбрать..." : @"Изменить...";
            createWarrantLinkLabel.Visible = needWarrantState == NeedWarrantState.Server;
        }

        /// <summary>
        /// Fills the FSS registration number from the certificate and shows the auto-fill notice.
        /// This happens only when the certificate has such a number and the validator confirms it
        /// matches the organization's INN/KPP; otherwise the field is left as is.
        /// </summary>
        private void UpdateFssRegnum(Certificate certificate, InnKpp organizationInnKpp)
        {
            HideFssRegnumWarningLabel();
            var fssRegnum = certificate == null ? string.Empty : certificateHelper.FindFssRegNumber(certificate);
            if (string.IsNullOrEmpty(fssRegnum) || !fssValidator.FssCertificateMatchInn(certificate, organizationInnKpp))
                return;
            fssRegnumCellTextBox.Text = fssRegnum;
            fssRegnumWarningLabel.Visible = true;
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            HideFssRegnumWarningLabel();
            upfrWarningLabel.Visible = false;
            // Each result is stored before combining, so all three providers run and every
            // section's error labels update even when an earlier one fails.
            var fnsResult = fnsErrorProvider.CheckRules();
            var pfrResult = pfrErrorProvider.CheckRules();
            var fssResult = fssErrorProvider.CheckRules();
            if (fnsResult && pfrResult && fssResult)
                editOrganizationController.SaveOrganization(model, GetOrganizationModelFromUI());
        }

        private void HideFssRegnumWarningLabel()
        {
            fssRegnumWarningLabel.Visible = false;
        }

        /// <summary>
        /// The metric is sent only when EventId is set, and its kind is chosen by the link's
        /// current text. The warrant page opens either way.
        /// </summary>
        private void createWarrantLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (EventId != null)
            {
                if (string.Equals(createWarrantLinkLabel.Text, orgCertificateLabelText))
                {
                    organizationMetricsSender.SubmitClickLinkEditWarrantForOrgCertificate((Guid)EventId, model.Organization.OrgId, model.Organization.Account);
                }
                else if (string.Equals(createWarrantLinkLabel.Text, personCertificateLabelText))
                {
                    organizationMetricsSender.SubmitClickLinkEditWarrantForPersonCertificate((Guid)EventId, model.Organization.OrgId, model.Organization.Account);
                }
            }
            browser.TryOpen(model.WarrantInfo.WarrantUrl);
        }

        /// <summary>
        /// Opens the web address built from the account's server name; nothing happens without an
        /// account or when no address can be built.
        /// </summary>
        private void fillStatRequisitesLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var account = model.Organization.Account;
            if (account != null)
            {
                var url = new KEServiceUrl().TryBuildKEWebAddress(account.ServerName);
                if (url != null)
                    browser.TryOpen(url);
            }
        }

        private void OnShown(object sender, EventArgs e)
        {
            // Moves focus to the first tab-stop control, searching nested containers and wrapping
            // around.
            SelectNextControl(this, forward: true, tabStopOnly: true, nested: true, wrap: true);
        }

        private void fillEdokConnectionStatementLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var organization = model.Organization;
            var account = organization.Account;
            if (account != null)
            {
                // Builds the connection statement editor address from the account's server,
                // certificate thumbprint and the organization's INN/KPP.
                var url = BuildUrl(account.ServerName, "External/ZpedEditor", account.Certificate, organization.Inn, organization.Kpp);
                browser.TryOpen(url);
            }
        }

        private string BuildUrl(string serverName, string pathToPage, Certificate accountCertificate, string inn, string kpp)
        {
            // "localhost" in any letter case uses http; every other server uses https.
            var scheme = "localhost".EqualsIgnoreCase(serverName) ? "http" : "https";
            var sb = new StringBuilder($"{scheme}://{serverName}/{pathToPage}?");
            sb.Append("tp=" + accountCertificate.GetThumbprint());
            sb.Append("&inn="+inn);
            if(!string.IsNullOrWhiteSpace(kpp))
            {
                sb.Append("&kpp="+kpp);
            }
            return sb.ToString();
        }

        private void EditOrganizationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Clears EventId so link clicks after the form is reopened are not reported under the
            // old event.
            EventId = null;
        }

        private void organizationNameLabel_DoubleClick(object sender, EventArgs e)
        {
            Clipboard.SetText(model.Organization.Title);
        }

        #endregion

        #region Validation rules

        private bool WarrantIsRequired()
        {
            // Fails only when the state is Yes and no file has been chosen.
            return warrantComboBox.GetFirstValueForSelectedItem() == NeedWarrantState.Yes && warrantContent == null;
        }

        private void OnFnsControlValue_Changed(object sender, EventArgs args)
        {
            fnsErrorProvider.CheckRulesIsOK(sender as Control, ValidationType.Change);
        }

        private bool RegNumberIncompleted()
        {
            return !PfrSettingsAreClean() && !mtbRegNumber.MaskIsCompleted;
        }

        private bool RegNumber2Incompleted()
        {
            // An empty second registration number is allowed; the rule fails only when the first
            // is complete and the second is partly filled.
            return !PfrSettingsAreClean() && mtbRegNumber.MaskIsCompleted && !mtbRegNumber2.IsEmpty && !mtbRegNumber2.MaskIsCompleted;
        }

        private bool CheckUpfrIsWrongText()
        {
            // Fails when typed text matches no list item. Unlike the other PFR rules, this one
            // applies even when the PFR settings are otherwise empty.
            return cbUpfrCode.SelectedItem == null && cbUpfrCode.Text != "";
        }

        private bool CheckUpfrIsNotSelected()
        {
            if (PfrSettingsAreClean())
                return false;
            return cbUpfrCode.SelectedItem == null;
        }

        private bool PfrCertificateIsEmpty()
        {
            return !PfrSettingsAreClean() && pfrChiefSelectCertificateControl.Certificate == null;
        }

        private bool PfrSettingsAreClean()
        {
            // True when there is no PFR info, or when the first registration number, the UPFR and
            // the certificate are all empty. In that case the PFR rules pass and
            // GetOrganizationModelFromUI keeps the stored PFR info.
            return model.Organization.PfrInfo == null || (mtbRegNumber.IsEmpty && cbUpfrCode.SelectedItem == null && pfrChiefSelectCertificateControl.Certificate == null);
        }

        private void OnPfrControlValue_Changed(object sender, EventArgs args)
        {
            pfrErrorProvider.CheckRulesIsOK(sender as Control, ValidationType.Change);
        }

        private bool FssRegnumIncompleted(Certificate certificate, IDigitalCellTextBox digitalCellTextBox)
        {
            // A missing certificate with an empty field counts as complete; any other case
            // requires a full mask.
            if (certificate == null && string.IsNullOrEmpty(digitalCellTextBox.Text))
            {
                return false;
            }
            return !digitalCellTextBox.MaskIsCompleted;
        }

        private void OnFssControlCertificateChanged(SelectCertificateControl control)
        {
            // Tries to fill the FSS registration number from the new certificate, then revalidates
            // FSS with that control as the changed one.
            UpdateFssRegnum(control.Certificate, model.Organization.GetInnKpp());
            fssErrorProvider.CheckRulesIsOK(control, ValidationType.Change);
        }

        private void OnFssRegnumTextChanged(object sender, EventArgs e)
        {
            // Any manual edit hides the auto-fill notice, since the value may no longer come from
            // the certificate.
            HideFssRegnumWarningLabel();
            fssErrorProvider.CheckRulesIsOK(sender as Control, ValidationType.Change);
        }

        #endregion

        #region IForm

        /// <summary>
        /// Explicit IForm members forward to the Form's own event, methods and property.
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
    }
}
