/*
 * Hosts the operator selector at the top and stacks value editors below it in rows, each with a
 * leading caption label and a trailing label. The row counter sets each row's position and the
 * control's height. RemoveControls resets the stack to just the selector.
 */
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.ReportsSender.Gui;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Advanced
{
	public class OperatorFilterContainer : UserControl
	{
		#region UI

		private SqlOperatorControl sqlOperatorControl;

		private void InitializeComponent()
		{
			this.sqlOperatorControl = new TelnoVik.LIT.ReportsSender.Gui.SqlOperatorControl();
			this.SuspendLayout();
			// 
			// sqlOperatorControl
			// 
			this.sqlOperatorControl.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
			                                                  | AnchorStyles.Right)));
			this.sqlOperatorControl.Location = new Point(0, 4);
			this.sqlOperatorControl.Name = "sqlOperatorControl";
			this.sqlOperatorControl.Size = new Size(195, 24);
			this.sqlOperatorControl.TabIndex = 0;
			// 
			// OperatorFilterContainer
			// 
			this.Controls.Add(this.sqlOperatorControl);
			this.Name = "OperatorFilterContainer";
			this.Size = new Size(195, 32);
			this.ResumeLayout(false);
		}

		#endregion

		public OperatorFilterContainer()
		{
			InitializeComponent();
		}

		private int count;

		public void RemoveControls()
		{
			// Removal runs over a copy because removing from Controls while enumerating it would
			// change that collection.
			var buff = new Control[Controls.Count];
			Controls.CopyTo(buff, 0);
			foreach(var control in buff)
			{
				if(control != sqlOperatorControl)
				{
					Controls.Remove(control);
				}
			}
			count = 0;
			RefreshSize();
		}

		public void AddControl(Control control)
		{
			AddControl(control, string.Empty);
		}

		public void AddControl(Control control, string caption)
		{
			AddControl(control, caption, LeftRightAlignment.Left);
		}

		public void AddControl(Control control, string caption, LeftRightAlignment labelAlignment)
		{
			// Only an empty caption is replaced by the default text; a null caption is passed on
			// unchanged.
			if(caption == string.Empty)
				caption = valueText;
			// Rows are 24 px apart. With count 1, the editor sits at (93, 56) and its labels at y
			// 60.
			var labelPosY = 36 + 24 * count;
			var leadingLabelText = caption;
			var trailingLabel = new Label
				{
					Anchor = AnchorStyles.Top | AnchorStyles.Right
				};
			// Right alignment moves the caption into the trailing label and gives the leading
			// label the default text. Otherwise the trailing label is left without text.
			if(labelAlignment == LeftRightAlignment.Right)
			{
				SetText(caption, trailingLabel);
				leadingLabelText = valueText;
			}
			var leadingLabel = new Label();
			SetText(leadingLabelText, leadingLabel);
			leadingLabel.Location = new Point(0, labelPosY);
			var point = new Point(93, 32 + 24 * count);
			control.Location = point;
			control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			// The editor stretches to the right edge. With right alignment it gives up the
			// trailing label's width plus a 5 px gap.
			control.Width = Width - control.Location.X;
			if(labelAlignment == LeftRightAlignment.Right)
				control.Width -= trailingLabel.Width + 5;
			trailingLabel.Location = new Point(control.Width + control.Location.X + 5, labelPosY);
			Controls.Add(leadingLabel);

			Controls.Add(control);
			Controls.Add(trailingLabel);
			count++;
			RefreshSize();
		}

		private static void SetText(string caption, Control control)
		{
			control.Text = caption;
			using(var gr = control.CreateGraphics())
			{
				// The width fits the measured text, plus 2 px when the caption is not empty.
				int newWidth = (int)gr.MeasureString(control.Text, control.Font).Width;
				if(caption.Length > 0)
					newWidth += 2;
				control.Width = newWidth;
			}
		}

		private const string valueText = "Значение:";

		private void RefreshSize()
		{
			// Height grows 48 px per row, so two rows give 128.
			Height = 32 + count * 48;
		}

		public SqlOperatorControl SqlOperatorControl
		{
			get { return sqlOperatorControl; }
		}
	}
}
