/*
 * Shows a modal WinForms dialog that edits the auto-archive settings held by the settings
 * provider. The constructor builds the controls, then Init copies the stored values into them,
 * adding a tab page only for each document circulation type that the permissions object allows.
 * When the dialog closes with OK, the Closed handler writes the controls back into the same
 * settings object, again only for permitted types, and asks the provider to save. Any other result
 * leaves the settings untouched. Resize and visibility events recompute the tab control height so
 * it fits the tallest page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.ReportsSender.Settings.CommonSettings
{
    public class AutoArchiveSettingsDialog : Form
    {
        public AutoArchiveSettingsDialog(IReportsSenderSettingsProvider reportsSenderSettingsProvider, [NotNull] IDCTypesPermissions dcTypesPermissions)
        {
            this.reportsSenderSettingsProvider = reportsSenderSettingsProvider;
            this.dcTypesPermissions = dcTypesPermissions ?? throw new ArgumentNullException("dcTypesPermissions");

            InitializeComponent();

            // Init must run after both fields are set and after InitializeComponent, because it
            // reads the two fields and fills controls that only exist once InitializeComponent has
            // run.
            Init();
        }

        private void Init()
        {
            var settings = reportsSenderSettingsProvider.Settings.AutoArchiveSettings;

            // The tab control is hidden when no type is permitted. The designer adds all three
            // pages, so they are cleared here and re-added only for permitted types, in FNS, PFR,
            // ION order.
            paramsTabControl.Visible = dcTypesPermissions.GetPermittedDCTypes().Any();
            paramsTabControl.TabPages.Clear();
            if(dcTypesPermissions.IsDCPermitted(DCType.FNS))
            {
                var itemFns = settings.GetItem(DCType.FNS);
                // Setting Value outside the control's range (0 to 1000000000) throws
                // ArgumentOutOfRangeException, so stored thresholds must lie in that range.
                numericUpDownFnsThresholdCount.Value = itemFns.ThresholdCount;
                numericUpDownFnsThresholdDays.Value = itemFns.ThresholdDays;
                paramsTabControl.TabPages.Add(fnsTabPage);
            }
            if(dcTypesPermissions.IsDCPermitted(DCType.PFR))
            {
                var itemPfr = settings.GetItem(DCType.PFR);
                numericUpDownPfrThresholdCount.Value = itemPfr.ThresholdCount;
                numericUpDownPfrThresholdDays.Value = itemPfr.ThresholdDays;
                paramsTabControl.TabPages.Add(pfrTabPage);
            }
            if(dcTypesPermissions.IsDCPermitted(DCType.ION))
            {
                var itemIon = settings.GetItem(DCType.ION);
                numericUpDownIonThresholdCount.Value = itemIon.ThresholdCount;
                numericUpDownIonThresholdDays.Value = itemIon.ThresholdDays;
                paramsTabControl.TabPages.Add(ionTabPage);
            }
            // If this changes the check state, it raises CheckedChanged, which enables or disables
            // the unread-warning box to match the loaded value.
            checkBoxDoArchiveOnlyRead.Checked = settings.DoArchiveOnlyRead;
            checkBoxEnabled.Checked = settings.Enabled;
            checkBoxDoShowInfoDialog.Checked = settings.ShowDialog;
            checkBoxShowDialogIFUnread.Checked = settings.ShowDialogIFUnread;
        }

        /// <summary>
        /// Closed fires for every way of closing, so the DialogResult check is what separates OK
        /// from Cancel or the close box.
        /// </summary>
        private void AutoArchiveSettingsDialog_Closed(object sender, EventArgs e)
        {
            if(DialogResult == DialogResult.OK)
            {
                var settings = reportsSenderSettingsProvider.Settings.AutoArchiveSettings;
                // Each type is written back only if it is permitted, so the designer defaults on
                // hidden pages never overwrite that type's stored thresholds. The (int) casts
                // cannot overflow, because the controls cap values at 1000000000.
                if(dcTypesPermissions.IsDCPermitted(DCType.FNS))
                {
                    var item = settings.GetItem(DCType.FNS);
                    item.ThresholdCount = (int)numericUpDownFnsThresholdCount.Value;
                    item.ThresholdDays = (int)numericUpDownFnsThresholdDays.Value;
                }
                if(dcTypesPermissions.IsDCPermitted(DCType.PFR))
                {
                    var item = settings.GetItem(DCType.PFR);
                    item.ThresholdCount = (int)numericUpDownPfrThresholdCount.Value;
                    item.ThresholdDays = (int)numericUpDownPfrThresholdDays.Value;
                }
                if(dcTypesPermissions.IsDCPermitted(DCType.ION))
                {
                    var item = settings.GetItem(DCType.ION);
                    item.ThresholdCount = (int)numericUpDownIonThresholdCount.Value;
                    item.ThresholdDays = (int)numericUpDownIonThresholdDays.Value;
                }
                settings.DoArchiveOnlyRead = checkBoxDoArchiveOnlyRead.Checked;
                settings.Enabled = checkBoxEnabled.Checked;
                settings.ShowDialog = checkBoxDoShowInfoDialog.Checked;
                settings.ShowDialogIFUnread = checkBoxShowDialogIFUnread.Checked;
                // Save runs only after every field has been copied, so it persists the complete
                // edited state.
                reportsSenderSettingsProvider.Save();
            }
        }

        private void checkBoxDoArchiveOnlyRead_CheckedChanged(object sender, EventArgs e)
        {
            // The unread warning matters only when unread documents may be archived. Its checked
            // value is still saved while it is disabled.
            checkBoxShowDialogIFUnread.Enabled = !checkBoxDoArchiveOnlyRead.Checked;
        }

        private void UpdateParamsTabControlSize(object sender, EventArgs e)
        {
            // The early return avoids Max on an empty sequence, which would throw
            // InvalidOperationException.
            if(paramsTabControl.TabPages.Count == 0)
                return;

            // An unbounded proposed size lets each page report its natural height.
            var proposedSize = new Size(int.MaxValue, int.MaxValue);

            var tabPages = paramsTabControl.TabPages.Cast<TabPage>();
            var maxTabPageHeight = tabPages.Max(t => t.GetPreferredSize(proposedSize).Height);
            var maxTop = tabPages.Max(t => t.Top);

            // Example: a page with Top 22 and a preferred height of 74 gives 22 + 74 + 4 = 100.
            // The width stays unchanged.
            paramsTabControl.Size = new Size(paramsTabControl.Size.Width, maxTabPageHeight + maxTop + 4);
        }

        /// <summary>
        /// Wires the CheckedChanged, panel Resize, form VisibleChanged and Closed events to the
        /// handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            checkBoxEnabled = new CheckBox();
            buttonOK = new Button();
            buttonCancel = new Button();
            label2 = new Label();
            checkBoxDoShowInfoDialog = new CheckBox();
            checkBoxShowDialogIFUnread = new CheckBox();
            checkBoxDoArchiveOnlyRead = new CheckBox();
            tableLayoutPanel1 = new TableLayoutPanel();
            panel1 = new Panel();
            ionTabPage = new TabPage();
            ionPanel = new Panel();
            label22 = new Label();
            numericUpDownIonThresholdDays = new NumericUpDown();
            numericUpDownIonThresholdCount = new NumericUpDown();
            label21 = new Label();
            label20 = new Label();
            label19 = new Label();
            label12 = new Label();
            pfrTabPage = new TabPage();
            pfrPanel = new Panel();
            numericUpDownPfrThresholdDays = new NumericUpDown();
            numericUpDownPfrThresholdCount = new NumericUpDown();
            label11 = new Label();
            label10 = new Label();
            label9 = new Label();
            label8 = new Label();
            label3 = new Label();
            fnsTabPage = new TabPage();
            fnsPanel = new Panel();
            label6 = new Label();
            numericUpDownFnsThresholdDays = new NumericUpDown();
            numericUpDownFnsThresholdCount = new NumericUpDown();
            label5 = new Label();
            label4 = new Label();
            label7 = new Label();
            label1 = new Label();
            paramsTabControl = new TabControl();
            tableLayoutPanel1.SuspendLayout();
            panel1.SuspendLayout();
            ionTabPage.SuspendLayout();
            ionPanel.SuspendLayout();
            ((ISupportInitialize)numericUpDownIonThresholdDays).BeginInit();
            ((ISupportInitialize)numericUpDownIonThresholdCount).BeginInit();
            pfrTabPage.SuspendLayout();
            pfrPanel.SuspendLayout();
            ((ISupportInitialize)numericUpDownPfrThresholdDays).BeginInit();
            ((ISupportInitialize)numericUpDownPfrThresholdCount).BeginInit();
            fnsTabPage.SuspendLayout();
            fnsPanel.SuspendLayout();
            ((ISupportInitialize)numericUpDownFnsThresholdDays).BeginInit();
            ((ISupportInitialize)numericUpDownFnsThresholdCount).BeginInit();
            paramsTabControl.SuspendLayout();
            SuspendLayout();
            // checkBoxEnabled
            checkBoxEnabled.AutoSize = true;
            checkBoxEnabled.FlatStyle = FlatStyle.System;
            checkBoxEnabled.Location = new Point(14, 232);
            checkBoxEnabled.Margin = new Padding(7);
            checkBoxEnabled.Name = "checkBoxEnabled";
            checkBoxEnabled.Size = new Size(247, 18);
            checkBoxEnabled.TabIndex = 1;
            checkBoxEnabled.Text = "Автоархивация при выходе из программы";
            // buttonOK
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.FlatStyle = FlatStyle.System;
            buttonOK.Location = new Point(4, 4);
            buttonOK.Margin = new Padding(7);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(89, 24);
            buttonOK.TabIndex = 3;
            buttonOK.Text = "OK";
            // buttonCancel
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.FlatStyle = FlatStyle.System;
            buttonCancel.Location = new Point(104, 4);
            buttonCancel.Margin = new Padding(7);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(92, 24);
            buttonCancel.TabIndex = 4;
            buttonCancel.Text = "Отмена";
            // label2
            label2.Dock = DockStyle.Fill;
            label2.Location = new Point(14, 14);
            label2.Margin = new Padding(7);
            label2.MinimumSize = new Size(360, 26);
            label2.Name = "label2";
            label2.Size = new Size(360, 26);
            label2.TabIndex = 6;
            label2.Text = "При автоархивации документы, проверенные контролирующим органом, автоматически помещаются в архив.";
            // checkBoxDoShowInfoDialog
            checkBoxDoShowInfoDialog.AutoSize = true;
            checkBoxDoShowInfoDialog.FlatStyle = FlatStyle.System;
            checkBoxDoShowInfoDialog.Location = new Point(14, 264);
            checkBoxDoShowInfoDialog.Margin = new Padding(7);
            checkBoxDoShowInfoDialog.Name = "checkBoxDoShowInfoDialog";
            checkBoxDoShowInfoDialog.Size = new Size(239, 18);
            checkBoxDoShowInfoDialog.TabIndex = 2;
            checkBoxDoShowInfoDialog.Text = "Выводить запрос перед автоархивацией";
            // checkBoxShowDialogIFUnread
            checkBoxShowDialogIFUnread.AutoSize = true;
            checkBoxShowDialogIFUnread.FlatStyle = FlatStyle.System;
            checkBoxShowDialogIFUnread.Location = new Point(14, 200);
            checkBoxShowDialogIFUnread.Margin = new Padding(7);
            checkBoxShowDialogIFUnread.Name = "checkBoxShowDialogIFUnread";
            checkBoxShowDialogIFUnread.Size = new Size(286, 18);
            checkBoxShowDialogIFUnread.TabIndex = 27;
            checkBoxShowDialogIFUnread.Text = "Предупреждать об автоархивации непрочитанных";
            // checkBoxDoArchiveOnlyRead
            checkBoxDoArchiveOnlyRead.AutoSize = true;
            checkBoxDoArchiveOnlyRead.FlatStyle = FlatStyle.System;
            checkBoxDoArchiveOnlyRead.Location = new Point(14, 168);
            checkBoxDoArchiveOnlyRead.Margin = new Padding(7);
            checkBoxDoArchiveOnlyRead.Name = "checkBoxDoArchiveOnlyRead";
            checkBoxDoArchiveOnlyRead.Size = new Size(210, 18);
            checkBoxDoArchiveOnlyRead.TabIndex = 34;
            checkBoxDoArchiveOnlyRead.Text = "Архивировать только прочитанные";
            checkBoxDoArchiveOnlyRead.CheckedChanged += checkBoxDoArchiveOnlyRead_CheckedChanged;
            // tableLayoutPanel1
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.Controls.Add(label2, 0, 0);
            tableLayoutPanel1.Controls.Add(checkBoxDoArchiveOnlyRead, 0, 2);
            tableLayoutPanel1.Controls.Add(checkBoxShowDialogIFUnread, 0, 3);
            tableLayoutPanel1.Controls.Add(checkBoxDoShowInfoDialog, 0, 5);
            tableLayoutPanel1.Controls.Add(checkBoxEnabled, 0, 4);
            tableLayoutPanel1.Controls.Add(paramsTabControl, 0, 1);
            tableLayoutPanel1.Controls.Add(panel1, 0, 6);
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Margin = new Padding(5);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.Padding = new Padding(7);
            tableLayoutPanel1.RowCount = 7;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new Size(388, 331);
            tableLayoutPanel1.TabIndex = 29;
            // panel1
            panel1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            panel1.AutoSize = true;
            panel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel1.Controls.Add(buttonOK);
            panel1.Controls.Add(buttonCancel);
            panel1.Location = new Point(178, 289);
            panel1.Margin = new Padding(0);
            panel1.Name = "panel1";
            panel1.Size = new Size(203, 35);
            panel1.TabIndex = 43;
            // ionTabPage
            ionTabPage.Controls.Add(ionPanel);
            ionTabPage.Location = new Point(4, 22);
            ionTabPage.Name = "ionTabPage";
            ionTabPage.Size = new Size(352, 74);
            ionTabPage.TabIndex = 3;
            ionTabPage.Text = "Запросы ИОН";
            ionTabPage.UseVisualStyleBackColor = true;
            // ionPanel
            ionPanel.AutoSize = true;
            ionPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ionPanel.Controls.Add(label12);
            ionPanel.Controls.Add(label19);
            ionPanel.Controls.Add(label20);
            ionPanel.Controls.Add(label21);
            ionPanel.Controls.Add(numericUpDownIonThresholdCount);
            ionPanel.Controls.Add(numericUpDownIonThresholdDays);
            ionPanel.Controls.Add(label22);
            ionPanel.Location = new Point(0, 0);
            ionPanel.Name = "ionPanel";
            ionPanel.Padding = new Padding(3);
            ionPanel.Size = new Size(307, 73);
            ionPanel.TabIndex = 0;
            ionPanel.Resize += UpdateParamsTabControlSize;
            // label22
            label22.AutoSize = true;
            label22.Location = new Point(3, 25);
            label22.Margin = new Padding(3, 3, 3, 0);
            label22.Name = "label22";
            label22.Size = new Size(163, 13);
            label22.TabIndex = 38;
            label22.Text = "запросы, обработанные более";
            // numericUpDownIonThresholdDays
            numericUpDownIonThresholdDays.Location = new Point(172, 21);
            numericUpDownIonThresholdDays.Maximum = 1000000000m;
            numericUpDownIonThresholdDays.Name = "numericUpDownIonThresholdDays";
            numericUpDownIonThresholdDays.Size = new Size(56, 20);
            numericUpDownIonThresholdDays.TabIndex = 36;
            // numericUpDownIonThresholdCount
            numericUpDownIonThresholdCount.Location = new Point(198, 47);
            numericUpDownIonThresholdCount.Maximum = 1000000000m;
            numericUpDownIonThresholdCount.Name = "numericUpDownIonThresholdCount";
            numericUpDownIonThresholdCount.Size = new Size(56, 20);
            numericUpDownIonThresholdCount.TabIndex = 34;
            numericUpDownIonThresholdCount.Value = 1m;
            // label21
            label21.AutoSize = true;
            label21.Location = new Point(234, 25);
            label21.Name = "label21";
            label21.Size = new Size(67, 13);
            label21.TabIndex = 39;
            label21.Text = "дней назад;";
            // label20
            label20.AutoSize = true;
            label20.Location = new Point(260, 51);
            label20.Name = "label20";
            label20.Size = new Size(23, 13);
            label20.TabIndex = 37;
            label20.Text = "шт.";
            // label19
            label19.AutoSize = true;
            label19.Location = new Point(3, 51);
            label19.Margin = new Padding(3, 3, 3, 0);
            label19.Name = "label19";
            label19.Size = new Size(190, 13);
            label19.TabIndex = 40;
            label19.Text = "если обработанных запросов более";
            // label12
            label12.AutoSize = true;
            label12.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 204);
            label12.Location = new Point(3, 3);
            label12.Margin = new Padding(3, 3, 3, 0);
            label12.Name = "label12";
            label12.Size = new Size(210, 13);
            label12.TabIndex = 35;
            label12.Text = "Автоматически помещать в архив:";
            // pfrTabPage
            pfrTabPage.Controls.Add(pfrPanel);
            pfrTabPage.Location = new Point(4, 22);
            pfrTabPage.Name = "pfrTabPage";
            pfrTabPage.Size = new Size(352, 74);
            pfrTabPage.TabIndex = 1;
            pfrTabPage.Text = "Сведения ПФР";
            pfrTabPage.UseVisualStyleBackColor = true;
            // pfrPanel
            pfrPanel.AutoSize = true;
            pfrPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            pfrPanel.Controls.Add(label3);
            pfrPanel.Controls.Add(label8);
            pfrPanel.Controls.Add(label9);
            pfrPanel.Controls.Add(label10);
            pfrPanel.Controls.Add(label11);
            pfrPanel.Controls.Add(numericUpDownPfrThresholdCount);
            pfrPanel.Controls.Add(numericUpDownPfrThresholdDays);
            pfrPanel.Location = new Point(0, 0);
            pfrPanel.Name = "pfrPanel";
            pfrPanel.Padding = new Padding(3);
            pfrPanel.Size = new Size(305, 73);
            pfrPanel.TabIndex = 42;
            pfrPanel.Resize += UpdateParamsTabControlSize;
            // numericUpDownPfrThresholdDays
            numericUpDownPfrThresholdDays.Location = new Point(170, 21);
            numericUpDownPfrThresholdDays.Maximum = 1000000000m;
            numericUpDownPfrThresholdDays.Name = "numericUpDownPfrThresholdDays";
            numericUpDownPfrThresholdDays.Size = new Size(56, 20);
            numericUpDownPfrThresholdDays.TabIndex = 37;
            // numericUpDownPfrThresholdCount
            numericUpDownPfrThresholdCount.Location = new Point(193, 47);
            numericUpDownPfrThresholdCount.Maximum = 1000000000m;
            numericUpDownPfrThresholdCount.Name = "numericUpDownPfrThresholdCount";
            numericUpDownPfrThresholdCount.Size = new Size(56, 20);
            numericUpDownPfrThresholdCount.TabIndex = 35;
            numericUpDownPfrThresholdCount.Value = 1m;
            // label11
            label11.AutoSize = true;
            label11.Location = new Point(3, 25);
            label11.Margin = new Padding(3, 3, 3, 0);
            label11.Name = "label11";
            label11.Size = new Size(162, 13);
            label11.TabIndex = 42;
            label11.Text = "сведения, проверенные более";
            // label10
            label10.AutoSize = true;
            label10.Location = new Point(232, 25);
            label10.Name = "label10";
            label10.Size = new Size(67, 13);
            label10.TabIndex = 43;
            label10.Text = "дней назад;";
            // label9
            label9.AutoSize = true;
            label9.Location = new Point(255, 51);
            label9.Name = "label9";
            label9.Size = new Size(23, 13);
            label9.TabIndex = 41;
            label9.Text = "шт.";
            // label8
            label8.AutoSize = true;
            label8.Location = new Point(3, 51);
            label8.Margin = new Padding(3, 3, 3, 0);
            label8.Name = "label8";
            label8.Size = new Size(185, 13);
            label8.TabIndex = 44;
            label8.Text = "если проверенных сведений более";
            // label3
            label3.AutoSize = true;
            label3.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 204);
            label3.Location = new Point(3, 3);
            label3.Margin = new Padding(3, 3, 3, 0);
            label3.Name = "label3";
            label3.Size = new Size(210, 13);
            label3.TabIndex = 39;
            label3.Text = "Автоматически помещать в архив:";
            // fnsTabPage
            fnsTabPage.Controls.Add(fnsPanel);
            fnsTabPage.Location = new Point(4, 22);
            fnsTabPage.Name = "fnsTabPage";
            fnsTabPage.Size = new Size(352, 74);
            fnsTabPage.TabIndex = 0;
            fnsTabPage.Text = "Отчеты ФНС";
            fnsTabPage.UseVisualStyleBackColor = true;
            // fnsPanel
            fnsPanel.AutoSize = true;
            fnsPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            fnsPanel.Controls.Add(label1);
            fnsPanel.Controls.Add(label7);
            fnsPanel.Controls.Add(label4);
            fnsPanel.Controls.Add(label5);
            fnsPanel.Controls.Add(numericUpDownFnsThresholdCount);
            fnsPanel.Controls.Add(numericUpDownFnsThresholdDays);
            fnsPanel.Controls.Add(label6);
            fnsPanel.Location = new Point(0, 0);
            fnsPanel.Name = "fnsPanel";
            fnsPanel.Padding = new Padding(3);
            fnsPanel.Size = new Size(293, 73);
            fnsPanel.TabIndex = 34;
            fnsPanel.Resize += UpdateParamsTabControlSize;
            // label6
            label6.AutoSize = true;
            label6.Location = new Point(3, 25);
            label6.Margin = new Padding(3, 3, 3, 0);
            label6.Name = "label6";
            label6.Size = new Size(149, 13);
            label6.TabIndex = 31;
            label6.Text = "отчеты, проверенные более";
            // numericUpDownFnsThresholdDays
            numericUpDownFnsThresholdDays.Location = new Point(158, 21);
            numericUpDownFnsThresholdDays.Maximum = 1000000000m;
            numericUpDownFnsThresholdDays.Name = "numericUpDownFnsThresholdDays";
            numericUpDownFnsThresholdDays.Size = new Size(56, 20);
            numericUpDownFnsThresholdDays.TabIndex = 29;
            // numericUpDownFnsThresholdCount
            numericUpDownFnsThresholdCount.Location = new Point(185, 47);
            numericUpDownFnsThresholdCount.Maximum = 1000000000m;
            numericUpDownFnsThresholdCount.Name = "numericUpDownFnsThresholdCount";
            numericUpDownFnsThresholdCount.Size = new Size(56, 20);
            numericUpDownFnsThresholdCount.TabIndex = 27;
            numericUpDownFnsThresholdCount.Value = 1m;
            // label5
            label5.AutoSize = true;
            label5.Location = new Point(220, 25);
            label5.Name = "label5";
            label5.Size = new Size(67, 13);
            label5.TabIndex = 32;
            label5.Text = "дней назад;";
            // label4
            label4.AutoSize = true;
            label4.Location = new Point(247, 51);
            label4.Name = "label4";
            label4.Size = new Size(23, 13);
            label4.TabIndex = 30;
            label4.Text = "шт.";
            // label7
            label7.AutoSize = true;
            label7.Location = new Point(3, 51);
            label7.Margin = new Padding(3, 3, 3, 0);
            label7.Name = "label7";
            label7.Size = new Size(176, 13);
            label7.TabIndex = 33;
            label7.Text = "если проверенных отчетов более";
            // label1
            label1.AutoSize = true;
            label1.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 204);
            label1.Location = new Point(3, 3);
            label1.Margin = new Padding(3, 3, 3, 0);
            label1.Name = "label1";
            label1.Size = new Size(210, 13);
            label1.TabIndex = 28;
            label1.Text = "Автоматически помещать в архив:";
            // paramsTabControl
            paramsTabControl.Controls.Add(fnsTabPage);
            paramsTabControl.Controls.Add(pfrTabPage);
            paramsTabControl.Controls.Add(ionTabPage);
            paramsTabControl.Dock = DockStyle.Fill;
            paramsTabControl.ItemSize = new Size(78, 18);
            paramsTabControl.Location = new Point(14, 54);
            paramsTabControl.Margin = new Padding(7);
            paramsTabControl.Name = "paramsTabControl";
            paramsTabControl.SelectedIndex = 0;
            paramsTabControl.Size = new Size(360, 100);
            paramsTabControl.TabIndex = 42;
            // AutoArchiveSettingsDialog
            AcceptButton = buttonOK;
            AutoScaleBaseSize = new Size(5, 13);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = SystemColors.Control;
            CancelButton = buttonCancel;
            ClientSize = new Size(389, 335);
            Controls.Add(tableLayoutPanel1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AutoArchiveSettingsDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Настройка автоархивации документов";
            Closed += AutoArchiveSettingsDialog_Closed;
            VisibleChanged += UpdateParamsTabControlSize;
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            panel1.ResumeLayout(false);
            ionTabPage.ResumeLayout(false);
            ionTabPage.PerformLayout();
            ionPanel.ResumeLayout(false);
            ionPanel.PerformLayout();
            ((ISupportInitialize)numericUpDownIonThresholdDays).EndInit();
            ((ISupportInitialize)numericUpDownIonThresholdCount).EndInit();
            pfrTabPage.ResumeLayout(false);
            pfrTabPage.PerformLayout();
            pfrPanel.ResumeLayout(false);
            pfrPanel.PerformLayout();
            ((ISupportInitialize)numericUpDownPfrThresholdDays).EndInit();
            ((ISupportInitialize)numericUpDownPfrThresholdCount).EndInit();
            fnsTabPage.ResumeLayout(false);
            fnsTabPage.PerformLayout();
            fnsPanel.ResumeLayout(false);
            fnsPanel.PerformLayout();
            ((ISupportInitialize)numericUpDownFnsThresholdDays).EndInit();
            ((ISupportInitialize)numericUpDownFnsThresholdCount).EndInit();
            paramsTabControl.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        private CheckBox checkBoxShowDialogIFUnread;
        private CheckBox checkBoxDoArchiveOnlyRead;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private TabControl paramsTabControl;
        private TabPage fnsTabPage;
        private Panel fnsPanel;
        private Label label1;
        private Label label7;
        private Label label4;
        private Label label5;
        private NumericUpDown numericUpDownFnsThresholdCount;
        private NumericUpDown numericUpDownFnsThresholdDays;
        private Label label6;
        private TabPage pfrTabPage;
        private Panel pfrPanel;
        private Label label3;
        private Label label8;
        private Label label9;
        private Label label10;
        private Label label11;
        private NumericUpDown numericUpDownPfrThresholdCount;
        private NumericUpDown numericUpDownPfrThresholdDays;
        private TabPage ionTabPage;
        private Panel ionPanel;
        private Label label12;
        private Label label19;
        private Label label20;
        private Label label21;
        private NumericUpDown numericUpDownIonThresholdCount;
        private NumericUpDown numericUpDownIonThresholdDays;
        private Label label22;
        /// <summary>
        /// Its Settings object is edited in place and persisted on OK.
        /// </summary>
        private readonly IReportsSenderSettingsProvider reportsSenderSettingsProvider;
        /// <summary>
        /// Decides which types' tabs are shown and which thresholds are written back.
        /// </summary>
        private readonly IDCTypesPermissions dcTypesPermissions;
        private Button buttonOK;
        private CheckBox checkBoxEnabled;
        private Label label2;
        private CheckBox checkBoxDoShowInfoDialog;
        private Button buttonCancel;
    }
}
