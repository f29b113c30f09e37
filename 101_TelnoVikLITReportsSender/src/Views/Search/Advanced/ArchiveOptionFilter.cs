/*
 * A user control with three radio buttons that let the user search all reports, only active ones
 * or only archived ones, and turn that choice into a database condition on the archived flag. The
 * "any" button is checked both at start-up and by SelectDefault.
 */
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Advanced
{
    public class ArchiveOptionFilter : UserControl, IUIFilter
    {
        private Label label1;
        private RadioButton radioButtonActive;
        private RadioButton radioButtonArchived;
        private RadioButton radioButtonAny;

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.radioButtonAny = new System.Windows.Forms.RadioButton();
            this.radioButtonActive = new System.Windows.Forms.RadioButton();
            this.radioButtonArchived = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Область поиска";
            // 
            // radioButtonAny
            // 
            this.radioButtonAny.Checked = true;
            this.radioButtonAny.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.radioButtonAny.Location = new System.Drawing.Point(96, 0);
            this.radioButtonAny.Name = "radioButtonAny";
            this.radioButtonAny.Size = new System.Drawing.Size(112, 16);
            this.radioButtonAny.TabIndex = 1;
            this.radioButtonAny.TabStop = true;
            this.radioButtonAny.Text = "все отчеты";
            // 
            // radioButtonActive
            // 
            this.radioButtonActive.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.radioButtonActive.Location = new System.Drawing.Point(96, 24);
            this.radioButtonActive.Name = "radioButtonActive";
            this.radioButtonActive.Size = new System.Drawing.Size(112, 16);
            this.radioButtonActive.TabIndex = 2;
            this.radioButtonActive.Text = "активные отчеты";
            // 
            // radioButtonArchived
            // 
            this.radioButtonArchived.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.radioButtonArchived.Location = new System.Drawing.Point(96, 48);
            this.radioButtonArchived.Name = "radioButtonArchived";
            this.radioButtonArchived.Size = new System.Drawing.Size(120, 16);
            this.radioButtonArchived.TabIndex = 3;
            this.radioButtonArchived.Text = "архив";
            // 
            // ArchiveOptionFilter
            // 
            this.Controls.Add(this.radioButtonArchived);
            this.Controls.Add(this.radioButtonActive);
            this.Controls.Add(this.radioButtonAny);
            this.Controls.Add(this.label1);
            this.Name = "ArchiveOptionFilter";
            this.Size = new System.Drawing.Size(208, 64);
            this.ResumeLayout(false);
        }

        public ArchiveOptionFilter()
        {
            InitializeComponent();
        }

        public DbExpression GetDbExpression()
        {
            // Active maps to IsArchived = false and archived maps to IsArchived = true; when the
            // any button is checked, DbExpression.True adds no restriction.
            var field = DC.IsArchivedField;
            if (radioButtonActive.Checked)
                return DbExpression.FieldExpression(field, SqlOperator.Equal, false);
            if (radioButtonArchived.Checked)
                return DbExpression.FieldExpression(field, SqlOperator.Equal, true);
            return DbExpression.True;
        }

        public void SelectDefault()
        {
            radioButtonAny.Checked = true;
        }

        public new void Select()
        {
            base.Select();
        }

        public void DeSelect()
        {
        }

        public void Commit()
        {
        }
    };
}
