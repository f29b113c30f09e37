/*
 * Dialog for choosing a database type and editing its connection settings, each type backed by a
 * settings control shown inside the settings group box. The constructor binds the controls,
 * selects the one matching the given setting, and wires a process controller whose results come
 * back through OnResultReceived. Save builds a DbSetting from the visible control and runs a check
 * command. The dialog closes with OK when that check succeeds, and otherwise the buttons are
 * re-enabled. Cancel first tries to stop a running check and closes the dialog only when the
 * controller reports nothing to cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.AcceptCommandForm;
using TelnoVik.LIT.KELite.Tools.DBSettings;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Tools;

namespace TelnoVik.LIT.ReportsSender.Settings.DbSettings
{
    public class DbSettingsDialog : AcceptCommandForm
    {
        public DbSettingsDialog(DbSetting dbSetting)
        {
            InitializeComponent();
            // Binding has to follow InitializeComponent, because it uses the combo box and group
            // box. It also has to precede Init, which searches the bound controls. The binding
            // order sets the order of the combo entries.
            BindSettingsControl(new MSSqlCESettingsControl());
            BindSettingsControl(new MSSqlSettingsControl());
            Init(dbSetting);
            // The designer sets Cancel here. Resetting both buttons to None stops a click from
            // closing the form on its own, so closing happens only through OKAndClose or
            // CancelAndClose.
            buttonCancel.DialogResult = buttonSave.DialogResult = DialogResult.None;
            // Reading Handle here creates the window handle if it does not exist yet.
            activator = new WindowActivator(Handle);
            continuousProcessController = new ContinuousProcessController(continuousProcessPanel, OnResultReceived) {SuccessfulMessage = "Настройки сохранены. Перезапустите программу", ErrorMessage = "Ошибка соединения с базой"};
            // Captures the synchronization context of the thread running the constructor and hands
            // it to each check command in buttonSave_Click.
            uiContext = new SynchronizationContextWrapper(SynchronizationContext.Current);
        }

        public DbSetting GetDbSettingsFromUI()
        {
            return CurrentSettingsControl.GetDbSettingsFromUI();
        }

        /// <summary>
        /// Write-only flag, true by default, passed unchanged to CheckDbSettingsCommand.
        /// </summary>
        public bool DoCreateTables
        {
            set { doCreateTables = value; }
        }

        /// <summary>
        /// Only the DbSettings command has an effect, bringing this window forward. Commands for
        /// any other application name are ignored.
        /// </summary>
        protected override void ProcessCommands(CommandsArguments commandsArguments)
        {
            if(commandsArguments.AppName == "DbSettings")
            {
                activator.ActivateWindow();
            }
        }

        /// <summary>
        /// The control's StateChanged event drives the Save button. Its Description becomes the
        /// combo entry text, and the list entry makes it reachable from Init and from the selection
        /// handler.
        /// </summary>
        private void BindSettingsControl(IMSSqlSettingsControl settingsControl)
        {
            settingsControl.StateChanged += OnCurrentSettingsChanged;
            comboBoxDbSettingItems.Add(settingsControl.Description, settingsControl);
            settingsControl.Control.PlaceCenteredOn(groupBoxSettings);
            settingsControls.Add(settingsControl);
        }

        private void OnCurrentSettingsChanged(bool state)
        {
            buttonSave.Enabled = state;
        }

        /// <summary>
        /// Picks the first bound control whose ServerType equals the setting's type and loads the
        /// setting into it. An unknown type throws before anything is selected.
        /// </summary>
        private void Init(DbSetting dbSetting)
        {
            var settingFinder = settingsControls.FirstOrDefault(control => control.ServerType == dbSetting.ServerType);
            if(settingFinder == null)
                throw new ArgumentOutOfRangeException("dbSetting.ServerType", "Неизвестный тип БД: " + dbSetting.ServerType);
            settingFinder.Init(dbSetting);
            comboBoxDbSettingItems.SelectLastItemBy(settingFinder);
        }

        /// <summary>
        /// The controller's enabled flag always restores the combo box and group box. Error and
        /// Cancelled also re-enable both buttons, while OK closes the dialog.
        /// </summary>
        private void OnResultReceived(bool enabled, ResultStatus resultStatus)
        {
            SetControlState(enabled);
            if(resultStatus == ResultStatus.OK)
                OKAndClose();
            else if(resultStatus == ResultStatus.Error || resultStatus == ResultStatus.Cancelled)
            {
                buttonSave.Enabled = true;
                buttonCancel.Enabled = true;
            }
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            // The inputs and Save are disabled before the run starts, so a second click cannot
            // launch another check while one is in progress.
            SetControlState(false);
            buttonSave.Enabled = false;
            var checkDbSetings = new CheckDbSettingsCommand(GetDbSettingsFromUI(), doCreateTables, this, uiContext);
            continuousProcessController.Run(checkDbSetings, showCancelLink : false);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            buttonCancel.Enabled = false;
            // If Cancel returns true, the dialog stays open and the result arrives later through
            // OnResultReceived, which re-enables the buttons on Cancelled.
            if(!continuousProcessController.Cancel())
                CancelAndClose();
        }

        private void SetControlState(bool enabled)
        {
            comboBoxDbSettingItems.Enabled = enabled;
            groupBoxSettings.Enabled = enabled;
        }

        private void OKAndClose()
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void CancelAndClose()
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Hides every control except the selected one and then syncs Save with that control's own
        /// validity. Without this step, Save would keep the state left by the previous type.
        /// </summary>
        private void comboBoxDbSettingItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            var currentControl = CurrentSettingsControl;
            settingsControls.Where(control => !ReferenceEquals(control, currentControl)).ForEach(control => control.Control.Visible = false);
            currentControl.Control.Visible = true;
            OnCurrentSettingsChanged(currentControl.IsOK);
        }

        private IMSSqlSettingsControl CurrentSettingsControl
        {
            get { return comboBoxDbSettingItems.GetFirstValueForSelectedItem(); }
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///   Required method for Designer support - do not modify
        ///   the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            errorProvider = new ErrorProvider(components);
            tableLayoutPanel1 = new TableLayoutPanel();
            buttonCancel = new Button();
            buttonSave = new Button();
            label2 = new Label();
            comboBoxDbSettingItems = new ComboBoxDbSettingItems();
            groupBoxSettings = new GroupBox();
            continuousProcessPanel = new ContinuousProcessPanel();
            ((System.ComponentModel.ISupportInitialize)(errorProvider)).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // errorProvider
            // 
            errorProvider.ContainerControl = this;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 5;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 102F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 97F));
            tableLayoutPanel1.Controls.Add(buttonCancel, 4, 3);
            tableLayoutPanel1.Controls.Add(buttonSave, 3, 3);
            tableLayoutPanel1.Controls.Add(label2, 0, 1);
            tableLayoutPanel1.Controls.Add(comboBoxDbSettingItems, 1, 1);
            tableLayoutPanel1.Controls.Add(groupBoxSettings, 0, 2);
            tableLayoutPanel1.Controls.Add(continuousProcessPanel, 0, 3);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 4;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 34F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 46F));
            tableLayoutPanel1.Size = new System.Drawing.Size(534, 262);
            tableLayoutPanel1.TabIndex = 19;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(443, 233);
            buttonCancel.Margin = new Padding(3, 3, 10, 3);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(81, 23);
            buttonCancel.TabIndex = 3;
            buttonCancel.Text = "Отмена";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // 
            // buttonSave
            // 
            buttonSave.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonSave.Location = new System.Drawing.Point(350, 233);
            buttonSave.Name = "buttonSave";
            buttonSave.Size = new System.Drawing.Size(84, 23);
            buttonSave.TabIndex = 2;
            buttonSave.Text = "Сохранить";
            buttonSave.UseVisualStyleBackColor = true;
            buttonSave.Click += buttonSave_Click;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.FlatStyle = FlatStyle.System;
            label2.Location = new System.Drawing.Point(10, 25);
            label2.Margin = new Padding(10, 5, 3, 0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(98, 13);
            label2.TabIndex = 13;
            label2.Text = "Тип базы данных:";
            // 
            // comboBoxDbSettingItems
            // 
            comboBoxDbSettingItems.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(comboBoxDbSettingItems, 4);
            comboBoxDbSettingItems.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxDbSettingItems.FormattingEnabled = true;
            comboBoxDbSettingItems.Location = new System.Drawing.Point(123, 23);
            comboBoxDbSettingItems.Margin = new Padding(3, 3, 10, 3);
            comboBoxDbSettingItems.Name = "comboBoxDbSettingItems";
            comboBoxDbSettingItems.Size = new System.Drawing.Size(401, 21);
            comboBoxDbSettingItems.TabIndex = 0;
            comboBoxDbSettingItems.SelectedIndexChanged += comboBoxDbSettingItems_SelectedIndexChanged;
            // 
            // groupBoxSettings
            // 
            groupBoxSettings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(groupBoxSettings, 5);
            groupBoxSettings.Location = new System.Drawing.Point(10, 57);
            groupBoxSettings.Margin = new Padding(10, 3, 10, 10);
            groupBoxSettings.Name = "groupBoxSettings";
            groupBoxSettings.Size = new System.Drawing.Size(514, 163);
            groupBoxSettings.TabIndex = 1;
            groupBoxSettings.TabStop = false;
            groupBoxSettings.Text = "Настройки";
            // 
            // continuousProcessPanel
            // 
            continuousProcessPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(continuousProcessPanel, 3);
            continuousProcessPanel.Image = null;
            continuousProcessPanel.LinkText = "";
            continuousProcessPanel.Location = new System.Drawing.Point(10, 233);
            continuousProcessPanel.Margin = new Padding(10, 3, 3, 3);
            continuousProcessPanel.Name = "continuousProcessPanel";
            continuousProcessPanel.Size = new System.Drawing.Size(322, 29);
            continuousProcessPanel.TabIndex = 19;
            // 
            // DbSettingsDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(534, 262);
            Controls.Add(tableLayoutPanel1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MaximumSize = new System.Drawing.Size(1000, 300);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(450, 250);
            Name = "DbSettingsDialog";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Параметры соединения с базой данных Мираж-Отчёт";
            ((System.ComponentModel.ISupportInitialize)(errorProvider)).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Holds the controls in binding order, first Compact Edition and then MSSql.
        /// </summary>
        private readonly IList<IMSSqlSettingsControl> settingsControls   = new List<IMSSqlSettingsControl>();
        private readonly WindowActivator             activator;
        private readonly ContinuousProcessController continuousProcessController;
        private readonly ISynchronizationContext     uiContext;
        private          IContainer                  components;
        private          ErrorProvider               errorProvider;
        private          TableLayoutPanel            tableLayoutPanel1;
        private          Label                       label2;
        private          ContinuousProcessPanel      continuousProcessPanel;
        private          Button                      buttonCancel;
        private          Button                      buttonSave;
        private          ComboBoxDbSettingItems comboBoxDbSettingItems;
        private          GroupBox                    groupBoxSettings;
        private          bool                        doCreateTables = true;
    }
}
