using System.Drawing;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
	/// <summary>
	/// Shows validation errors as red text in a label-like control and keeps the failing rule in
	/// that control's Tag, so the control itself holds the error state.
	/// </summary>
	public class LabelError : ErrorControl
	{
		#region Equality members

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			if (obj.GetType() != GetType())
				return false;
			return Equals((LabelError)obj);
		}

		public override int GetHashCode()
		{
			if(labelControl == null)
			    return 0;
			return labelControl.GetHashCode();
		}

		protected bool Equals(LabelError other)
		{
			return Equals(labelControl, other.labelControl);
		}

		#endregion

		public LabelError(Control labelControl)
		{
			this.labelControl = labelControl;
		}

		public override void SetError(ErrorRule rule, string message)
		{
			// The label stays visible even when the message is empty, so clearing the error leaves
			// a blank label rather than hiding it.
			labelControl.Visible = true;
			labelControl.ForeColor = Color.Red;
			labelControl.Text = string.IsNullOrEmpty(message) ? "" : message;
			labelControl.Tag = string.IsNullOrEmpty(message) ? null : rule;
		}

		private readonly Control labelControl;

		public override ErrorRule WrongRule
		{
			// The as cast yields null whenever Tag holds anything other than an ErrorRule.
			get { return labelControl.Tag as ErrorRule; }
		}
	}
}
