namespace TelnoVik.LIT.ReportsSender.Configurator.AddOrganization
{
	public partial class AddOrganizationForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		    components = new System.ComponentModel.Container();
		    parametersPanel = new System.Windows.Forms.TableLayoutPanel();
		    kppLabel = new System.Windows.Forms.Label();
		    namelabel = new System.Windows.Forms.Label();
		    kppTextBox = new System.Windows.Forms.MaskedTextBox();
		    innLabel = new System.Windows.Forms.Label();
		    nameTextBox = new System.Windows.Forms.TextBox();
		    innTextBox = new System.Windows.Forms.MaskedTextBox();
		    nameErrorLabel = new System.Windows.Forms.Label();
		    innErrorLabel = new System.Windows.Forms.Label();
		    kppErrorLabel = new System.Windows.Forms.Label();
		    accountLabel = new System.Windows.Forms.Label();
		    accountComboBox = new Gui.AccountComboBox.AccountComboBox();
		    accountErrorLabel = new System.Windows.Forms.Label();
		    accountDisabledLabel = new System.Windows.Forms.Label();
		    saveButton = new Gui.GradientButton();
		    cancelButton = new Gui.GradientButton();
		    errorProvider = new System.Windows.Forms.ErrorProvider(components);
		    backPanel = new System.Windows.Forms.Panel();
		    buttonsPanel = new System.Windows.Forms.Panel();
		    parametersPanel.SuspendLayout();
		    ((System.ComponentModel.ISupportInitialize)(errorProvider)).BeginInit();
		    backPanel.SuspendLayout();
		    buttonsPanel.SuspendLayout();
		    SuspendLayout();
		    // 
		    // parametersPanel
		    // 
		    parametersPanel.ColumnCount = 3;
		    parametersPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 93F));
		    parametersPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		    parametersPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		    parametersPanel.Controls.Add(kppLabel, 0, 4);
		    parametersPanel.Controls.Add(namelabel, 0, 0);
		    parametersPanel.Controls.Add(kppTextBox, 1, 4);
		    parametersPanel.Controls.Add(innLabel, 0, 2);
		    parametersPanel.Controls.Add(nameTextBox, 1, 0);
		    parametersPanel.Controls.Add(innTextBox, 1, 2);
		    parametersPanel.Controls.Add(nameErrorLabel, 1, 1);
		    parametersPanel.Controls.Add(innErrorLabel, 1, 3);
		    parametersPanel.Controls.Add(kppErrorLabel, 1, 5);
		    parametersPanel.Controls.Add(accountLabel, 0, 6);
		    parametersPanel.Controls.Add(accountComboBox, 2, 6);
		    parametersPanel.Controls.Add(accountErrorLabel, 1, 7);
		    parametersPanel.Controls.Add(accountDisabledLabel, 0, 7);
		    parametersPanel.Location = new System.Drawing.Point(16, 15);
		    parametersPanel.Margin = new System.Windows.Forms.Padding(4);
		    parametersPanel.Name = "parametersPanel";
		    parametersPanel.RowCount = 9;
		    parametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		    parametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
		    parametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		    parametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
		    parametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		    parametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
		    parametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		    parametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		    parametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
		    parametersPanel.Size = new System.Drawing.Size(880, 187);
		    parametersPanel.TabIndex = 2;
		    // 
		    // kppLabel
		    // 
		    kppLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
		    kppLabel.AutoSize = true;
		    kppLabel.Location = new System.Drawing.Point(4, 91);
		    kppLabel.Margin = new System.Windows.Forms.Padding(4, 6, 4, 0);
		    kppLabel.Name = "kppLabel";
		    kppLabel.Size = new System.Drawing.Size(37, 17);
		    kppLabel.TabIndex = 6;
		    kppLabel.Text = "КПП";
		    // 
		    // namelabel
		    // 
		    namelabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
		    namelabel.AutoSize = true;
		    namelabel.Location = new System.Drawing.Point(4, 7);
		    namelabel.Margin = new System.Windows.Forms.Padding(4, 6, 4, 0);
		    namelabel.Name = "namelabel";
		    namelabel.Size = new System.Drawing.Size(72, 17);
		    namelabel.TabIndex = 0;
		    namelabel.Text = "Название";
		    // 
		    // kppTextBox
		    // 
		    kppTextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
		    kppTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		    parametersPanel.SetColumnSpan(kppTextBox, 2);
		    kppTextBox.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
		    kppTextBox.Location = new System.Drawing.Point(97, 88);
		    kppTextBox.Margin = new System.Windows.Forms.Padding(4, 4, 4, 0);
		    kppTextBox.Mask = "000000000";
		    kppTextBox.Name = "kppTextBox";
		    kppTextBox.PromptChar = ' ';
		    kppTextBox.Size = new System.Drawing.Size(111, 22);
		    kppTextBox.TabIndex = 2;
		    kppTextBox.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
		    kppTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(numericTextBox_KeyPress);
		    // 
		    // innLabel
		    // 
		    innLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
		    innLabel.AutoSize = true;
		    innLabel.Location = new System.Drawing.Point(4, 49);
		    innLabel.Margin = new System.Windows.Forms.Padding(4, 6, 4, 0);
		    innLabel.Name = "innLabel";
		    innLabel.Size = new System.Drawing.Size(38, 17);
		    innLabel.TabIndex = 0;
		    innLabel.Text = "ИНН";
		    // 
		    // nameTextBox
		    // 
		    nameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		    parametersPanel.SetColumnSpan(nameTextBox, 2);
		    nameTextBox.Location = new System.Drawing.Point(97, 4);
		    nameTextBox.Margin = new System.Windows.Forms.Padding(4, 4, 0, 0);
		    nameTextBox.MaxLength = 255;
		    nameTextBox.Name = "nameTextBox";
		    nameTextBox.Size = new System.Drawing.Size(782, 22);
		    nameTextBox.TabIndex = 0;
		    // 
		    // innTextBox
		    // 
		    innTextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
		    innTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		    parametersPanel.SetColumnSpan(innTextBox, 2);
		    innTextBox.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
		    innTextBox.Location = new System.Drawing.Point(97, 46);
		    innTextBox.Margin = new System.Windows.Forms.Padding(4, 4, 4, 0);
		    innTextBox.Mask = "000000000000";
		    innTextBox.Name = "innTextBox";
		    innTextBox.PromptChar = ' ';
		    innTextBox.Size = new System.Drawing.Size(111, 22);
		    innTextBox.TabIndex = 1;
		    innTextBox.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
		    innTextBox.TextChanged += new System.EventHandler(innTextBox_TextChanged);
		    innTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(numericTextBox_KeyPress);
		    // 
		    // nameErrorLabel
		    // 
		    nameErrorLabel.AutoSize = true;
		    parametersPanel.SetColumnSpan(nameErrorLabel, 2);
		    nameErrorLabel.ForeColor = System.Drawing.Color.Red;
		    nameErrorLabel.Location = new System.Drawing.Point(93, 26);
		    nameErrorLabel.Margin = new System.Windows.Forms.Padding(0);
		    nameErrorLabel.Name = "nameErrorLabel";
		    nameErrorLabel.Size = new System.Drawing.Size(255, 16);
		    nameErrorLabel.TabIndex = 7;
		    nameErrorLabel.Text = "Не заполнено название организации";
		    nameErrorLabel.Visible = false;
		    // 
		    // innErrorLabel
		    // 
		    innErrorLabel.AutoSize = true;
		    parametersPanel.SetColumnSpan(innErrorLabel, 2);
		    innErrorLabel.ForeColor = System.Drawing.Color.Red;
		    innErrorLabel.Location = new System.Drawing.Point(93, 68);
		    innErrorLabel.Margin = new System.Windows.Forms.Padding(0);
		    innErrorLabel.Name = "innErrorLabel";
		    innErrorLabel.Size = new System.Drawing.Size(272, 16);
		    innErrorLabel.TabIndex = 8;
		    innErrorLabel.Text = "ИНН должен содержать 10 или 12 цифр";
		    innErrorLabel.Visible = false;
		    // 
		    // kppErrorLabel
		    // 
		    kppErrorLabel.AutoSize = true;
		    parametersPanel.SetColumnSpan(kppErrorLabel, 2);
		    kppErrorLabel.ForeColor = System.Drawing.Color.Red;
		    kppErrorLabel.Location = new System.Drawing.Point(93, 110);
		    kppErrorLabel.Margin = new System.Windows.Forms.Padding(0);
		    kppErrorLabel.Name = "kppErrorLabel";
		    kppErrorLabel.Size = new System.Drawing.Size(215, 16);
		    kppErrorLabel.TabIndex = 9;
		    kppErrorLabel.Text = "КПП должен содержать 9 цифр";
		    kppErrorLabel.Visible = false;
		    // 
		    // accountLabel
		    // 
		    accountLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
		    accountLabel.AutoSize = true;
		    parametersPanel.SetColumnSpan(accountLabel, 2);
		    accountLabel.Location = new System.Drawing.Point(4, 133);
		    accountLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
		    accountLabel.Name = "accountLabel";
		    accountLabel.Size = new System.Drawing.Size(260, 17);
		    accountLabel.TabIndex = 10;
		    accountLabel.Text = "Добавить организацию пользователю";
		    // 
		    // accountComboBox
		    // 
		    accountComboBox.Anchor = (((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
		    accountComboBox.Cue = "";
		    accountComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
		    accountComboBox.DropDownHeight = 442;
		    accountComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		    accountComboBox.FormattingEnabled = true;
		    accountComboBox.IntegralHeight = false;
		    accountComboBox.Location = new System.Drawing.Point(272, 130);
		    accountComboBox.Margin = new System.Windows.Forms.Padding(4, 4, 0, 4);
		    accountComboBox.Name = "accountComboBox";
		    accountComboBox.Size = new System.Drawing.Size(608, 23);
		    accountComboBox.TabIndex = 11;
		    accountComboBox.SelectedValueChanged += new System.EventHandler(AccountComboBox_SelectedValueChanged);
		    // 
		    // accountErrorLabel
		    // 
		    accountErrorLabel.AutoSize = true;
		    accountErrorLabel.ForeColor = System.Drawing.Color.Red;
		    accountErrorLabel.Location = new System.Drawing.Point(0, 174);
		    accountErrorLabel.Margin = new System.Windows.Forms.Padding(0);
		    accountErrorLabel.Name = "accountErrorLabel";
		    accountErrorLabel.Size = new System.Drawing.Size(92, 13);
		    accountErrorLabel.TabIndex = 12;
		    accountErrorLabel.Text = "Не выбран пользователь";
		    accountErrorLabel.Visible = false;
		    // 
		    // accountDisabledLabel
		    // 
		    accountDisabledLabel.AutoSize = true;
		    parametersPanel.SetColumnSpan(accountDisabledLabel, 3);
		    accountDisabledLabel.ForeColor = System.Drawing.SystemColors.GrayText;
		    accountDisabledLabel.Location = new System.Drawing.Point(4, 157);
		    accountDisabledLabel.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
		    accountDisabledLabel.Name = "accountDisabledLabel";
		    accountDisabledLabel.Size = new System.Drawing.Size(639, 17);
		    accountDisabledLabel.TabIndex = 13;
		    accountDisabledLabel.Text = "Пользователь отключен. Сервис отправки отчётов включит пользователя и добавит органи" +
		                                "зацию.";
		    accountDisabledLabel.Visible = false;
		    // 
		    // saveButton
		    // 
		    saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		    saveButton.ForeColor = System.Drawing.SystemColors.HighlightText;
		    saveButton.Location = new System.Drawing.Point(637, 14);
		    saveButton.Margin = new System.Windows.Forms.Padding(4);
		    saveButton.Name = "saveButton";
		    saveButton.Size = new System.Drawing.Size(112, 32);
		    saveButton.TabIndex = 1;
		    saveButton.Text = "Добавить";
		    saveButton.Click += new System.EventHandler(saveButton_Click);
		    // 
		    // cancelButton
		    // 
		    cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		    cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		    cancelButton.GradientBottom = System.Drawing.Color.FromArgb(209, 209, 209);
		    cancelButton.GradientTop = System.Drawing.Color.FromArgb(254, 254, 254);
		    cancelButton.Location = new System.Drawing.Point(761, 14);
		    cancelButton.Margin = new System.Windows.Forms.Padding(4);
		    cancelButton.Name = "cancelButton";
		    cancelButton.Size = new System.Drawing.Size(131, 32);
		    cancelButton.TabIndex = 2;
		    cancelButton.Text = "Не добавлять";
		    cancelButton.Click += new System.EventHandler(cancelButton_Click);
		    // 
		    // errorProvider
		    // 
		    errorProvider.ContainerControl = this;
		    // 
		    // backPanel
		    // 
		    backPanel.Anchor = (((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
		                                                              | System.Windows.Forms.AnchorStyles.Left)
		                                                             | System.Windows.Forms.AnchorStyles.Right)));
		    backPanel.BackColor = System.Drawing.SystemColors.Window;
		    backPanel.Controls.Add(parametersPanel);
		    backPanel.Location = new System.Drawing.Point(0, 0);
		    backPanel.Margin = new System.Windows.Forms.Padding(0);
		    backPanel.Name = "backPanel";
		    backPanel.Size = new System.Drawing.Size(920, 204);
		    backPanel.TabIndex = 0;
		    // 
		    // buttonsPanel
		    // 
		    buttonsPanel.Controls.Add(cancelButton);
		    buttonsPanel.Controls.Add(saveButton);
		    buttonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
		    buttonsPanel.Location = new System.Drawing.Point(0, 194);
		    buttonsPanel.Margin = new System.Windows.Forms.Padding(0);
		    buttonsPanel.Name = "buttonsPanel";
		    buttonsPanel.Size = new System.Drawing.Size(909, 62);
		    buttonsPanel.TabIndex = 3;
		    // 
		    // AddOrganizationForm
		    // 
		    AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
		    AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		    CancelButton = cancelButton;
		    ClientSize = new System.Drawing.Size(909, 256);
		    Controls.Add(buttonsPanel);
		    Controls.Add(backPanel);
		    Margin = new System.Windows.Forms.Padding(4);
		    MaximizeBox = false;
		    MaximumSize = new System.Drawing.Size(927, 303);
		    MinimizeBox = false;
		    MinimumSize = new System.Drawing.Size(927, 303);
		    Name = "AddOrganizationForm";
		    ShowIcon = false;
		    ShowInTaskbar = false;
		    SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
		    StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		    Text = "Добавление организации";
		    FormClosing += new System.Windows.Forms.FormClosingEventHandler(AddOrganizationForm_FormClosing);
		    Shown += new System.EventHandler(AddOrganizationForm_Shown);
		    parametersPanel.ResumeLayout(false);
		    parametersPanel.PerformLayout();
		    ((System.ComponentModel.ISupportInitialize)(errorProvider)).EndInit();
		    backPanel.ResumeLayout(false);
		    buttonsPanel.ResumeLayout(false);
		    ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel parametersPanel;
		private System.Windows.Forms.Label namelabel;
		private System.Windows.Forms.Label innLabel;
		private Gui.GradientButton saveButton;
		private Gui.GradientButton cancelButton;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.Windows.Forms.Label kppLabel;
		private System.Windows.Forms.MaskedTextBox kppTextBox;
		private System.Windows.Forms.TextBox nameTextBox;
		private System.Windows.Forms.MaskedTextBox innTextBox;
		private System.Windows.Forms.Label nameErrorLabel;
		private System.Windows.Forms.Label innErrorLabel;
		private System.Windows.Forms.Label kppErrorLabel;
		private System.Windows.Forms.Panel backPanel;
		private System.Windows.Forms.Label accountLabel;
		private Gui.AccountComboBox.AccountComboBox accountComboBox;
		private System.Windows.Forms.Label accountErrorLabel;
		private System.Windows.Forms.Label accountDisabledLabel;
		private System.Windows.Forms.Panel buttonsPanel;
	}
}
