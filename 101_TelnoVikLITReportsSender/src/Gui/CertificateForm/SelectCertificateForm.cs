/*
 * Shows a dialog for choosing one certificate from a list and only accepts a choice that the
 * supplied filtrator reports no mismatches for. The constructor wraps every certificate in a
 * CertificatePresentation, marks the ones that passed the filtrator, sorts them and keeps the
 * visible subset. The list view runs in virtual mode and builds each row on demand from its items
 * model. Typing in the search box or toggling the show-all checkbox rebuilds that model through
 * UpdateListViewItems. Three layouts (normal, no certificates, empty search) are switched by
 * showing and resizing rows of a single-column TableLayoutPanel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.Certificate.Helpers;
using TelnoVik.LIT.KELite.Tools.GUIControls;
using UserHelpingControls = TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;

namespace TelnoVik.LIT.ReportsSender.Gui.CertificateForm
{
    public class SelectCertificateForm : Form
    {
        /// <summary>
        /// Only browser is null-checked; the other required arguments are dereferenced directly, so
        /// a null one fails later with a NullReferenceException. activeCertificate is preselected
        /// when the form loads if it is among the listed items; otherwise the first row is
        /// selected.
        /// </summary>
        public SelectCertificateForm([NotNull] Certificate[] certificates,
                                     [NotNull] ICertificateHelper certificateHelper,
                                     [NotNull] ICertificateText certificateText,
                                     [NotNull] ICertificatesFiltrator certificatesFiltrator,
                                     [NotNull] IBrowser browser,
                                     [CanBeNull] Certificate activeCertificate = null)
        {
            if(browser == null)
                throw new ArgumentNullException("browser");
            InitializeComponent();
            this.certificatesFiltrator = certificatesFiltrator;
            this.browser = browser;
            // The hash set gives fast membership checks when each presentation is told whether its
            // certificate passed the filtrator.
            var matchedCertificates = new HashSet<Certificate>(certificatesFiltrator.Filter(certificates));


            // Sort relies on CertificatePresentation's own comparison, so the list shows that
            // order rather than the input order.
            this.certificates = certificates.Select(cer => new CertificatePresentation(certificateHelper, certificateText, cer, matchedCertificates.Contains(cer))).ToList();
            this.certificates.Sort();

            filteredCertificates = this.certificates.Where(c => c.Visible).ToList();

            // Must be computed before SetLayout below, because SetLabelDescription reads it. With
            // no visible certificates it stays false. For example, three visible certificates that
            // are all expired give true.
            allCertificatesExpired = filteredCertificates.Count > 0 &&
                                     filteredCertificates.All(c => c.IsExpired);

            // The layout is chosen from the total count, not the visible count, so certificates
            // that exist but are all hidden still get the normal layout with an empty list.
            SetLayout(this.certificates.Count > 0 ? FormLayouts.Normal : FormLayouts.CertificatesAbsent);

            // The list view must have its items model and columns before the custom drawer is
            // attached and items are set.
            InitializeListView();

            listViewCustomDrawer = new ListViewCustomDrawer<CertificatePresentation>(listView);

            // When nothing passed the filtrator, the list starts empty until the user checks
            // show-all or searches.
            if(matchedCertificates.Count > 0)
                listView.SetItems(filteredCertificates);

            // Preselection is deferred until Load so that it runs on the populated list view.
            Load += (sender, args) =>
                {
                    SelectListviewCertificate(activeCertificate);
                };

            certificateViewer = new CertificateViewer();
        }

        /// <summary>
        /// Holds the last row that was selected. It is not cleared when the selection becomes empty
        /// or the dialog is cancelled, so check DialogResult before trusting it.
        /// </summary>
        [CanBeNull]
        public Certificate SelectedCertificate {get { return selectedCertificate; }}

        /// <summary>
        /// Items are keyed by serial number, which is the key SelectListviewCertificate passes to
        /// Select. One ColumnTextFinder is built per column so that search can test every column's
        /// text.
        /// </summary>
        private void InitializeListView()
        {
            listView.InitItemsModel(cert => cert.Certificate.SerialNumber);
            listView.ShowColumnSettingsMenuItem(false);
            listView.ColumnsProvider = new CertificateColumnsProvider();
            listView.RebuildColumns(ShowFssColumn ? CertificateColumnsSettingsWithFss : CertificateColumnsSettings, true);

            columnTextFinders = listView.ColumnsProvider.Columns.Values.ToDictionary(c => c,
                                                                                     c => new ColumnTextFinder<CertificatePresentation>(c));
            listView.RetrieveVirtualItem += ListViewOnRetrieveVirtualItem;
            listView.SelectionChanged += ListView_SelectionChanged;
        }

        /// <summary>
        /// Only the first selected index is read. An empty selection disables the buttons but keeps
        /// the previous selectedCertificate.
        /// </summary>
        private void ListView_SelectionChanged(object sender, EventArgs eventArgs)
        {
            var hasSelection = listView.SelectedIndices.Count > 0;
            if(hasSelection)
            {
                var idx = listView.SelectedIndices[0];
                var cert = listView.ItemsModel.GetValue(idx);
                selectedCertificate = cert.Certificate;
            }
            showButton.Enabled = selectButton.Enabled = hasSelection;
        }

        private void selectButton_Click(object sender, EventArgs e)
        {
            CloseForm();
        }

        private void showButton_Click(object sender, EventArgs e)
        {
            ShowSelectedCertificate();
        }

        private void ShowSelectedCertificate()
        {
            if(SelectedCertificate != null)
                certificateViewer.Show(SelectedCertificate, this, "Выбранный сертификат");
        }

        private void CertificateInstallation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            browser.TryOpen(UserHelpingControls.HelpTopics.WWW_InstallPersonalCertificate);
        }

        private void CertificateObtain_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            browser.TryOpen(UserHelpingControls.HelpTopics.WWW_ObtainPersonalCertificate);
        }

        private void showAllCertificates_CheckedChanged(object sender, EventArgs e)
        {
            UpdateListViewItems();
        }

        private void searchTextBox_Search(object sender, EventArgs e)
        {
            UpdateListViewItems();
        }

        /// <summary>
        /// The base list depends on the show-all checkbox. A non-empty search keeps certificates
        /// where any column matches. An empty result switches to the empty-search layout and
        /// returns before SetItems, so the hidden list keeps its old items. For example, five
        /// visible certificates with text matching none of them show the not-found control and hide
        /// the buttons.
        /// </summary>
        private void UpdateListViewItems()
        {
            var searchText = searchTextBox.Text;
            var certificatesFilteredByText = string.IsNullOrEmpty(searchText)
                                                 ? ActualCertificatesList
                                                 : ActualCertificatesList.Where(certificate => IsMatched(certificate, searchText)).ToList();

            if(certificatesFilteredByText.Count == 0)
            {
                SetLayout(FormLayouts.EmptySearchResult);
                return;
            }
            SetLayout(FormLayouts.Normal);

            listView.SetItems(certificatesFilteredByText);
            listViewCustomDrawer.SearchHighlightStrings = new[] {searchText};
            listView.Invalidate();
            // Reselects the previous choice if it survived the new filter; otherwise the first row
            // is selected.
            SelectListviewCertificate(selectedCertificate);
        }

        /// <summary>
        /// The match uses Certificate equality, but selection goes by serial number because that is
        /// the items-model key. Both buttons are enabled whenever the list has any item.
        /// </summary>
        private void SelectListviewCertificate(Certificate certificate)
        {
            if(certificate != null && listView.ItemsModel.Any(c => Equals(c.Certificate, certificate)))
                listView.Select(new[] {certificate.SerialNumber});
            else
                listView.SelectFirstItem();

            showButton.Enabled = selectButton.Enabled = listView.ItemsModel.Count > 0;
        }

        /// <summary>
        /// True if at least one column's displayed text matches the search text according to that
        /// column's finder.
        /// </summary>
        private bool IsMatched(CertificatePresentation certificate, string text)
        {
            return columnTextFinders.Any(finder => finder.Value.IsMatch(finder.Key.GetText(certificate), text));
        }

        private void listView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Left)
                CloseForm();
        }

        /// <summary>
        /// Does nothing without a selection. With an empty mismatch list, the dialog closes with
        /// OK. Otherwise a warning lists each mismatch description on its own line and the form
        /// stays open. The select button's DialogResult is None, so this method alone decides
        /// whether Enter or Select closes the form.
        /// </summary>
        private void CloseForm()
        {
            if(selectedCertificate != null)
            {
                var mismatchDescriptions = certificatesFiltrator.GetMismatchDescriptions(selectedCertificate);
                if(mismatchDescriptions.Count == 0)
                {
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                    Close();
                }
                else
                {
                    MessageBox.Show("Данный сертификат нельзя выбрать:\n\n" + string.Join("\n", mismatchDescriptions.ToArray()), "Предупреждение", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// The extra FSS registration-number column appears only when the filtrator is an
        /// InnCertificatesFiltrator or a subclass of it.
        /// </summary>
        private bool ShowFssColumn
        {
            get { return certificatesFiltrator is InnCertificatesFiltrator; }
        }

        private List<CertificatePresentation> ActualCertificatesList
        {
            get { return showAllCertificates.Checked ? certificates : filteredCertificates; }
        }

        /// <summary>
        /// In virtual mode the list view asks for each row by index, so rows are built fresh from
        /// the current items model every time they are needed.
        /// </summary>
        private void ListViewOnRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs args)
        {
            var cert = listView.ItemsModel[args.ItemIndex];
            var listVieItem = CreateListViewItem(cert);
            args.Item = listVieItem;
        }

        /// <summary>
        /// The first text is empty. Each column with a string Tag whose key exists in the column
        /// settings gets its text inserted at that column's index. Columns with no Tag or no
        /// settings are skipped. Expired certificates are drawn grey on WhiteSmoke.
        /// </summary>
        private ListViewItem CreateListViewItem(CertificatePresentation cert)
        {
            var item = new ListViewItem("")
                {Tag = cert};

            foreach(ColumnHeader col in listView.Columns)
            {
                var colIndex = listView.Columns.IndexOf(col);
                if(col.Tag == null)
                    continue;
                var key = (string)col.Tag;
                if(listView.ColumnsSettingsList[key] == null)
                    continue;
                var columnText = listView.ColumnsProvider.Columns[key].GetText(cert);
                item.SubItems.Insert(colIndex, new ListViewItem.ListViewSubItem(item, columnText));
            }

            if(cert.IsExpired)
            {
                item.ForeColor = Color.Gray;
                item.BackColor = Color.WhiteSmoke;
            }

            return item;
        }

        #region Layout form

        /// <summary>
        /// Suspending the panel's layout applies all row and visibility changes in one pass. Any
        /// unknown value falls back to the normal layout.
        /// </summary>
        private void SetLayout(FormLayouts layout)
        {
            layoutPanel.SuspendLayout();
            switch(layout)
            {
            case FormLayouts.CertificatesAbsent:
                SetCertificatesAbsentLayout();
                break;

            case FormLayouts.EmptySearchResult:
                SetEmptySearchLayout();
                break;

            default:
                SetNormalLayout();
                break;
            }
            layoutPanel.ResumeLayout();
        }

        /// <summary>
        /// The list row takes all the remaining height, and the rows of the two message controls
        /// collapse to zero absolute height.
        /// </summary>
        private void SetNormalLayout()
        {
            SetControlLayoutVisibility(searchTextBox, true, SizeType.AutoSize, 0);
            SetControlLayoutVisibility(titlePanel, true, SizeType.AutoSize, 0);
            SetLabelDescription(false);
            SetControlLayoutVisibility(listView, true, SizeType.Percent, 100f);
            SetControlLayoutVisibility(certificatesAbsentLabel, false, SizeType.Absolute, 0);
            SetControlLayoutVisibility(certificatesNotFoundControl, false, SizeType.Absolute, 0);

            selectButton.Visible = cancelButton.Visible = showButton.Visible = true;
        }

        /// <summary>
        /// Search and title stay visible so the user can change the query, while the buttons are
        /// hidden because no row can be chosen.
        /// </summary>
        private void SetEmptySearchLayout()
        {
            SetControlLayoutVisibility(searchTextBox, true, SizeType.AutoSize, 0);
            SetControlLayoutVisibility(titlePanel, true, SizeType.AutoSize, 0);
            SetLabelDescription(true);
            SetControlLayoutVisibility(listView, false, SizeType.Absolute, 0);
            SetControlLayoutVisibility(certificatesAbsentLabel, false, SizeType.Absolute, 0);
            SetControlLayoutVisibility(certificatesNotFoundControl, true, SizeType.Percent, 100f);

            selectButton.Visible = cancelButton.Visible = showButton.Visible = false;
        }

        /// <summary>
        /// Only the certificates-absent label remains, filling the panel. Search, title, list and
        /// buttons are all hidden.
        /// </summary>
        private void SetCertificatesAbsentLayout()
        {
            SetControlLayoutVisibility(searchTextBox, false, SizeType.AutoSize, 0);
            SetControlLayoutVisibility(titlePanel, false, SizeType.AutoSize, 0);
            SetLabelDescription(false);
            SetControlLayoutVisibility(listView, false, SizeType.Absolute, 0);
            SetControlLayoutVisibility(certificatesAbsentLabel, true, SizeType.Percent, 100f);
            SetControlLayoutVisibility(certificatesNotFoundControl, false, SizeType.Absolute, 0);

            selectButton.Visible = cancelButton.Visible = showButton.Visible = false;
        }

        /// <summary>
        /// If the control is not in the panel, GetRow returns -1 and only its visibility changes.
        /// For example, hiding the list sets row 2 to an absolute height of 0.
        /// </summary>
        private void SetControlLayoutVisibility(Control control, bool visible, SizeType layoutSizeType, float layoutHeight)
        {
            control.Visible = visible;
            var row = layoutPanel.GetRow(control);
            if(row >= 0)
            {
                layoutPanel.RowStyles[row].SizeType = layoutSizeType;
                layoutPanel.RowStyles[row].Height = layoutHeight;
            }
        }

        /// <summary>
        /// LinkArea is reset on every call so that the text is a link only in the all-expired case.
        /// The link there starts at character 39 and spans 37 characters, so it must be updated
        /// with any change to that text. Clicks go to CertificateObtain_LinkClicked.
        /// </summary>
        private void SetLabelDescription(bool emptySearch)
        {
            labelDescription.ForeColor = emptySearch ? Color.DodgerBlue : SystemColors.WindowText;
            labelDescription.LinkArea = new LinkArea();

            if(emptySearch)
                labelDescription.Text = "Результаты поиска";
            else if(allCertificatesExpired)
            {
                labelDescription.Text = @"Срок действия всех сертификатов истек. Руководство по получению сертификатов";
                labelDescription.LinkArea = new LinkArea(39, 37);
            }
            else
                labelDescription.Text = "Выберите сертификат";
        }

        private enum FormLayouts
        {
            Normal,
            CertificatesAbsent,
            EmptySearchResult
        }

        #endregion

        /// <summary>
        /// Disposes the designer components container only on explicit disposal, then lets the base
        /// form release its handle.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The panel rows are 0 search, 1 title, 2 list, 3 absent label and 4 not-found control.
        /// SetLayout relies on this row mapping, and it overwrites the row heights set here. The
        /// cancel button's Cancel result closes the dialog without any check.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            selectButton = new Button();
            cancelButton = new Button();
            showButton = new Button();
            labelDescription = new LinkLabel();
            layoutPanel = new TableLayoutPanel();
            searchTextBox = new SearchTextBox();
            certificatesAbsentLabel = new LinkLabel();
            titlePanel = new Panel();
            showAllCertificates = new CheckBox();
            listView = new CertificateListView();
            certificatesNotFoundControl = new CertificatesNotFoundControl();
            layoutPanel.SuspendLayout();
            titlePanel.SuspendLayout();
            SuspendLayout();
            // 
            // selectButton
            // 
            selectButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            selectButton.DialogResult = DialogResult.None;
            selectButton.Location = new Point(583, 305);
            selectButton.Name = "selectButton";
            selectButton.Size = new Size(88, 26);
            selectButton.TabIndex = 1;
            selectButton.Text = "Выбрать";
            selectButton.UseVisualStyleBackColor = true;
            selectButton.Click += selectButton_Click;
            // 
            // cancelButton
            // 
            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(677, 305);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(88, 26);
            cancelButton.TabIndex = 2;
            cancelButton.Text = "Отменить";
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // showButton
            // 
            showButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            showButton.Location = new Point(12, 305);
            showButton.Name = "showButton";
            showButton.Size = new Size(160, 26);
            showButton.TabIndex = 0;
            showButton.Text = "Просмотреть сертификат...";
            showButton.UseVisualStyleBackColor = true;
            showButton.Click += showButton_Click;
            // 
            // labelDescription
            // 
            labelDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelDescription.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 204);
            labelDescription.LinkArea = new LinkArea(0, 0);
            labelDescription.Location = new Point(0, 1);
            labelDescription.Margin = new Padding(0);
            labelDescription.Name = "labelDescription";
            labelDescription.Padding = new Padding(0, 5, 0, 5);
            labelDescription.Size = new Size(567, 29);
            labelDescription.TabIndex = 11;
            labelDescription.Text = "Выберите сертификат";
            labelDescription.LinkClicked += CertificateObtain_LinkClicked;
            // 
            // layoutPanel
            // 
            layoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            layoutPanel.ColumnCount = 1;
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            layoutPanel.Controls.Add(searchTextBox, 0, 0);
            layoutPanel.Controls.Add(listView, 0, 2);
            layoutPanel.Controls.Add(certificatesAbsentLabel, 0, 3);
            layoutPanel.Controls.Add(certificatesNotFoundControl, 0, 4);
            layoutPanel.Controls.Add(titlePanel, 0, 1);
            layoutPanel.Location = new Point(12, 12);
            layoutPanel.Name = "layoutPanel";
            layoutPanel.RowCount = 5;
            layoutPanel.RowStyles.Add(new RowStyle());
            layoutPanel.RowStyles.Add(new RowStyle());
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 100F));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 200F));
            layoutPanel.Size = new Size(749, 281);
            layoutPanel.TabIndex = 0;
            // 
            // searchTextBox
            // 
            searchTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            searchTextBox.AutoSearchDelay = 1000;
            searchTextBox.BorderStyle = BorderStyle.FixedSingle;
            searchTextBox.ErrorColor = Color.FromArgb(255, 192, 192);
            searchTextBox.Location = new Point(0, 0);
            searchTextBox.Margin = new Padding(0);
            searchTextBox.Name = "searchTextBox";
            searchTextBox.Size = new Size(749, 20);
            searchTextBox.TabIndex = 4;
            searchTextBox.WatermarkColor = SystemColors.GrayText;
            searchTextBox.WatermarkText = "Поиск";
            searchTextBox.Search += searchTextBox_Search;
            // 
            // certificatesAbsentLabel
            // 
            certificatesAbsentLabel.Anchor = AnchorStyles.None;
            certificatesAbsentLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 204);
            certificatesAbsentLabel.LinkArea = new LinkArea(38, 62);
            certificatesAbsentLabel.Location = new Point(45, 150);
            certificatesAbsentLabel.Margin = new Padding(0);
            certificatesAbsentLabel.Name = "certificatesAbsentLabel";
            certificatesAbsentLabel.Size = new Size(659, 30);
            certificatesAbsentLabel.TabIndex = 1;
            certificatesAbsentLabel.TabStop = true;
            certificatesAbsentLabel.Text = "Не установлено ни одного сертификата. Руководство по установке";
            certificatesAbsentLabel.TextAlign = ContentAlignment.MiddleCenter;
            certificatesAbsentLabel.UseCompatibleTextRendering = true;
            certificatesAbsentLabel.LinkClicked += CertificateInstallation_LinkClicked;
            // 
            // titlePanel
            // 
            titlePanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            titlePanel.Controls.Add(showAllCertificates);
            titlePanel.Controls.Add(labelDescription);
            titlePanel.Location = new Point(0, 20);
            titlePanel.Margin = new Padding(0);
            titlePanel.Name = "titlePanel";
            titlePanel.Size = new Size(749, 30);
            titlePanel.TabIndex = 5;
            // 
            // showAllCertificates
            // 
            showAllCertificates.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            showAllCertificates.AutoSize = true;
            showAllCertificates.Location = new Point(587, 7);
            showAllCertificates.Margin = new Padding(3, 3, 0, 3);
            showAllCertificates.Name = "showAllCertificates";
            showAllCertificates.Size = new Size(167, 17);
            showAllCertificates.TabIndex = 12;
            showAllCertificates.Text = "Показать все сертификаты";
            showAllCertificates.UseVisualStyleBackColor = true;
            showAllCertificates.CheckedChanged += showAllCertificates_CheckedChanged;
            // 
            // listView
            // 
            listView.AutoArrange = false;
            listView.BorderStyle = BorderStyle.FixedSingle;
            listView.ColumnsProvider = null;
            listView.Dock = DockStyle.Fill;
            listView.FullRowSelect = true;
            listView.GridLines = true;
            listView.HideSelection = false;
            listView.Location = new Point(0, 50);
            listView.Margin = new Padding(0);
            listView.Name = "listView";
            listView.ShowImageColumn = false;
            listView.Size = new Size(749, 100);
            listView.TabIndex = 0;
            listView.UseCompatibleStateImageBehavior = false;
            listView.View = View.Details;
            listView.VirtualMode = true;
            listView.MouseDoubleClick += listView_MouseDoubleClick;
            // 
            // certificatesNotFoundControl
            // 
            certificatesNotFoundControl.Anchor = AnchorStyles.Top;
            certificatesNotFoundControl.Location = new Point(45, 180);
            certificatesNotFoundControl.Margin = new Padding(0);
            certificatesNotFoundControl.Name = "certificatesNotFoundControl";
            certificatesNotFoundControl.Size = new Size(659, 200);
            certificatesNotFoundControl.TabIndex = 3;
            certificatesNotFoundControl.LinkClicked += CertificateInstallation_LinkClicked;
            // 
            // SelectCertificateForm
            // 
            AcceptButton = selectButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            ClientSize = new Size(774, 342);
            Controls.Add(layoutPanel);
            Controls.Add(showButton);
            Controls.Add(selectButton);
            Controls.Add(cancelButton);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(790, 380);
            Name = "SelectCertificateForm";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Выбор сертификата";
            layoutPanel.ResumeLayout(false);
            titlePanel.ResumeLayout(false);
            titlePanel.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Both column sets have widths that total 730. The FSS set narrows the name and org
        /// columns to make room for the registration-number column. These keys are the ones
        /// CreateListViewItem looks up through column Tags.
        /// </summary>
        private static readonly ColumnsSettingsList CertificateColumnsSettings = new ColumnsSettingsList("certs",
                                                                                                         new[]
                                                                                                             {
                                                                                                                 ColumnSettings.CreateVisible("name", 260),
                                                                                                                 ColumnSettings.CreateVisible("org", 200),
                                                                                                                 ColumnSettings.CreateVisible("inn-kpp", 130),
                                                                                                                 ColumnSettings.CreateVisible("valid-to", 140),
                                                                                                             });

        private static readonly ColumnsSettingsList CertificateColumnsSettingsWithFss = new ColumnsSettingsList("certs",
                                                                                                                new[]
                                                                                                                    {
                                                                                                                        ColumnSettings.CreateVisible("name", 190),
                                                                                                                        ColumnSettings.CreateVisible("org", 170),
                                                                                                                        ColumnSettings.CreateVisible("inn-kpp", 130),
                                                                                                                        ColumnSettings.CreateVisible("fss-regnumber", 100),
                                                                                                                        ColumnSettings.CreateVisible("valid-to", 140),
                                                                                                                    });

        /// <summary>
        /// Holds every presentation in sorted order; the constructor replaces this initial empty
        /// list. filteredCertificates holds the visible subset in the same order.
        /// </summary>
        private readonly List<CertificatePresentation> certificates = new List<CertificatePresentation>();
        private readonly List<CertificatePresentation> filteredCertificates = new List<CertificatePresentation>();

        /// <summary>
        /// Built in InitializeListView and keyed by each provider column, for use by IsMatched.
        /// </summary>
        private Dictionary<IColumn<CertificatePresentation>, ColumnTextFinder<CertificatePresentation>> columnTextFinders;

        private Certificate selectedCertificate;
        private readonly bool allCertificatesExpired;
        private readonly ListViewCustomDrawer<CertificatePresentation> listViewCustomDrawer;
        private readonly ICertificatesFiltrator certificatesFiltrator;
        private readonly IBrowser browser;
        private readonly CertificateViewer certificateViewer;
        private IContainer components;
        private Button selectButton;
        private Button cancelButton;
        private Button showButton;
        private TableLayoutPanel layoutPanel;
        private SearchTextBox searchTextBox;
        private LinkLabel labelDescription;
        private CertificateListView listView;
        private LinkLabel certificatesAbsentLabel;
        private CertificatesNotFoundControl certificatesNotFoundControl;
        private Panel titlePanel;
        private CheckBox showAllCertificates;
    }
}
