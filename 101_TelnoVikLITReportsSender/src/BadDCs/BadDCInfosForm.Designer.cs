namespace TelnoVik.LIT.ReportsSender.BadDCs
{
    public partial class BadDCInfosForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            retryButton = new System.Windows.Forms.Button();
            removeButton = new System.Windows.Forms.Button();
            closeButton = new System.Windows.Forms.Button();
            copyButton = new System.Windows.Forms.Button();
            errorLabel = new System.Windows.Forms.Label();
            errorTextBox = new System.Windows.Forms.TextBox();
            errorHintLabel = new System.Windows.Forms.Label();
            hintLabel = new System.Windows.Forms.Label();
            hintTextBox = new System.Windows.Forms.TextBox();
            badDCInfoListView = new Common.ToolTipListView();
            SuspendLayout();
            // 
            // retryButton
            // 
            retryButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            retryButton.Enabled = false;
            retryButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            retryButton.Location = new System.Drawing.Point(8, 523);
            retryButton.Name = "retryButton";
            retryButton.Size = new System.Drawing.Size(144, 23);
            retryButton.TabIndex = 1;
            retryButton.Text = "Повторить получение";
            retryButton.Click += new System.EventHandler(retryButton_Click);
            // 
            // removeButton
            // 
            removeButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            removeButton.Enabled = false;
            removeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            removeButton.Location = new System.Drawing.Point(168, 523);
            removeButton.Name = "removeButton";
            removeButton.Size = new System.Drawing.Size(75, 23);
            removeButton.TabIndex = 2;
            removeButton.Text = "Удалить";
            removeButton.Click += new System.EventHandler(removeButton_Click);
            // 
            // closeButton
            // 
            closeButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            closeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            closeButton.Location = new System.Drawing.Point(496, 523);
            closeButton.Name = "closeButton";
            closeButton.Size = new System.Drawing.Size(75, 23);
            closeButton.TabIndex = 3;
            closeButton.Text = "Закрыть";
            //
            // copyButton
            //
            copyButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            copyButton.Enabled = false;
            copyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            copyButton.Location = new System.Drawing.Point(256, 523);
            copyButton.Name = "copyButton";
            copyButton.Size = new System.Drawing.Size(75, 23);
            copyButton.TabIndex = 4;
            copyButton.Text = "Копировать";
            copyButton.Click += new System.EventHandler(copyButton_Click);
            //
            // errorLabel
            //
            errorLabel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            errorLabel.AutoSize = true;
            errorLabel.Location = new System.Drawing.Point(8, 250);
            errorLabel.Name = "errorLabel";
            errorLabel.Size = new System.Drawing.Size(129, 13);
            errorLabel.TabIndex = 5;
            errorLabel.Text = "Произошедшая ошибка:";
            //
            // errorTextBox
            //
            errorTextBox.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            errorTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            errorTextBox.Location = new System.Drawing.Point(8, 266);
            errorTextBox.Multiline = true;
            errorTextBox.Name = "errorTextBox";
            errorTextBox.ReadOnly = true;
            errorTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            errorTextBox.Size = new System.Drawing.Size(568, 150);
            errorTextBox.TabIndex = 6;
            //
            // errorHintLabel
            //
            errorHintLabel.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            errorHintLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            errorHintLabel.Location = new System.Drawing.Point(8, 419);
            errorHintLabel.Name = "errorHintLabel";
            errorHintLabel.Size = new System.Drawing.Size(560, 32);
            errorHintLabel.TabIndex = 7;
            errorHintLabel.Text = "Более подробную информацию Вы можете скопировать в буфер обмена, выделив незагру" +
                "женный документ и нажав кнопку \"Копировать\".";
            //
            // hintLabel
            //
            hintLabel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            hintLabel.AutoSize = true;
            hintLabel.Location = new System.Drawing.Point(8, 451);
            hintLabel.Name = "hintLabel";
            hintLabel.Size = new System.Drawing.Size(126, 13);
            hintLabel.TabIndex = 8;
            hintLabel.Text = "Совет по исправлению:";
            //
            // hintTextBox
            //
            hintTextBox.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            hintTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            hintTextBox.Location = new System.Drawing.Point(8, 467);
            hintTextBox.Multiline = true;
            hintTextBox.Name = "hintTextBox";
            hintTextBox.ReadOnly = true;
            hintTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            hintTextBox.Size = new System.Drawing.Size(568, 50);
            hintTextBox.TabIndex = 9;
            //
            // badDCInfoListView
            // 
            badDCInfoListView.Anchor = (((((System.Windows.Forms.AnchorStyles.Top
                        | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            badDCInfoListView.FullRowSelect = true;
            badDCInfoListView.HideSelection = false;
            badDCInfoListView.Location = new System.Drawing.Point(8, 8);
            badDCInfoListView.Name = "badDCInfoListView";
            badDCInfoListView.Size = new System.Drawing.Size(568, 239);
            badDCInfoListView.TabIndex = 0;
            badDCInfoListView.UseCompatibleStateImageBehavior = false;
            badDCInfoListView.View = System.Windows.Forms.View.Details;
            badDCInfoListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(badDCInfoListView_ColumnClick);
            badDCInfoListView.SelectedIndexChanged += new System.EventHandler(badDCInfoListView_SelectedIndexChanged);
            badDCInfoListView.KeyDown += new System.Windows.Forms.KeyEventHandler(badDCInfoListView_KeyDown);
            //
            // BadDCInfosForm
            // 
            AcceptButton = retryButton;
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            CancelButton = closeButton;
            ClientSize = new System.Drawing.Size(584, 561);
            Controls.Add(hintTextBox);
            Controls.Add(hintLabel);
            Controls.Add(errorTextBox);
            Controls.Add(errorLabel);
            Controls.Add(errorHintLabel);
            Controls.Add(copyButton);
            Controls.Add(closeButton);
            Controls.Add(removeButton);
            Controls.Add(retryButton);
            Controls.Add(badDCInfoListView);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(600, 600);
            Name = "BadDCInfosForm";
            ShowIcon = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Незагруженные документы";
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.Button retryButton;
        private System.Windows.Forms.Button removeButton;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.Button copyButton;
        private Common.ToolTipListView badDCInfoListView;
        private System.Windows.Forms.ColumnHeader currentSortColumn;
        private System.Windows.Forms.Label errorLabel;
        private System.Windows.Forms.TextBox errorTextBox;
        private System.Windows.Forms.Label errorHintLabel;
        private System.Windows.Forms.Label hintLabel;
        private System.Windows.Forms.TextBox hintTextBox;
    }
}
