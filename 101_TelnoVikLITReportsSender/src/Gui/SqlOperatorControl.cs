/*
 * Labelled drop-down for choosing a comparison operator, holding enum values with display text in
 * a ComboBoxUserFriendly. Callers fill it with Clear and Add and read the choice through
 * SelectedItem and Text. SelectedIndexChanged is wired straight to the inner combo box.
 */
using System;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.ReportsSender.Gui
{
	public class SqlOperatorControl : UserControl
	{
        private class ComboBoxForEnum : ComboBoxUserFriendly<Enum>
        {
        }
        private Label label1;
        private ComboBoxForEnum comboBoxSqlOperator;

		public SqlOperatorControl()
		{
		    InitializeComponent();
		}

		public event EventHandler SelectedIndexChanged
		{
			// Handlers are attached to the inner combo box, so the sender they receive is that
			// combo box, not this control.
			add { comboBoxSqlOperator.SelectedIndexChanged += value; }
			remove { comboBoxSqlOperator.SelectedIndexChanged -= value; }
		}

		public void Clear()
		{
			comboBoxSqlOperator.Items.Clear();
		}

		public void Add(SqlOperator sqlOperator)
		{
			Add(GetSqlOperatorToString(sqlOperator), sqlOperator);
		}

	    private static string GetSqlOperatorToString(SqlOperator sqlOperator)
		{
			switch (sqlOperator)
			{
				case SqlOperator.Equals:
					return "Равно";
				case SqlOperator.NotEquals:
					return "Не равно";
				case SqlOperator.GreaterThan:
					return "Больше";
				case SqlOperator.GreaterThanOrEqual:
					return "Больше или равно";
				case SqlOperator.LessThan:
					return "Меньше";
				case SqlOperator.LessThanOrEqual:
					return "Меньше или равно";
				case SqlOperator.Contains:
					return "Содержит";
			    case SqlOperator.NotContains:
			        return "Не Содержит";
			    // Operators without a label fall back to their enum name.
			    default:
					return sqlOperator.ToString();
			}
		}

	    public void Add(string text, Enum enumItem)
		{
			comboBoxSqlOperator.Add(text, enumItem);
			// Selection is reset to the first item after every Add, so the first operator added
			// stays selected while the list is built.
			if (comboBoxSqlOperator.Items.Count > 0)
				comboBoxSqlOperator.SelectedIndex = 0;
		}

		public new Enum SelectedItem
		{
			get { return comboBoxSqlOperator.GetFirstValueForSelectedItem(); }
		}

		public override string Text
		{
			get { return comboBoxSqlOperator.Text; }
		}

        #region Component Designer generated code

        private void InitializeComponent()
        {
            comboBoxSqlOperator = new ComboBoxForEnum();
            label1 = new Label();
            SuspendLayout();
            // 
            // comboBoxSqlOperator
            // 
            comboBoxSqlOperator.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            comboBoxSqlOperator.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxSqlOperator.Location = new System.Drawing.Point(93, 0);
            comboBoxSqlOperator.Name = "comboBoxSqlOperator";
            comboBoxSqlOperator.Size = new System.Drawing.Size(99, 21);
            comboBoxSqlOperator.TabIndex = 5;
            // 
            // label1
            // 
            label1.Location = new System.Drawing.Point(0, 3);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(66, 16);
            label1.TabIndex = 6;
            label1.Text = "Оператор:";
            // 
            // SqlOperatorControl
            // 
            Controls.Add(label1);
            Controls.Add(comboBoxSqlOperator);
            Name = "SqlOperatorControl";
            Size = new System.Drawing.Size(192, 24);
            ResumeLayout(false);
        }
        #endregion
    }
}
